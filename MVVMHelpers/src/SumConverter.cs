using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a converter that 
    /// sums (for <see cref="Convert"/>) or subtracts (for <see cref="ConvertBack"/>)
    /// a constant number (the converter parameter) from a given value.
    /// </summary>
    public class SumConverter : IMultiValueConverter, IValueConverter
    {
        /// <summary>
        /// Converts all the values provided by the Bindings into one number that is a sum of them.
        /// </summary>
        /// <param name="values">Values coming from the Bindings.</param>
        /// <param name="targetType">A Type value able to convert using IConvertible.ToType.</param>
        /// <param name="parameter">Should be null for this converter.</param>
        /// <param name="culture">The culture info being used in the sum.</param>
        /// <returns>
        /// Returns the sum of all the values provided by the Bindings.
        /// This must be done via their IConvertible interface.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, 
            CultureInfo culture)
        {
            // OfType drops null and non-IConvertible entries, such as
            // DependencyProperty.UnsetValue from bindings not yet resolved. No values sum to 0.
            // Example: {1, 2.5, null} gives 3.5.
            var convertibles = values.OfType<IConvertible>();
            // A string that is not a number throws FormatException. A double that is NaN or
            // outside decimal range throws OverflowException.
            var sum = convertibles.Sum(n => n.ToDecimal(culture));

            // Convert.ChangeType cannot target a Nullable type, so for int? or decimal? the sum is
            // converted to the inner type.
            Type underlyingTargetType = Nullable.GetUnderlyingType(targetType);
            if (underlyingTargetType == null)
            {
                return System.Convert.ChangeType(sum, targetType, culture);
            }
            else
            {
                return System.Convert.ChangeType(sum, underlyingTargetType, culture);
            }
        }

        /// <summary>
        /// Always throws <see cref="NotSupportedException"/>.
        /// </summary>
        /// <param name="value">The value from the Binding.</param>
        /// <param name="targetTypes">Types of the targets (ignored).</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, 
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a value that is a sum of the given object with the converter parameter.
        /// </summary>
        /// <param name="value">A IConvertible object.</param>
        /// <param name="targetType">A Type value able to convert using IConvertible.ToType.</param>
        /// <param name="parameter">An IConvertible object.
        /// If it is null, DoNothing is returned instead.</param>
        /// <param name="culture">The culture info being used in the sum.</param>
        /// <returns>
        /// Returns the sum of the value given with the converter parameter.
        /// This must be done using the IConvertible interface of both values.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, 
            CultureInfo culture)
        {
            // A value or parameter that is null or not IConvertible returns DoNothing, so the
            // target keeps its current value.
            IConvertible convertibleValue = value as IConvertible;
            if (convertibleValue == null)
            {
                return System.Windows.Data.Binding.DoNothing; // Cannot convert
            }

            IConvertible convertibleParameter = parameter as IConvertible;
            if (convertibleParameter == null)
            {
                return System.Windows.Data.Binding.DoNothing; // Cannot convert
            }

            decimal number = convertibleValue.ToDecimal(culture);
            decimal addend = convertibleParameter.ToDecimal(culture);            
            // Decimal keeps base-ten sums exact: 0.1 plus 0.2 is 0.3. An int target rounds halves
            // to even, so 2.5 becomes 2.
            decimal sum = number + addend;
            

            Type underlyingTargetType = Nullable.GetUnderlyingType(targetType);
            if (underlyingTargetType == null)
            {
                return System.Convert.ChangeType(sum, targetType, culture);
            }
            else
            {
                return System.Convert.ChangeType(sum, underlyingTargetType, culture);
            }
        }

        /// <summary>
        /// Returns a value that is an inverted-sum of the given object with the converter parameter.
        /// </summary>
        /// <param name="value">A IConvertible object.</param>
        /// <param name="targetType">A Type value able to convert using IConvertible.ToType.</param>
        /// <param name="parameter">An IConvertible object.
        /// If it is null, DoNothing is returned instead.</param>
        /// <param name="culture">The culture info being used in the sum.</param>
        /// <returns>
        /// Returns the inverted-sum of the value given with the converter parameter.
        /// This must be done using the IConvertible interface of both values.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IConvertible convertibleValue = value as IConvertible;
            if (convertibleValue == null)
            {
                return System.Windows.Data.Binding.DoNothing; // Cannot convert
            }

            IConvertible convertibleParameter = parameter as IConvertible;
            if (convertibleParameter == null)
            {
                return System.Windows.Data.Binding.DoNothing; // Cannot convert
            }
            decimal number = convertibleValue.ToDecimal(culture);
            decimal addend = convertibleParameter.ToDecimal(culture);            
            // This undoes Convert for the same parameter: with parameter 3, Convert maps 10 to 13,
            // and this maps 13 back to 10.
            decimal difference = number - addend;


            Type underlyingTargetType = Nullable.GetUnderlyingType(targetType);
            if (underlyingTargetType == null)
            {
                return System.Convert.ChangeType(difference, targetType, culture);
            }
            else
            {
                return System.Convert.ChangeType(difference, underlyingTargetType, culture);
            }
        }
    }
}
