/*
 * A traceable view model that also exposes a command for selecting trace data.
 */
using System.Windows.Input;

namespace ALMETO.Core
{
    public interface ISelectableTraceViewModel<TTraceData> : ITraceableViewModel<TTraceData>
    {
        ICommand SelectCurrentTraceDataCommand { get; }
    }
}
