// Stand-in for SciChart's SciChart.Data.Numerics.ResamplingMode (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Data.Numerics
{
    public enum ResamplingMode
    {
        None,
        MinMax,
        Auto
    }
}
