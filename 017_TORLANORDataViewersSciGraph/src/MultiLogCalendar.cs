using System;
using System.Collections.Generic;
using SciChart.Charting.Numerics.Calendars;

namespace TORLANOR.DataViewers.SciGraph
{
    /// <summary>
    /// The time axis calendar of a multi-log document: it covers the logs (number to start and end)
    /// and leaves out the time between them.
    /// </summary>
    internal class MultiLogCalendar : IDiscontinuousDateTimeCalendar
    {
        private readonly IList<KeyValuePair<int, Tuple<DateTime, DateTime>>> listOfLogs;

        public MultiLogCalendar(IList<KeyValuePair<int, Tuple<DateTime, DateTime>>> listOfLogs)
        {
            this.listOfLogs = listOfLogs;
        }
    }
}
