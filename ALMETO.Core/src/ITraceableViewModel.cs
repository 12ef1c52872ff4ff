/*
 * Adds an ICommand so trace data can also be applied through commanding.
 */
using System.Windows.Input;

namespace ALMETO.Core
{
    public interface ITraceableViewModel<TTraceData> : ITraceable<TTraceData>
    {
        ICommand ApplyTraceDataCommand { get; }
    }
}
