/*
 * Stops a date X axis from being dragged or zoomed far beyond its data. Each X-range calculation
 * measures how far the proposed range overshoots the axis data range. When it overshoots too much,
 * the last accepted X range is returned instead and a flag is set. The Y-range calculation reads
 * that flag: while it is set, the left and right Y axes get back their last remembered ranges;
 * otherwise those ranges are recorded.
 */
using System;
using System.Linq;
using SciChart.Charting.ViewportManagers;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using SciChart.Charting.Services;

namespace TORLANOR.DataViewers.SciGraph
{
    class ScalingLimitedViewportManager : DefaultViewportManager
    {
        private IRange previousXRange = null;
        private IRange previousY1Range = null;
        private IRange previousY2Range = null;
        /// <summary>
        /// Set by each X-range calculation on a DateRange and read by the Y-range calculations that
        /// follow.
        /// </summary>
        private bool constrainingRange = false;
        /// <summary>
        /// When true, no overshoot constrains the X range.
        /// </summary>
        public bool IsDoingTimeSlices = false;
        int cnt = 0;

        protected override IRange OnCalculateNewXRange(IAxis xAxis)
        {
            var xRange = base.OnCalculateNewXRange(xAxis);
            var dRange = (xRange as DateRange);
            if (dRange != null)
            {
                var constrain = false;
                if (xAxis.DataRange != null)
                {
                    //If min is too small
                    if (dRange.Min < ((DateRange)xAxis.DataRange).Min)
                    {
                        // Overshoot is measured as a fraction of the proposed width. For a
                        // 10:00–11:00 proposal with data starting at 10:10, 600 s / 3600 s ≈ 0.17
                        // exceeds 0.1 and constrains; data starting at 10:05 gives about 0.083 and
                        // does not.
                        if (Math.Abs((dRange.Min - ((DateRange)xAxis.DataRange).Min).TotalSeconds / (dRange.Max - dRange.Min).TotalSeconds) > 0.1)
                        {
                            constrain = true;
                        }
                    }
                    //If max is too big
                    if (dRange.Max > ((DateRange)xAxis.DataRange).Max)
                    {
                        if (Math.Abs((dRange.Max - ((DateRange)xAxis.DataRange).Max).TotalSeconds / (dRange.Max - dRange.Min).TotalSeconds) > 0.1)
                        {
                            constrain = true;
                        }
                    }
                }

                if (IsDoingTimeSlices)
                    constrain = false;

                if (constrain)
                {
                    constrainingRange = true;
                    // If no range has been accepted yet, the first constrained proposal is kept
                    // and becomes the fallback.
                    if (previousXRange != null)
                    {
                        xRange = previousXRange;
                    }
                    else
                    {
                        previousXRange = xRange;
                    }
                }
                else
                {
                    constrainingRange = false;
                    this.previousXRange = xRange;
                }
                
            }
            return xRange;
        }

        protected override IRange OnCalculateNewYRange(IAxis yAxis, RenderPassInfo renderPassInfo)
        {
            var yRange = base.OnCalculateNewYRange(yAxis, renderPassInfo);
            if (yAxis.AxisAlignment == AxisAlignment.Left)
            {
                if (this.constrainingRange)
                {
                    yRange = this.previousY1Range;
                }
                else
                {
                    // The axis's current visible range is stored here, not the newly calculated
                    // one.
                    this.previousY1Range = yAxis.VisibleRange;
                }
            }
            if (yAxis.AxisAlignment == AxisAlignment.Right)
            {
                if (this.constrainingRange)
                {
                    yRange = this.previousY2Range;
                }
                else
                {
                    this.previousY2Range = yAxis.VisibleRange;
                }
            }
            return yRange;
        }
    }
}
