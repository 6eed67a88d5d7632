/*
 * Zoom-extents modifier that, after the base double-click behaviour runs, raises OnUserZoomExtents
 * so that subscribers learn the user zoomed to extents.
 */
using System;
using SciChart.Charting.Visuals;
using SciChart.Charting.ChartModifiers;
using SciChart.Core.Utility.Mouse;
using System.Windows;

namespace TORLANOR.DataViewers.SciGraph
{
    public class NotifyZoomExtentsModifier : ZoomExtentsModifier
    {

        public event EventHandler<EventArgs> OnUserZoomExtents;

        public override void OnModifierDoubleClick(ModifierMouseArgs e)
        {
            base.OnModifierDoubleClick(e);
            RaiseOnUserZoomExtents();
        }

        private void RaiseOnUserZoomExtents()
        {
            // The delegate is copied first so that a handler removed after the null check is never
            // called through null.
            var handler = OnUserZoomExtents;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }


}
