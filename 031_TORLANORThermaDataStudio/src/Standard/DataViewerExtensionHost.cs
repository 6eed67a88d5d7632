/*
 * Adapts the application's Controller to the extension-facing viewer host interface. Extensions
 * call the public members, which forward straight to the held controller. The application raises
 * this host's events through the internal Signal and On methods to tell extensions about document,
 * data, sensor, focus and print changes. The only state is the controller reference given at
 * construction and a disposal flag. Some of the raising methods wrap the invoke in a catch-all so
 * a subscriber's exception never reaches the application code that raised it, while the data and
 * sensor ones let such exceptions propagate.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public class DataViewerExtensionHost : IViewerExtensionHost
    {
        /// <summary>
        /// Assigned only by the constructor and used by every forwarding member; it is not
        /// null-checked, so a null controller only shows up as a NullReferenceException when a
        /// forwarding member is first called.
        /// </summary>
        private Controller controller;

        public DataViewerExtensionHost(Controller controller)
        {
            this.controller = controller;
        }

        #region ListOfDocuments
        public IReadOnlyList<TORLANOR.ThermaDataStudio.Extension.Handlers.Document> ListOfDocuments
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        public IReadOnlyList<TORLANOR.ThermaDataStudio.Extension.Handlers.LiveInstrument> ListOfLiveProbes
        {
            get
            {
                throw new NotImplementedException(); // Is used to get live probes for extension
            }
        }

        /// <summary>
        /// Subscribers are extensions; each event is raised only by the internal methods of this
        /// class, which the application calls.
        /// </summary>
        public event EventHandler<DocumentEventArgs> DocumentAdded;
        public event EventHandler<DocumentEventArgs> DocumentRemoved;
        public event EventHandler<BatchOfDataEventArgs> NewDataForDocument;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DocumentEventArgs> DocumentActivated;
        public event EventHandler<ControlEventArgs> ControlGotFocus;
        public event EventHandler<ControlEventArgs> ControlLostFocus;
        public event EventHandler<ControlEventArgs> Print;
        public event EventHandler<ControlEventArgs> PrintPreview;
        public event EventHandler<DocumentAndSensorEventArgs> SensorAddedToDocument;
        public event EventHandler<DocumentAndSensorEventArgs> SensorRemovedFromDocument;
        public event EventHandler<DocumentAndSensorEventArgs> SensorUpdated;

        /// <summary>
        /// The null-conditional invoke does nothing when no extension has subscribed. If one
        /// subscriber throws, the remaining subscribers in the invocation list are not called, and
        /// the exception is discarded so the caller carries on.
        /// </summary>
        internal void SignalControlLostFocus(Guid value)
        {
            try
            {
                this.ControlLostFocus?.Invoke(this, new ControlEventArgs(value));
            }
            catch (Exception)
            {
                // We can only catch the errors and not do anything. Cant do logging.
            }
        }

        internal void SignalControlGotFocus(Guid value)
        {
            try
            {
                this.ControlGotFocus?.Invoke(this, new ControlEventArgs(value));
            }
            catch (Exception)
            {
                // We can only catch the errors and not do anything. Cant do logging.
            }
        }

        /// <summary>
        /// The configuration is handed to subscribers unchanged inside the event arguments.
        /// </summary>
        internal void SignalDocumentAdded(Guid value, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            try
            {
                this.DocumentAdded?.Invoke(this, new DocumentEventArgs(value, configuration));
            }
            catch (Exception)
            {
                // We can only catch the errors and not do anything. Cant do logging.
            }
        }

        /// <summary>
        /// Removal carries no configuration, so subscribers receive null in that slot of the event
        /// arguments.
        /// </summary>
        internal void SignalDocumentRemoved(Guid value)
        {
            try
            {
                this.DocumentRemoved?.Invoke(this, new DocumentEventArgs(value, null));
            }
            catch (Exception)
            {
                // We can only catch the errors and not do anything. Cant do logging.
            }
        }

        /// <summary>
        /// Unlike the focus and document signals, there is no catch here, so a subscriber's
        /// exception propagates back to whoever delivered the readings batch.
        /// </summary>
        internal void SignalNewDataForDocument(Guid documentID, List<TORLANOR.ThermaDataStudio.Extension.Handlers.Reading.HistoricReading> readings)
        {
            this.NewDataForDocument?.Invoke(this, new BatchOfDataEventArgs(documentID, readings));
        }
        #endregion ListOfDocuments

        #region ExtensionCalls

        /// <summary>
        /// Every argument is ignored and the result is always false.
        /// </summary>
        public bool CreateDocumentFile(string filename, bool interactiveOpen, IList<TORLANOR.ThermaDataStudio.Extension.Handlers.Reading.HistoricReading> historicReadings, IDictionary<int, ISensorSettings> sensorInformation, IDictionary<string, string> additionalInformation)
        {
            // Not currently allowed to create document files
            return false;
        }

        /// <summary>
        /// The start and end bounds are passed through unchanged; how they are applied is left to
        /// the controller.
        /// </summary>
        public IReadOnlyList<TORLANOR.ThermaDataStudio.Extension.Handlers.Reading.HistoricReading> GetReadingsBetween(Guid documentID, DateTimeOffset start, DateTimeOffset end)
        {
            return this.controller.GetReadingsBetweenForDocument(documentID, start, end);
        }
        public Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> GetReadingsBetweenTable(Guid documentID, DateTimeOffset start, DateTimeOffset end)
        {
            return this.controller.GetReadingsBetweenForDocumentAsTable(documentID, start, end);
        }

        public void RequestNewDocument()
        {
            this.controller.RequestNewDocument();
        }

        /// <summary>
        /// The controller takes visibility before documentID, the reverse of this method's
        /// parameter order, so the two are swapped when forwarded; keep both signatures in mind
        /// when changing either.
        /// </summary>
        public void ShowMDIChild(Guid source, string name, object control, Guid controlID, Guid documentID, bool visibility)
        {
            controller.ShowMDIChild(source, name, control, controlID, visibility, documentID);
        }

        /// <summary>
        /// Position and maximum are forwarded unchecked, so any range handling happens in the
        /// controller.
        /// </summary>
        public void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text)
        {
            controller.ShowProgressInStatusBar(showProgress, position, maximum, text);
        }

        #endregion ExtensionCalls

        #region IDisposable Support
        /// <summary>
        /// Set on the first Dispose call so that later calls find it true and skip the body.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        public string GetFileNameTitleString(Guid documentID)
        {
            return controller.GetFileNameTitleString(documentID);
        }

        public IReadOnlyDictionary<TORLANOR.ThermaDataStudio.Extension.SerialKey, ISensorSettings> GetListOfInstruments(Guid documentID)
        {
            return controller.GetListOfInstrumentsForExtension(documentID);
        }

        public string GetAddInInformation(Guid documentID, Guid addInID)
        {
            return controller.GetAdditionalInformation(documentID, addInID);
        }

        public void UpdateMDIChildTitle(Guid controlID, string name)
        {
            controller.UpdateMDIChildTitle(controlID, name);
        }

        public int GetNumberOfRowsInDocument(Guid documentID)
        {
            return controller.GetNumberOfRowsInDocument(documentID);
        }

        public bool IsDocumentReadOnly(Guid documentID)
        {
            return controller.IsDocumentReadOnly(documentID);
        }

        /// <summary>
        /// Same as GetReadingsBetweenTable, except that noReadings is passed through to the
        /// controller as the requested number of readings.
        /// </summary>
        public Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> GetXReadingsBetweenTable(Guid documentID, DateTimeOffset start, DateTimeOffset end, int noReadings)
        {
            return controller.GetXReadingsBetweenForDocumentAsTable(documentID, start, end, noReadings);
        }

        /// <summary>
        /// Like the data batch signal, the sensor signals have no catch around the invoke, so a
        /// subscriber's exception reaches the application caller.
        /// </summary>
        internal void SignalSensorAddedToDocument(Guid documentGuid, TORLANOR.ThermaDataStudio.Extension.SerialKey serialKey)
        {
            this.SensorAddedToDocument?.Invoke(this, new DocumentAndSensorEventArgs(documentGuid, serialKey));
        }

        /// <summary>
        /// Raises SensorUpdated, despite the method's longer name.
        /// </summary>
        internal void SignalSensorUpdatedToDocument(Guid documentGuid, TORLANOR.ThermaDataStudio.Extension.SerialKey serialKey)
        {
            this.SensorUpdated?.Invoke(this, new DocumentAndSensorEventArgs(documentGuid, serialKey));
        }

        internal void SignalSensorRemovedFromDocument(Guid documentGuid, TORLANOR.ThermaDataStudio.Extension.SerialKey serialKey)
        {
            this.SensorRemovedFromDocument?.Invoke(this, new DocumentAndSensorEventArgs(documentGuid, serialKey));
        }

        /// <summary>
        /// Only the control identifier is taken from the click arguments. The bare catch discards
        /// anything a subscriber throws, as the focus signals do.
        /// </summary>
        internal void OnPrint(ButtonClickEventArgs e)
        {
            try
            {
                this.Print?.Invoke(this, new ControlEventArgs(e.ControlGuid));
            }
            catch
            {
            }
        }

        internal void OnPrintPreview(ButtonClickEventArgs e)
        {
            try
            {
                this.PrintPreview?.Invoke(this, new ControlEventArgs(e.ControlGuid));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Exposes the controller's application settings as the theme, read on each access rather
        /// than cached here.
        /// </summary>
        public INotifiableTheme Theme { get => this.controller.ApplicationSettings; }
        
        /// <summary>
        /// Asks the controller for the parent window handle on every read, so extensions get
        /// whatever handle is current at that moment.
        /// </summary>
        public IntPtr Win32Window => controller.GetParentWindowHandle();

        /// <summary>
        /// Evaluated on each read, so the value follows the controller's current active document.
        /// </summary>
        public Guid CurrentDocument => controller.GetActiveDocument();

        public ILoggerType GetInstrumentType(TORLANOR.ThermaDataStudio.Extension.SerialKey sk)
        {
            return controller.GetInstrumentType(sk);
        }
        public string GetInstrumentName(TORLANOR.ThermaDataStudio.Extension.SerialKey sk)
        {
            return controller.GetInstrumentName(sk);
        }

    }

}
