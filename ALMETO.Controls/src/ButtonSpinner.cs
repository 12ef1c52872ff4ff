/*
 * Lets the user step through the items of a Selector with two repeat buttons from the control
 * template. Up moves the selection one item forward and down one item back, and both stop at the
 * ends instead of wrapping.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ALMETO.Controls
{
    [TemplatePart(Name = SpinUpButtonPartName, Type = typeof(RepeatButton))]
    [TemplatePart(Name = SpinDownButtonPartName, Type = typeof(RepeatButton))]
    public class ButtonSpinner
        : Selector
    {
        public const string SpinUpButtonPartName = "PART_SpinUpButton";
        public const string SpinDownButtonPartName = "PART_SpinDownButton";

        static ButtonSpinner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonSpinner),
                                                     new FrameworkPropertyMetadata(typeof(ButtonSpinner)));
        }

        private RepeatButton _spinUpButton;
        private RepeatButton _spinDownButton;

        /// <summary>
        /// The template must contain both named parts as RepeatButtons, because the click handlers
        /// are attached to them without a check.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Acquire references to template controls
            _spinUpButton = (RepeatButton)GetTemplateChild(SpinUpButtonPartName);
            _spinDownButton = (RepeatButton)GetTemplateChild(SpinDownButtonPartName);

            //Wire-up the click event handlers
            _spinUpButton.Click += OnSpinUpButtonClick;
            _spinDownButton.Click += OnSpinDownButtonClick;
        }

        private void OnSpinUpButtonClick(object sender, RoutedEventArgs e)
        {
            // With nothing selected SelectedIndex is -1, so up selects item 0; with three items
            // and index 2, the test 2 < 2 fails and the last item stays selected.
            if (SelectedIndex < Items.Count - 1)
            {
                ++SelectedIndex;
            }
        }

        private void OnSpinDownButtonClick(object sender, RoutedEventArgs e)
        {
            if (SelectedIndex > 0)
            {
                --SelectedIndex;
            }
        }
    }
}
