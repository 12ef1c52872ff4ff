/*
 * Extends the Xceed integer up-down with an off state: while offable, a value that matches Minimum
 * under the chosen comparison is displayed as OffString, and that text parses back to Minimum.
 * Setting OffValueComparison runs a static callback that swaps a cached comparison delegate, and
 * ConvertValueToText calls that delegate on each formatting. Changes to Minimum and Maximum make
 * the shown text refresh, because a moved limit can change the off decision.
 */
using System;
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace ALMETO.Controls
{
    public class OffableIntegerUpDown : IntegerUpDown
    {
        public static readonly DependencyProperty IsOffableProperty = DependencyProperty.Register(
            nameof(IsOffable),
            typeof(bool),
            typeof(OffableIntegerUpDown),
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
            typeof(OffableIntegerUpDown),
            new PropertyMetadata("Off")
        );

        public string OffString
        {
            get => (string)GetValue(OffStringProperty);
            set => SetValue(OffStringProperty, value);
        }

        public static readonly DependencyProperty OffValueComparisonProperty = DependencyProperty.Register(
            nameof(OffValueComparison),
            typeof(OffValueComparison),
            typeof(OffableIntegerUpDown),
            new PropertyMetadata(OffValueComparison.OnlyEqual, OnOffValueComparisonChanged)
        );

        /// <summary>
        /// Forwards the static property callback to the instance's virtual handler with typed old
        /// and new values.
        /// </summary>
        private static void OnOffValueComparisonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((OffableIntegerUpDown)d).OnOffValueComparisonChanged(
                (OffValueComparison)e.OldValue, (OffValueComparison)e.NewValue
            );

        private static readonly Func<int?, int?, bool> OnlyEqualValueComparisonFunc
            = (value, minimum) => value == minimum;

        /// <summary>
        /// With nullable operands, &lt;= and &lt; give false when either side is null, so a null
        /// Value never counts as off in these modes.
        /// </summary>
        private static readonly Func<int?, int?, bool> EqualOrLessValueComparisonFunc
            = (value, minimum) => value <= minimum;

        private static readonly Func<int?, int?, bool> OnlyLessValueComparisonFunc
            = (value, minimum) => value < minimum;

        /// <summary>
        /// Keeps the cached delegate in step with the property; an enum value with no case leaves
        /// the previous delegate in place.
        /// </summary>
        protected virtual void OnOffValueComparisonChanged(OffValueComparison oldValue, OffValueComparison newValue)
        {
            switch (newValue)
            {
                case OffValueComparison.OnlyEqual:
                    _offValueComparisonFunc = OnlyEqualValueComparisonFunc;
                    break;
                case OffValueComparison.EqualOrLess:
                    _offValueComparisonFunc = EqualOrLessValueComparisonFunc;
                    break;
                case OffValueComparison.OnlyLess:
                    _offValueComparisonFunc = OnlyLessValueComparisonFunc;
                    break;
            }
        }

        public OffValueComparison OffValueComparison
        {
            get => (OffValueComparison)GetValue(OffValueComparisonProperty);
            set => SetValue(OffValueComparisonProperty, value);
        }

        /// <summary>
        /// Starts at the equality test to match the property default, since the change callback
        /// does not run for a default value.
        /// </summary>
        private Func<int?, int?, bool> _offValueComparisonFunc = OnlyEqualValueComparisonFunc;

        /// <summary>
        /// Example: with Minimum 0 and Value -2, EqualOrLess and OnlyLess show the off text, while
        /// OnlyEqual shows -2.
        /// </summary>
        protected override string? ConvertValueToText() =>
            IsOffable && _offValueComparisonFunc(Value, Minimum) ? OffString : base.ConvertValueToText();

        /// <summary>
        /// Typed off text becomes Minimum itself, not the lower value that may have been displayed
        /// as off.
        /// </summary>
        protected override int? ConvertTextToValue(string text) =>
            IsOffable && text == OffString ? Minimum : base.ConvertTextToValue(text);

        protected override void OnMaximumChanged(int? oldValue, int? newValue)
        {
            base.OnMaximumChanged(oldValue, newValue);
        }

        protected override void OnMinimumChanged(int? oldValue, int? newValue)
        {
            base.OnMinimumChanged(oldValue, newValue);
            // Re-syncs text and value after Minimum moves, because whether the off text shows
            // depends on Minimum.
            SyncTextAndValueProperties(false, null);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Forces Text to be re-evaluated after Maximum changes, so the displayed text reflects
            // the new limit.
            if (e.Property == MaximumProperty)
                InvalidateProperty(TextProperty);
        }
    }
}
