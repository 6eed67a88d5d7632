/*
 * Adapts the application's Controller to the IStudioExtensionHost interface that extensions call.
 * Requests for a new document, MDI child windows and status-bar progress are passed on to the
 * Controller given at construction, and the theme and parent window handle are read from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Standard;

namespace TORLANOR.ThermaDataStudio
{
    public class ExtensionHost2019 : IStudioExtensionHost, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Set once in the constructor and used by every forwarding member. It is not checked for
        /// null, so a null controller fails only when a forwarding member is first used.
        /// </summary>
        private readonly Controller _controller;

        public ExtensionHost2019(Controller controller)
        {
            _controller = controller;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void Dispose()
        {
        }
        public void RequestNewDocument()
        {
            _controller.RequestNewDocument();
        }

        public bool CreateDocumentFile(string filename, bool interactiveOpen, IList<HistoricReading> historicReadings, IDictionary<int, ISensorSettings> sensorInformation, IDictionary<string, string> additionalInformation)
        {
            return false;
        }

        public void ShowMDIChild(Guid source, string name, object control, Guid controlID, Guid documentID, bool visablity)
        {
            // The controller takes visibility before the document ID, the reverse of this method's
            // parameters, so the last two arguments are swapped here.
            _controller.ShowMDIChild(source, name, control, controlID, visablity, documentID);
        }

        public void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text)
        {
            _controller.ShowProgressInStatusBar(showProgress, position, maximum, text);
        }

        public IReadOnlyList<TORLANOR.ThermaDataStudio.Extension.Handlers.Document> ListOfDocuments => new List<TORLANOR.ThermaDataStudio.Extension.Handlers.Document>();
        public IReadOnlyList<LiveInstrument> ListOfLiveProbes => new List<LiveInstrument>();
        public INotifiableTheme Theme => _controller.ApplicationSettings;
        /// <summary>
        /// Evaluated on every read, so callers get the handle the controller reports at that moment
        /// rather than a cached value.
        /// </summary>
        public IntPtr Win32Window => _controller.GetParentWindowHandle();
    }
}
