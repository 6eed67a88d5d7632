// Stand-in for SciChart's SciChart.Charting.ActionType (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting
{
    public enum ActionType
    {
        Add,
        Remove
    }
}
