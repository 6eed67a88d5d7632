// Stand-in for SciChart's SciChart.Charting.HistoryManagers.IZoomHistoryManager (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows.Input;
using SciChart.Charting.Visuals;

namespace SciChart.Charting.HistoryManagers
{
    public interface IZoomHistoryManager
    {
        ISciChartSurface ParentSurface { get; set; }

        ICommand UndoCommand { get; }

        ICommand RedoCommand { get; }

        bool CanUndo();

        bool CanRedo();

        void Undo();

        void Redo();

        void ClearHistory();
    }
}
