/*
 * A content cell that takes Selector's IsSelected property and Selected and Unselected routed
 * events as its own, so it can be selected like a list item. Any change of IsSelected raises the
 * matching routed event from the cell. A point anywhere inside its content bounds counts as a hit,
 * even where nothing is painted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ALMETO.Controls
{
    public class MatrixCell : ContentControl
    {
        public static RoutedEvent SelectedEvent;

        public static readonly RoutedEvent UnselectedEvent;

        public static readonly DependencyProperty IsSelectedProperty;

        static MatrixCell()
        {
            // AddOwner returns the same routed event, so handlers for Selector.Selected on an
            // ancestor also receive events raised by the cell.
            SelectedEvent = Selector.SelectedEvent.AddOwner(typeof(MatrixCell));

            UnselectedEvent = Selector.UnselectedEvent.AddOwner(typeof(MatrixCell));

            IsSelectedProperty = Selector.IsSelectedProperty.AddOwner(typeof(MatrixCell), new FrameworkPropertyMetadata(false, OnIsSelectedChanged));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(MatrixCell), new FrameworkPropertyMetadata(typeof(MatrixCell)));
        }

        public event RoutedEventHandler Selected
        {
            add { AddHandler(SelectedEvent, value); }
            remove { RemoveHandler(SelectedEvent, value); }
        }

        public event RoutedEventHandler Unselected
        {
            add { AddHandler(UnselectedEvent, value); }
            remove { RemoveHandler(UnselectedEvent, value); }
        }

        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        private static void OnIsSelectedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var item = target as MatrixCell;
            // Only an actual change reaches this callback, so setting IsSelected to its current
            // value raises no event.
            var evt = ((bool)e.NewValue ? Selector.SelectedEvent : Selector.UnselectedEvent);
            item.RaiseEvent(new RoutedEventArgs(evt, item));
        }

        // Allow clicking in transparent cells
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            Point hitPoint = hitTestParameters.HitPoint;
            // The descendant bounds enclose all drawn content, so a point inside that rectangle
            // hits the cell even over transparent pixels.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(this);
            return bounds.Contains(hitPoint) ? new PointHitTestResult(this, hitPoint) : null;
        }

        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            Geometry geometry = new RectangleGeometry(VisualTreeHelper.GetDescendantBounds(this));
            // The detail reports whether the tested geometry lies inside, intersects or misses
            // that rectangle.
            return new GeometryHitTestResult(this, geometry.FillContainsWithDetail(hitTestParameters.HitGeometry));
        }

    }
}
