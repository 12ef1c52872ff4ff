// Stand-in for the numeric up/downs of Extended.Wpf.Toolkit (Xceed.Wpf.Toolkit), which the package
// registry does not serve. A text box whose Value stays within Minimum..Maximum and whose Text
// shows Value; text typed in is read back into Value when the box loses focus.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Unlike Xceed's controls, which show spinner buttons and step Value by Increment, this stub
    /// is a plain TextBox with no stepping. Minimum and Maximum default to null here, so Value is
    /// unbounded, whereas Xceed's IntegerUpDown and DecimalUpDown default to their type's MinValue
    /// and MaxValue.
    /// </summary>
    public abstract class NumericUpDown<T> : TextBox where T : struct, IComparable<T>, IFormattable
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(T?), typeof(NumericUpDown<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((NumericUpDown<T>)d).SyncTextAndValueProperties(false, null),
                (d, v) => ((NumericUpDown<T>)d).CoerceToRange((T?)v)));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(T?), typeof(NumericUpDown<T>),
            new PropertyMetadata(null, (d, e) => ((NumericUpDown<T>)d).OnMinimumChanged((T?)e.OldValue, (T?)e.NewValue)));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(T?), typeof(NumericUpDown<T>),
            new PropertyMetadata(null, (d, e) => ((NumericUpDown<T>)d).OnMaximumChanged((T?)e.OldValue, (T?)e.NewValue)));

        private bool _syncing;

        public T? Value
        {
            get => (T?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public T? Minimum
        {
            get => (T?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public T? Maximum
        {
            get => (T?)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        protected virtual void OnMinimumChanged(T? oldValue, T? newValue) => CoerceValue(ValueProperty);

        protected virtual void OnMaximumChanged(T? oldValue, T? newValue) => CoerceValue(ValueProperty);

        protected virtual string ConvertValueToText() => Value?.ToString(null, CultureInfo.CurrentCulture) ?? string.Empty;

        protected abstract T? ConvertTextToValue(string text);

        /// <summary>
        /// Reads text into Value when asked, then writes Value back as Text.
        /// </summary>
        protected void SyncTextAndValueProperties(bool updateValueFromText, string text)
        {
            if (_syncing)
                return;
            _syncing = true;
            try
            {
                if (updateValueFromText)
                    Value = ConvertTextToValue(text);
                Text = ConvertValueToText();
            }
            finally
            {
                _syncing = false;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            SyncTextAndValueProperties(true, Text);
        }

        private T? CoerceToRange(T? value)
        {
            if (value.HasValue && Minimum.HasValue && value.Value.CompareTo(Minimum.Value) < 0)
                return Minimum;
            if (value.HasValue && Maximum.HasValue && value.Value.CompareTo(Maximum.Value) > 0)
                return Maximum;
            return value;
        }
    }

    public class IntegerUpDown : NumericUpDown<int>
    {
        protected override int? ConvertTextToValue(string text) =>
            int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var value) ? value : (int?)null;
    }

    public class DecimalUpDown : NumericUpDown<decimal>
    {
        protected override decimal? ConvertTextToValue(string text) =>
            decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var value) ? value : (decimal?)null;
    }
}
