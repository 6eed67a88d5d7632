using System;
using System.Drawing;

namespace DataViewers.ActiveInstruments
{
    /// <summary>
    /// The active-instruments view as the data viewer drives it: the document's events, lateness,
    /// printing, and its size for the child window.
    /// </summary>
    internal interface IActiveInstrumentsWindow : IDisposable
    {
        void AlarmOccurred(AlarmOccurredEventArgs e);

        void ListChanged(ListChangedEventArgs e);

        void NewReadingOccurred(NewReadingEventArgs e);

        void ProbeAdded(ProbeInformationEventArgs e);

        void ProbeRemoved(ProbeInformationEventArgs e);

        void ProbeUpdated(ProbeUpdatedEventArgs e);

        void ReloadDataViewer(ReloadDataViewerEventArgs e);

        void ProbeLatenessChanged(int probeID, bool state);

        PointF CalculateInitialSize();

        void Print();

        void PrintPreview();
    }
}
