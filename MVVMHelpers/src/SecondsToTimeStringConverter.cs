using System;
using System.Globalization;
using System.Windows.Data;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a converter that converts a number representing seconds to its string representation
    /// based on the optional parameter or on "hh\:mm\:ss\.fff" by default.
    /// </summary>
    public class SecondsToTimeStringConverter : IValueConverter
    {
        /// <summary>
        /// Colon and dot are escaped because custom TimeSpan formats need literals escaped. hh is
        /// only the hours component, so days are dropped: 90000 seconds shows as 01:00:00.000.
        /// </summary>
        private const string DefaultTimeSpanFormat = @"hh\:mm\:ss\.fff";

        /// <summary>
        /// Returns a number representing seconds to its string representation
        /// based on the optional parameter or on "hh\:mm\:ss\.fff" by default.
        /// </summary>
        /// <param name="value">The number representing seconds. This number must be able to convert to Double.</param>
        /// <param name="targetType">Not in use.</param>
        /// <param name="parameter">The optional TimeSpan format.</param>
        /// <param name="culture">The current culture info.</param>
        /// <returns>The string representation of the time.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IConvertible convertible = value as IConvertible;
            // A null or non-IConvertible value throws here. Example: 3725.5 seconds gives
            // 01:02:05.500.
            Double seconds = convertible.ToDouble(culture);
            String format = parameter != null ? parameter as string : DefaultTimeSpanFormat;
            return TimeSpan.FromSeconds(seconds).ToString(format);
        }

        /// <summary>
        /// Returns the number of seconds represented by a time string
        /// based on the optional parameter or on "hh\:mm\:ss\.fff" by default.
        /// </summary>
        /// <param name="value">A string value that represents a time.</param>
        /// <param name="targetType">Not in use.</param>
        /// <param name="parameter">The optional TimeSpan format.</param>
        /// <param name="culture">The current culture info.</param>
        /// <returns>The total seconds of the time, or zero if it can't be parsed.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string timeSpanString = value as string;
            String format = parameter != null ? parameter as string : DefaultTimeSpanFormat;
            TimeSpan ts;
            // Null or unparsable text gives zero, so the source receives 0 rather than keeping its
            // old value. The result is a double whatever targetType is.
            if (!TimeSpan.TryParseExact(timeSpanString, format, culture, out ts))
                ts = TimeSpan.Zero;
            return ts.TotalSeconds;
        }
    }
}
