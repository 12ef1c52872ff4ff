/*
 * Adds a Visible flag to a grid column that hides it by coercing Width and MinWidth to zero while
 * keeping the values set on them. Changing the flag recoerces both properties, and the coerce
 * callbacks read the flag, so showing the column again brings the set values back.
 */
using System.Windows;
using System.Windows.Controls;

namespace ALMETO.Controls
{
    public class ColumnDefinitionExtended
        : ColumnDefinition
    {
        public static DependencyProperty VisibleProperty;

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        static ColumnDefinitionExtended()
        {
            VisibleProperty = DependencyProperty.Register(
                                         "Visible",
                                         typeof(bool),
                                         typeof(ColumnDefinitionExtended),
                                         new PropertyMetadata(true, OnVisibleChanged)
                                     );


            // A new column defaults to 1* like a plain ColumnDefinition, and every Width value
            // passes through CoerceWidth.
            WidthProperty.OverrideMetadata(
                typeof(ColumnDefinitionExtended),
                new FrameworkPropertyMetadata(
                    new GridLength(1, GridUnitType.Star), null, CoerceWidth
                ));

            MinWidthProperty.OverrideMetadata(
                typeof(ColumnDefinitionExtended),
                new FrameworkPropertyMetadata(
                    0.0, null, CoerceMinWidth
                ));
        }

        public static void SetVisible(DependencyObject obj, bool nVisible)
        {
            obj.SetValue(VisibleProperty, nVisible);
        }

        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Coercion starts from the base value each time, so a Width of 2* set while the column
            // is hidden takes effect once Visible is true again.
            obj.CoerceValue(WidthProperty);
            obj.CoerceValue(MinWidthProperty);
        }

        private static object CoerceWidth(DependencyObject obj, object nValue)
        {
            if (!((ColumnDefinitionExtended)obj).Visible)
            {
                // GridLength(0) is zero pixels, so a hidden star column also takes no share of the
                // star space.
                return new GridLength(0);
            }
            return nValue;
        }

        private static object CoerceMinWidth(DependencyObject obj, object nValue)
        {
            if (!((ColumnDefinitionExtended)obj).Visible)
            {
                return 0.0;
            }
            return nValue;
        }
    }
}
