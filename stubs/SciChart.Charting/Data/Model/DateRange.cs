// Stand-in for SciChart's SciChart.Data.Model.DateRange (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;

namespace SciChart.Data.Model
{
    public class DateRange : Range<DateTime>
    {
        public DateRange()
        {
        }

        public DateRange(DateTime min, DateTime max) : base(min, max)
        {
        }
    }
}
