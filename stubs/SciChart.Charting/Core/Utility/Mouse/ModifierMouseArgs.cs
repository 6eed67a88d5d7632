// Stand-in for SciChart's SciChart.Core.Utility.Mouse.ModifierMouseArgs (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Windows;

namespace SciChart.Core.Utility.Mouse
{
    public class ModifierMouseArgs : EventArgs
    {
        public Point MousePoint { get; set; }

        public bool Handled { get; set; }
    }
}
