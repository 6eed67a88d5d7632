/*
 * Abstracts the application's main window so other code can work with it without a concrete form
 * type. The window raises user actions as events, hosts ribbon buttons and MDI child windows keyed
 * by Guid, and reports loading progress. It also exposes handle and Invoke members for marshaling
 * calls onto the window's thread. ISupportPluggingIntoMainForm is the view of each hosted child.
 */
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.Standard.Event_Arguments;
using System;
using System.ComponentModel;
using System.Drawing;
using TORLANOR.ThermaDataStudio.Standard;

namespace TORLANOR.ThermaDataStudio
{
    public interface IMainForm : IDisposable
    {
        Guid ActiveDocument { get; set; }
        Guid ActiveControl { get; }
        /// <summary>
        /// Returns the underlying window as object, leaving the caller to cast it to the UI type it
        /// expects.
        /// </summary>
        object AsForm();
        event EventHandler HandleDestroyed;
        event EventHandler HandleCreated;
        event EventHandler FeedbackHubClicked;
        event EventHandler<ButtonClickEventArgs> PrintClickOccurred;
        event EventHandler<ButtonClickEventArgs> PrintPreviewClickOccurred;
        event EventHandler<ButtonClickEventArgs> ButtonClick;
        event EventHandler<EventArgs> SendCurrentDocumentByEmail;
        event EventHandler Load;
        event EventHandler<CancelEventArgs> MainFormClosing;
        event EventHandler<CommonEventsEventArgs2> ControlLostFocus;
        event EventHandler<CommonEventsEventArgs2> DocumentActivated;
        event EventHandler<DeviceChangeEventArgs> DeviceChangeEvent;
        event EventHandler CloseCurrentDocument;
        event EventHandler CloseAllWindowsClicked;
        event EventHandler NewClicked;
        event EventHandler<OpenDocumentEventArgs> OpenDocumentClicked;
        event EventHandler<SaveDocumentEventArgs> SaveDocumentClicked;
        event EventHandler<CancelEventArgs> MdiChildClosing;
        event EventHandler OptionsClicked;
        event EventHandler FAQClicked;
        event EventHandler InformationClicked;
        event PropertyChangedEventHandler PropertyChanged;
        event CancelEventHandler HelpButtonClicked;

        void ShowLoadingProgress(bool value);
        void SetLoadingProgressBarValues(int min, int max, int pos);
        void SetProgress(int percentage);
        void SetProgress(int percentage, string promptText);
        void DoneLoading();
        void AddRecentDocumentButton(string fileName);


        void SignalButtonStateChange(Guid buttonID, bool newState, bool newVisible, bool isEnabled);
        void AddButton(RibbonButton requestObject);
        ISupportPluggingIntoMainForm ActiveMdiChild { get; }
        ISupportPluggingIntoMainForm[] MdiChildren { get; }
        /// <summary>
        /// Unlike ShowNewMDIChild, this takes no document colour or viewer id, only the control,
        /// its id and a dvID.
        /// </summary>
        void ShowNewMDIChildTool(string name, object control, Guid controlID, Guid dvID);
        void ShowNewMDIChild(string name, object element, Guid controlID, Guid DocumentGuid, Color documentColor, Guid viewerID);
        /// <summary>
        /// Takes the same kind of controlID Guid that ShowNewMDIChild and ShowNewMDIChildTool
        /// receive.
        /// </summary>
        void CloseMDIChild(Guid controlID);
        void UpdateMDIChildTitle(Guid controlID, string name);

        IntPtr Handle { get; }

        bool IsHandleCreated { get; }

        /// <summary>
        /// Code on another thread must check this and go through Invoke before touching the form.
        /// One example is a handler of SaveDocumentInBackground.DocumentSaveComplete, which is
        /// raised on the save thread.
        /// </summary>
        bool InvokeRequired { get; }

        object Invoke(Delegate method);

        object Invoke(Delegate method, params object[] args);

        void DoRefresh();
        void LoadQAT();
        void Close();
        bool StartMinimized { get; set; }
        void BeginLoadingSupressButtons();
        void FinishLoadingAndAddButtons();
        /// <summary>
        /// Has the EventHandler signature, so it can be attached directly as a click handler.
        /// </summary>
        void MergeFiles_Click(object sender, EventArgs eventArgs);
    }

    public interface ISupportPluggingIntoMainForm
    {
        Guid ControlID { get; }
        Guid DocumentID { get; }
        void BringToFront();
        void Activate();
        void Close();

        object Tag { get; set; }
    }
}
