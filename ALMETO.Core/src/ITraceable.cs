/*
 * Lets an object take in a piece of trace data through ApplyTraceData.
 */
namespace ALMETO.Core
{
    public interface ITraceable<TTraceData>
    {
        void ApplyTraceData(TTraceData data);
    }
}
