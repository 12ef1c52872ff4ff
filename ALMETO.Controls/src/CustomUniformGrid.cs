/*
 * Arranges children in row-major order in a grid with as many columns as the available width
 * allows. Each column is as wide as its widest child and each row as tall as its tallest one.
 * Measure fills the first row greedily, then deals the other children round-robin over the
 * columns. It widens columns as needed and drops the last column whenever their sum exceeds the
 * width. Arrange turns the stored widths and heights into cell offsets. A child's LayoutUpdated
 * also forces a relayout while neither pass is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ALMETO.Controls
{
    public class CustomUniformGrid : Panel
    {
        /// <summary>
        /// Results of the last measure; ArrangeOverride reads them without measuring again.
        /// </summary>
        private readonly List<double> _columnWidths = new List<double>();
        private readonly List<double> _rowHeights = new List<double>();

        // Semaphore for measure
        private bool _isMeasuring;
        // Semaphore for arrange
        private bool _isArranging;

        protected override Size MeasureOverride(Size availableSize)
        {
            _isMeasuring = true;

            _columnWidths.Clear();
            _rowHeights.Clear();

            if (InternalChildren.Count == 0)
                return new Size();

            IEnumerator enumerator = InternalChildren.GetEnumerator();

            // Measure each child and Determine ColumnWidths

            while (enumerator.MoveNext())
            {
                ((UIElement)enumerator.Current).Measure(availableSize);
            }

            enumerator.Reset();
            enumerator.MoveNext();

            Size childSize = ((UIElement)enumerator.Current).DesiredSize;

            double availableWidth = childSize.Width;

            // With 100 available and widths 40, 30, 20, 50, the running total goes 40, 70, 90,
            // 140, so the columns become [40, 30, 20] and the child of width 50 is the first to
            // wrap.
            while (availableWidth <= availableSize.Width && enumerator.MoveNext())
            {

                _columnWidths.Add(childSize.Width);

                childSize = ((UIElement)enumerator.Current).DesiredSize;

                availableWidth += childSize.Width;
            }

            int index;

            // True only when every child fit in one row; the last child's width has not been added
            // as a column yet.
            if (availableWidth <= availableSize.Width)
            {

                _columnWidths.Add(childSize.Width);

            }
            else
            {

                // Update default column width
                index = 0;
                // A first child wider than the space forms the only column. In the example, 50 >
                // 40 gives [50, 30, 20] with sum 100, which fits, so no column is dropped and the
                // next child goes to column 1.
                if (_columnWidths.Count == 0)
                    _columnWidths.Add(childSize.Width);
                else if (childSize.Width > _columnWidths[0])
                {
                    _columnWidths[0] = childSize.Width;

                    // As below, columns are dropped until the widths fit or a single column
                    // remains; the wrapped child then lands in the column this returns.
                    while (!IsWidthValid(availableSize) && _columnWidths.Count > 1)
                        index = DecreaseColumnCount((UIElement)enumerator.Current, enumerator, childSize.Width);
                }


                // The next child follows the wrapped one, in the next column, or in column 0 when
                // the wrapped one is in the last.
                index = (index + 1) % _columnWidths.Count;

                while (enumerator.MoveNext())
                {

                    UIElement child = (UIElement)enumerator.Current;

                    childSize = child.DesiredSize;

                    if (childSize.Width > _columnWidths[index])
                    {

                        _columnWidths[index] = childSize.Width;

                        while (!IsWidthValid(availableSize) && _columnWidths.Count > 1)
                        {

                            // DecreaseColumnCount resets and re-advances the shared enumerator but
                            // leaves it on this child, so the loop resumes with the next one.
                            index = DecreaseColumnCount(child, enumerator, childSize.Width);

                        }
                    }

                    index++;

                    if (index >= _columnWidths.Count)
                        index = 0;

                }
            }

            // Calc RowHeights 

            enumerator.Reset();

            // Each group of column-count children forms a row as tall as its tallest member; a
            // partly filled last row is added after the loop.
            double rowHeight = 0;
            index = 0;

            while (enumerator.MoveNext())
            {
                childSize = ((UIElement)enumerator.Current).DesiredSize;

                if (childSize.Height > rowHeight)
                    rowHeight = childSize.Height;

                index++;

                if (index >= _columnWidths.Count)
                {
                    _rowHeights.Add(rowHeight);
                    index = 0;
                    rowHeight = 0;

                }
            }

            if (index != 0)
                _rowHeights.Add(rowHeight);

            // Measure with Measured Sized

            int childrenIndex = 0;

            // Children are measured again at their exact cell size so they can adapt to the final
            // column width.
            foreach (double height in _rowHeights)
            {

                foreach (double width in _columnWidths)
                {

                    if (childrenIndex < InternalChildren.Count)
                        InternalChildren[childrenIndex++].Measure(new Size(width, height));
                }
            }

            Size ret = new Size()
            {
                Width = _columnWidths.Sum(),
                Height = _rowHeights.Sum()
            };

            _isMeasuring = false;

            return ret;

        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _isArranging = true;

            // Offsets are running sums: widths [50, 30, 20] give x positions 0, 50, 80.
            var xPositions = new List<double>(_columnWidths.Count);

            double startX = 0;

            foreach (double width in _columnWidths)
            {
                xPositions.Add(startX);
                startX += width;

            }

            var yPositions = new List<double>(_rowHeights.Count);

            double startY = 0;

            foreach (double height in _rowHeights)
            {

                yPositions.Add(startY);

                startY += height;

            }

            int yIndex = 0;
            int xIndex = 0;

            foreach (UIElement child in InternalChildren)
            {
                // Cells are filled in the same row-major order as in measure.
                child.Arrange(new Rect(
                                  xPositions[xIndex],
                                  yPositions[yIndex],
                                  _columnWidths[xIndex++],
                                  _rowHeights[yIndex])
                             );

                if (xIndex >= _columnWidths.Count)
                {
                    xIndex = 0;
                    yIndex++;
                }

            }

            _isArranging = false;

            return finalSize;

        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            UIElement child = visualAdded as UIElement;

            if (child != null)
                child.LayoutUpdated += OnChildLayoutUpdated;

            child = visualRemoved as UIElement;

            if (child != null)
                child.LayoutUpdated -= OnChildLayoutUpdated;

        }

        private void OnChildLayoutUpdated(object sender, EventArgs e)
        {

            // Skipped during the panel's own passes so that a child's update there cannot start a
            // nested UpdateLayout.
            if (!_isMeasuring && !_isArranging)
                this.UpdateLayout();

        }

        private bool IsWidthValid(Size availableSize)
        {
            // A total equal to the available width fits, as in the first-fit pass.
            return _columnWidths.Sum() <= availableSize.Width;
        }

        /// <summary>
        /// Recomputes the widths for one column fewer by replaying the children before the given
        /// one round-robin. It then puts the given width in the column that child falls into and
        /// returns that index. With 100 available and widths 40, 30, 20, 50, 45, the 45 makes [50,
        /// 45, 20] with sum 115. Two columns replay to [40, 50], and the 45 lands in column 0,
        /// giving [45, 50] with sum 95, so 0 is returned.
        /// </summary>
        private int DecreaseColumnCount(UIElement child, IEnumerator enumerator, double childWidth)
        {

            // Decrement Column
            int lastIndex = _columnWidths.Count - 1;
            _columnWidths.RemoveAt(lastIndex);

            // Reset each value
            for (int i = 0; i < lastIndex; i++)
                _columnWidths[i] = 0;


            enumerator.Reset();

            int index = 0;
            // Exec until child
            while (enumerator.MoveNext() && enumerator.Current != child)
            {

                Size size = ((UIElement)enumerator.Current).DesiredSize;

                if (size.Width > _columnWidths[index])
                    _columnWidths[index] = size.Width;

                index++;

                if (index == _columnWidths.Count)
                    index = 0;
            }

            if (childWidth > _columnWidths[index])
                _columnWidths[index] = childWidth;

            return index;
        }
    }

}
