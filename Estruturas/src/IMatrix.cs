/*
 * Untyped matrix contract: a cell indexer keyed by object row and column, plus an event reporting
 * cell changes.
 */
using System;

namespace Estruturas
{
    public interface IMatrix
    {
        object this[object row, object column] { set; get; }

        event EventHandler<MatrixCellChangedEventArgs> MatrixCellChanged;
    }
}
