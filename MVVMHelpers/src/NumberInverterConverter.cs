using System;
using System.Globalization;
using System.Windows.Data;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a converter that provides, for any convertible number `x`, `1 / x`.
    /// </summary>
    public class NumberInverterConverter : IValueConverter
    {
        /// <summary>
        /// Returns, for any convertible number `x`, `1 / x`.
        /// </summary>
        /// <param name="value">The object to invert. It must be convertible to decimal.</param>
        /// <param name="targetType">Must lead to a System.Convert.ChangeType method capable of the conversion.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">The culture used for the conversions.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return InvertValue(value, targetType, culture);
        }

        /// <summary>
        /// Returns, for any convertible number `x`, `1 / x`.
        /// </summary>
        /// <param name="value">The object to invert. It must be convertible to decimal.</param>
        /// <param name="targetType">Must lead to a System.Convert.ChangeType method capable of the conversion.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">The culture used for the conversions.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Inversion is its own inverse, so ConvertBack repeats it: 4 becomes 0.25, and 0.25
            // becomes 4 again.
            return InvertValue(value, targetType, culture);
        }

        private object InvertValue(object value, Type targetType, IFormatProvider formatProvider)
        {
            IConvertible convertible = value as IConvertible;
            // A null or non-IConvertible value throws here. Zero throws DivideByZeroException. A
            // double that is NaN, infinite or outside decimal range throws OverflowException.
            decimal invertedValue = 1 / convertible.ToDecimal(formatProvider);
            return System.Convert.ChangeType(invertedValue, targetType, formatProvider);
        }
    }
}
