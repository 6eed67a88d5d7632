// Stand-in for SciChart's SciChart.Data.Model.Range<T> (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;

namespace SciChart.Data.Model
{
    /// <summary>A range from Min to Max of one value type.</summary>
    public abstract class Range<T> : IRange where T : IComparable
    {
        protected Range()
        {
        }

        protected Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; set; }

        public T Max { get; set; }

        IComparable IRange.Min { get => Min; set => Min = (T)value; }

        IComparable IRange.Max { get => Max; set => Max = (T)value; }
    }
}
