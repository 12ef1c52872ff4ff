/*
 * Typed row-and-column cell indexer layered over IMatrix; implementers must also supply its
 * untyped members.
 */
namespace Estruturas
{
    public interface IMatrix<TRow, TColumn, TReturn> : IMatrix
    {
        TReturn this[TRow row, TColumn column] { set; get; }
    }
}
