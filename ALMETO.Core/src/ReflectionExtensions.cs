using System;

namespace ALMETO.Core
{
    /// <summary>
    /// Reads and writes a public property of any object by its name.
    /// </summary>
    public static class ReflectionExtensions
    {
        public static bool HasProperty(this object source, string propertyName)
        {
            return propertyName != null && source.GetType().GetProperty(propertyName) != null;
        }

        /// <summary>
        /// A value of another type, such as the string a XAML command parameter gives, is
        /// converted to the property's type first.
        /// </summary>
        public static void SetPropertyValue<T>(this object source, string propertyName, T value)
        {
            var property = source.GetType().GetProperty(propertyName);
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object converted = value == null || type.IsInstanceOfType(value) ? (object)value : Convert.ChangeType(value, type);
            property.SetValue(source, converted);
        }

        public static T GetPropertyValueOrDefault<T>(this object source, string propertyName)
        {
            var property = source.GetType().GetProperty(propertyName);
            return property != null && property.GetValue(source) is T value ? value : default(T);
        }
    }
}
