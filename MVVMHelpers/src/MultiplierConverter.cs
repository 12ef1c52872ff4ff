using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a converter that converts a value by multiplying it with a fixed parameter.
    /// </summary>
    public class MultiplierConverter : IValueConverter
    {
        /// <summary>
        /// Returns the specified value multiplied by a fixed parameter.
        /// </summary>
        /// <param name="value">A value of an IConvertible type.</param>
        /// <param name="targetType">The type of the target.</param>
        /// <param name="parameter">Any parameter that supports IConvertible.</param>
        /// <param name="culture">The current culture info.</param>
        /// <returns>The multiplied value, converted to the target type.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or parameter, or one that is not IConvertible, leaves null here, and
            // the ToDecimal call below then throws. Strings are parsed with the given culture.
            IConvertible multiplier1 = value as IConvertible;
            IConvertible multiplier2 = parameter as IConvertible;
            decimal scalar1 = multiplier1.ToDecimal(culture);
            decimal scalar2 = multiplier2.ToDecimal(culture);
            // Decimal keeps base-ten products exact: 3 times 2.5 gives 7.5. An int target then
            // rounds halves to the even neighbour, giving 8.
            decimal multipliedValue = scalar1 * scalar2;

            // Convert.ChangeType cannot produce a Nullable type, so for a target such as double?
            // the product is converted to the inner type instead.
            Type underlyingTargetType = Nullable.GetUnderlyingType(targetType);
            if (underlyingTargetType == null)
            {
                return System.Convert.ChangeType(multipliedValue, targetType, culture);
            }
            else
            {
                return System.Convert.ChangeType(multipliedValue, underlyingTargetType, culture);
            }
        }

        /// <summary>
        /// Returns the specified value divided by a fixed parameter.
        /// </summary>
        /// <param name="value">The "multiplied" value, as passed to the <see cref="Convert"/> method.</param>
        /// <param name="targetType">The type of the target.</param>
        /// <param name="parameter">the fixed parameter that was used in the <see cref="Convert"/> method.</param>
        /// <param name="culture">The current culture info.</param>
        /// <returns>The divided value, converted to the target type.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IConvertible multipliedNumber = value as IConvertible;
            IConvertible multiplier = parameter as IConvertible;
            decimal multipliedValue = multipliedNumber.ToDecimal(culture);
            decimal scalar = multiplier.ToDecimal(culture);
            // A zero parameter throws DivideByZeroException.
            decimal dividedValue = multipliedValue / scalar;

            // As in Convert, a Nullable target such as double? takes its inner type.
            return System.Convert.ChangeType(dividedValue, Nullable.GetUnderlyingType(targetType) ?? targetType, culture);
        }
    }
}
