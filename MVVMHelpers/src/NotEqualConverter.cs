using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a converter that provides Enabled bindings based on data.
    /// </summary>
    public class NotEqualConverter : IValueConverter, IMultiValueConverter
    {
        public IEqualityComparer Comparer { get; set; }

        /// <summary>
        /// Returns true if the specified object is different from the parameter (using <see cref="Comparer"/> if set).
        /// </summary>
        /// <param name="value">The object.</param>
        /// <param name="targetType">Type of the target (ignored).</param>
        /// <param name="parameter">The object to compare to.</param>
        /// <param name="culture">The culture info (ignored).</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without Comparer, object.Equals is used. Boxed numbers of the same type and value
            // count as equal, but an int 1 and a double 1 do not.
            return Comparer == null ?
                !object.Equals(value, parameter) :
                !Comparer.Equals(value, parameter);
        }

        /// <summary>
        /// Always throws <see cref="NotSupportedException"/>.
        /// </summary>
        /// <param name="value">The object.</param>
        /// <param name="targetType">Type of the target (ignored).</param>
        /// <param name="parameter">The object to compare to (ignored).</param>
        /// <param name="culture">The culture info (ignored).</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true if all specified object are different from each other (or use an equality comparer).
        /// </summary>
        /// <param name="values">The objects.</param>
        /// <param name="targetType">Type of the target (ignored).</param>
        /// <param name="parameter">The equality comparer to use (or null).</param>
        /// <param name="culture">The culture info (ignored).</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // This overload takes its comparer from the converter parameter and ignores the
            // Comparer property.
            IEqualityComparer comparer = parameter as IEqualityComparer;
            Func<object, object, bool> eq;
            if (comparer == null)
            {
                // With no comparer, object.Equals is used, as in the single-value Convert, so two
                // separately boxed equal numbers or equal strings count as equal.
                eq = (x, y) => object.Equals(x, y);
            }
            else
            {
                eq = (x, y) => comparer.Equals(x, y);
            }

            // Each pair is checked once. Zero or one value returns true. For {a, b, a} the pair at
            // positions 0 and 2 matches, so the result is false.
            for (int i = 0; i < values.Length; i++)
            {
                for (int j = i + 1; j < values.Length; j++)
                {
                    if (eq(values[i], values[j]))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Always throws <see cref="NotSupportedException"/>.
        /// </summary>
        /// <param name="value">The object.</param>
        /// <param name="targetTypes">Types of the targets (ignored).</param>
        /// <param name="parameter">The object to compare to (ignored).</param>
        /// <param name="culture">The culture info (ignored).</param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
