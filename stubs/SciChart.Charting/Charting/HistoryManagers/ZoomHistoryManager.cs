// Stand-in for SciChart's SciChart.Charting.HistoryManagers.ZoomHistoryManager (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SciChart.Charting.Common.Helpers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;

namespace SciChart.Charting.HistoryManagers
{
    /// <summary>
    /// The zoom steps of a surface: each visible range change the user makes is kept with the range
    /// it replaced, so Undo puts the old range back and Redo the new one again.
    /// </summary>
    public class ZoomHistoryManager : IZoomHistoryManager
    {
        private readonly Stack<Tuple<IAxis, IRange, IRange>> undo = new Stack<Tuple<IAxis, IRange, IRange>>();
        private readonly Stack<Tuple<IAxis, IRange, IRange>> redo = new Stack<Tuple<IAxis, IRange, IRange>>();
        private bool replaying;

        public ZoomHistoryManager()
        {
            UndoCommand = new ActionCommand(Undo);
            RedoCommand = new ActionCommand(Redo);
        }

        public ISciChartSurface ParentSurface { get; set; }

        public ICommand UndoCommand { get; }

        public ICommand RedoCommand { get; }

        /// <summary>A range change of an axis, as the surface reports it.</summary>
        public void Record(IAxis axis, IRange old)
        {
            if (replaying)
                return;
            undo.Push(Tuple.Create(axis, old, axis.VisibleRange));
            redo.Clear();
        }

        public bool CanUndo() => undo.Count > 0;

        public bool CanRedo() => redo.Count > 0;

        public void Undo()
        {
            if (undo.Count == 0)
                return;
            var step = undo.Pop();
            Replay(step.Item1, step.Item2);
            redo.Push(step);
        }

        public void Redo()
        {
            if (redo.Count == 0)
                return;
            var step = redo.Pop();
            Replay(step.Item1, step.Item3);
            undo.Push(step);
        }

        private void Replay(IAxis axis, IRange range)
        {
            replaying = true;
            try
            {
                axis.VisibleRange = range;
            }
            finally
            {
                replaying = false;
            }
        }

        public void ClearHistory()
        {
            undo.Clear();
            redo.Clear();
        }
    }
}
