/*
 * Event data for one changed matrix cell, holding its row, column, previous value and new value as
 * plain objects.
 */
using System;

namespace Estruturas
{
    public class MatrixCellChangedEventArgs : EventArgs
    {
        public object Row { get; private set; }
        public object Column { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }

        /// <summary>
        /// Arguments are stored as given without checks, so any of them may be null.
        /// </summary>
        public MatrixCellChangedEventArgs(object row, object column, object oldValue, object newValue)
        {
            this.Row = row;
            this.Column = column;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
    }
}
