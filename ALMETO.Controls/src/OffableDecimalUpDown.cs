/*
 * Extends the Xceed decimal up-down so that, while IsOffable is true, a value equal to Minimum is
 * displayed as OffString, and typing OffString back parses to Minimum. Both dependency properties
 * have defaults, so a new control starts offable with the text "Off".
 */
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace ALMETO.Controls
{
    public class OffableDecimalUpDown : DecimalUpDown
    {
        public static readonly DependencyProperty IsOffableProperty = DependencyProperty.Register(
            nameof(IsOffable),
            typeof(bool),
            typeof(OffableDecimalUpDown),
            new PropertyMetadata(true)
        );

        public bool IsOffable
        {
            get => (bool)GetValue(IsOffableProperty);
            set => SetValue(IsOffableProperty, value);
        }

        public static readonly DependencyProperty OffStringProperty = DependencyProperty.Register(
            nameof(OffString),
            typeof(string),
            typeof(OffableDecimalUpDown),
            new PropertyMetadata("Off")
        );

        public string OffString
        {
            get => (string)GetValue(OffStringProperty);
            set => SetValue(OffStringProperty, value);
        }

        protected override string? ConvertValueToText()
        {
            // Only exact equality counts here, so a value below Minimum is still shown as a
            // number.
            if (IsOffable && Value == Minimum)
                return OffString;
            return base.ConvertValueToText();
        }

        protected override decimal? ConvertTextToValue(string? text)
        {
            // This check does not test IsOffable, so typing the off text gives Minimum even while
            // offable is turned off.
            if (text == OffString)
                return Minimum;
            return base.ConvertTextToValue(text);
        }
    }
}
