using System;
using System.Globalization;
using System.Windows.Data;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a converter that provides the power function, with an optional constant base.
    /// </summary>
    public class PowConverter : IValueConverter
    {
        /// <summary>
        /// Returns an exponential of the base to the power of value.
        /// </summary>
        /// <param name="value">The exponent.</param>
        /// <param name="targetType">Must lead to an IConvertible.ToType conversion.</param>
        /// <param name="parameter">The optional base (defaults to Math.E).</param>
        /// <param name="culture">The culture used for the conversions.</param>
        /// <returns>Math.Pow(parameter, value), converted to the target type using culture.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IConvertible exponent = value as IConvertible;
            IConvertible convertibleBase = parameter as IConvertible;

            // A null or non-IConvertible value returns DoNothing, which leaves the target
            // unchanged. A missing or non-IConvertible parameter falls back to base e.
            if (exponent == null)
                return System.Windows.Data.Binding.DoNothing;

            // These conversions run outside the try, so a value or parameter string that is not a
            // number throws instead of returning DoNothing.
            double @base = convertibleBase != null ? convertibleBase.ToDouble(culture) : Math.E;
            var exp = exponent.ToDouble(culture);
            // Example: parameter 10 and value 2 give 100.
            double result = Math.Pow(@base, exp);

            try
            {
                return ((IConvertible)result).ToType(targetType, culture);
            }
            catch (Exception)
            {
                return System.Windows.Data.Binding.DoNothing;
            }
        }

        /// <summary>
        /// Returns the logarithm of value to the base of parameter.
        /// </summary>
        /// <param name="value">Any value capable to IConvertible.</param>
        /// <param name="targetType">Must lead to an IConvertible.ToType conversion.</param>
        /// <param name="parameter">The optional base (defaults to Math.E).</param>
        /// <param name="culture">The culture used for the conversions.</param>
        /// <returns>Math.Log(value, parameter), converted to the target type using culture.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IConvertible exponent = value as IConvertible;
            IConvertible convertibleBase = parameter as IConvertible;

            if (exponent == null)
                return System.Windows.Data.Binding.DoNothing;

            double @base = convertibleBase != null ? convertibleBase.ToDouble(culture) : Math.E;
            var exp = exponent.ToDouble(culture);
            // This is the inverse of Convert: Math.Log(100, 10) is 2. A non-positive value, or a
            // base of 1, yields NaN or an infinity. Converting that to an integer type fails, so
            // DoNothing is returned.
            double result = Math.Log(exp, @base);

            try
            {
                return ((IConvertible)result).ToType(targetType, culture);
            }
            catch (Exception)
            {
                return System.Windows.Data.Binding.DoNothing;
            }
        }
    }
}
