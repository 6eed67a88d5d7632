// Stand-in for SciChart's SciChart.Charting.Numerics.Calendars.IDiscontinuousDateTimeCalendar (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Numerics.Calendars
{
    /// <summary>A calendar for an axis that leaves out the times it does not cover.</summary>
    public interface IDiscontinuousDateTimeCalendar
    {
    }
}
