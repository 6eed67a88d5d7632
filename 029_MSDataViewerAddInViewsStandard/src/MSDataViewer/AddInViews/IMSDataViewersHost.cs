using System;
using MSDataViewer.AddInViews.Standard;

namespace MSDataViewer.AddInViews
{
    /// <summary>
    /// What the host offers data viewers: ribbon and window events, and a place to show their
    /// windows.
    /// </summary>
    public interface IMSDataViewersHost
    {
        event EventHandler<ButtonStateChangedEventArgs> ButtonStateChangeOccured;

        event EventHandler<CommonEventsEventArgs> DocumentActivated;

        event EventHandler<CommonEventsEventArgs> ControlGotFocus;

        event EventHandler<CommonEventsEventArgs> ControlLostFocus;

        event EventHandler<CommonEventsEventArgs> Print;

        event EventHandler<CommonEventsEventArgs> PrintPreview;

        /// <summary>
        /// Shows (visible true) or removes the viewer's control as a child window of the document.
        /// </summary>
        void ShowMDIChild(IMSDataViewer source, string name, object control, Guid controlId, bool visible, Guid documentId);

        /// <summary>
        /// Renames the child window shown under <paramref name="controlId"/>.
        /// </summary>
        void UpdateMDIChildTitle(Guid controlId, string title);

        /// <summary>
        /// The main window's handle, to own dialogs.
        /// </summary>
        IntPtr GetHandle();
    }
}
