/*
 * Connects file-support extensions to the application by passing document reading requests to a
 * Controller. Only the three data methods do real work, each forwarding its arguments in a single
 * call. Every GUI and document-creation member returns false, null or IntPtr.Zero, or does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public class FileSupportExtensionHost : IFileSupportExtensionHost
    {
        /// <summary>
        /// Set once in the constructor; every data call below goes through it, and it is never
        /// checked for null.
        /// </summary>
        private readonly Controller _controller;

        public FileSupportExtensionHost(Controller controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Nothing in this class raises this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing, so the controller stays alive after disposal.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns false whatever arguments are given, and creates no file.
        /// </summary>
        public bool CreateDocumentFile(string filename, bool interactiveOpen, IList<HistoricReading> historicReadings, IDictionary<int, ISensorSettings> sensorInformation,
            IDictionary<string, string> additionalInformation)
        {
            return false;
        }

        public void RequestNewDocument()
        {
        }

        public void ShowMDIChild(Guid source, string name, object control, Guid controlID, Guid DocumentID, bool visibility)
        {
        }

        public void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text)
        {
        }

        /// <summary>
        /// Callers get null here and for the probes and theme, and IntPtr.Zero for the window
        /// handle, so they must cope with absent values.
        /// </summary>
        public IReadOnlyList<TORLANOR.ThermaDataStudio.Extension.Handlers.Document> ListOfDocuments => null;
        public IReadOnlyList<LiveInstrument> ListOfLiveProbes => null;
        public INotifiableTheme Theme => null;
        public IntPtr Win32Window => IntPtr.Zero;

        public void AddReadingsToDocument(Guid documentID, IReadOnlyList<HistoricReading> readings, IReadOnlyDictionary<TORLANOR.ThermaDataStudio.Extension.SerialKey, ISensorSettings> sensorInfo)
        {
            // Hands the readings and sensor settings to the controller in one call.
            _controller.MassAddHistoricDataNewFileFromNewStyleImport(readings, sensorInfo);
        }

        public IReadOnlyList<HistoricReading> GetReadingsBetween(Guid documentID, DateTimeOffset start, DateTimeOffset end)
        {
            return _controller.GetReadingsBetweenForDocument(documentID, start, end);
        }

        public IReadOnlyDictionary<TORLANOR.ThermaDataStudio.Extension.SerialKey, ISensorSettings> RequestSensorInformationForDocument(Guid documentID)
        {
            return _controller.RequestSensorInformationForDocument(documentID);
        }
    }
}
