using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces
{
    /// <summary>
    /// Value type with public fields, so a copy read from a list or property is separate, and
    /// editing the copy leaves the source unchanged.
    /// </summary>
    public struct SupportedFileTypes
    {
        /// <summary>
        /// Description and Extension are null in a new instance until set.
        /// </summary>
        public string Description;
        public string Extension;
        /// <summary>
        /// Both flags default to false, so an entry that never sets them offers neither reading nor
        /// writing.
        /// </summary>
        public bool CanRead;
        public bool CanWrite;
    }

    /// <summary>
    /// Documents and live probes are exposed as read-only lists. CreateDocumentFile keys sensors by
    /// int, while the file-support host keys them by SerialKey. For the status bar, position 25
    /// with maximum 100 shows a quarter. The host keeps a reference to every PropertyChanged
    /// handler until that handler is removed.
    /// </summary>
    public interface IStudioExtensionHost : INotifyPropertyChanged, IDisposable
    {

        /// <summary>
        /// Gets a list of the current loaded documents
        /// </summary>
        IReadOnlyList<Document> ListOfDocuments { get; }

        /// <summary>
        /// Gets a list of the currently connected live probes
        /// </summary>
        IReadOnlyList<LiveInstrument> ListOfLiveProbes { get; }

        /// <summary>
        /// Gets the Therma Data Studio theme
        /// </summary>
        INotifiableTheme Theme { get; }

        /// <summary>
        /// The Win32 major window handle for reparenting controls into
        /// </summary>
        IntPtr Win32Window { get; }

        /// <summary>
        /// Requests that a new MDI child be created with the given contents
        /// </summary>
        /// <param name="extensionID">The ID of the extension requesting the control</param>
        /// <param name="control">The control the extension wants to display in the window</param>
        /// <param name="controlID">The guid for the control, so TDS can recreate the control when needed</param>
        /// <param name="documentID">
        /// The guid for the document, so TDS can select the correct tab view when the control should be
        /// shown
        /// </param>
        /// <param name="visibility">Whether the control is initially visible or not</param>
        void ShowMDIChild(Guid extensionID, string name, object control, Guid controlID, Guid documentID, bool visibility);

        /// <summary>
        /// Requests that a new TDM document be created
        /// </summary>
        void RequestNewDocument();

        /// <summary>
        /// Creates a new document from the given objects
        /// </summary>
        /// <param name="filename">The filename</param>
        /// <param name="interactiveOpen">
        /// Was this opened interactively, with a dialog for user input? this will mean that the
        /// consolidation wizard will be shown
        /// </param>
        /// <param name="historicReadings">All of the historic readings to add to the document</param>
        /// <param name="sensorInformation">List of related sensors</param>
        /// <param name="additionalInformation">List of additional information to be added into the document</param>
        /// <returns>Did the creation go ok?</returns>
        bool CreateDocumentFile(string filename, bool interactiveOpen, IList<HistoricReading> historicReadings,
            IDictionary<int, ISensorSettings> sensorInformation, IDictionary<string, string> additionalInformation);

        /// <summary>
        /// Updates the status bar with the given message
        /// </summary>
        /// <param name="showProgress">If false, it will remove the progress bar from view</param>
        /// <param name="position">The position out of maximum to display in the control</param>
        /// <param name="maximum">The maximum position for the progress bar</param>
        /// <param name="text">The text to write next to the progress bar</param>
        void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text);
    }
}
