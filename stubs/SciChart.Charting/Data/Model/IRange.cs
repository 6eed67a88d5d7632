// Stand-in for SciChart's SciChart.Data.Model.IRange (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;

namespace SciChart.Data.Model
{
    public interface IRange
    {
        IComparable Min { get; set; }

        IComparable Max { get; set; }
    }
}
