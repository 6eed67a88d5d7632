// Stand-in for SciChart's SciChart.Charting.Visuals.Events.VisibleRangeChangedEventArgs (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Events
{
    public class VisibleRangeChangedEventArgs : EventArgs
    {
        public VisibleRangeChangedEventArgs(IRange oldRange, IRange newRange, bool isAnimating)
        {
            OldVisibleRange = oldRange;
            NewVisibleRange = newRange;
            IsAnimating = isAnimating;
        }

        public IRange OldVisibleRange { get; }

        public IRange NewVisibleRange { get; }

        public bool IsAnimating { get; }
    }
}
