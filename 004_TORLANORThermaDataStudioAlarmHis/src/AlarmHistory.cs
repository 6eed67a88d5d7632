/*
 * Adds an alarm history add-in to the host. Per open document, it keeps a list of alarm messages
 * built from that document's AlarmOccured events, and a toolbar button that opens a view of that
 * list. DocumentAdded creates the list and subscribes to alarms. DocumentRemoved unsubscribes and
 * drops the list. The click handler binds a new AlarmHistoryWPF to the same collection that
 * AlarmOccured appends to, and the view removes rows through RemoveRowFromCache. The button's
 * enabled state follows the read-only flag of the most recently added or activated document, and
 * is off when that document is not registered.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MSDataViewer.AddInViews;
using System.Drawing;
using System.Drawing.Imaging;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Logging;

namespace TORLANOR.ThermaDataStudio.AlarmHistory
{
    [AddIn("Alarm History", Description = "Alarm History window for \"instantaneous\" input types",
    Publisher = "Contoso Sensors Inc", Version = VersionHolder.Version)]
    public class AlarmHistoryDataViewer : AddInBase<ButtonRequestObject>, IDisposable, IProvideHelp
    {
        /// <summary>
        /// Set by the first Dispose call, so later calls return at once.
        /// </summary>
        private bool disposed;
        private IMSDataViewersHost theHost;
        private ButtonRequestObject alarmHistoryButton;

        /// <summary>
        /// Registered documents by GUID. These references are needed to unsubscribe from
        /// AlarmOccured and to read IsReadOnly when the button state is refreshed.
        /// </summary>
        readonly ConcurrentDictionary<Guid, IMSDocument> documentMap = new ConcurrentDictionary<Guid, IMSDocument>();
        /// <summary>
        /// One alarm list per document GUID. The same collection instance is handed to every view
        /// of that document, so alarms appended here appear in its grid, and rows removed through a
        /// view vanish from this cache.
        /// </summary>
        readonly ConcurrentDictionary<Guid, ObservableCollectionEx<DocumentAlarmStorage>> documentAlarmsMap = new ConcurrentDictionary<Guid, ObservableCollectionEx<DocumentAlarmStorage>>();

        /// <summary>
        /// The latest view created for each document; opening the view again for the same document
        /// overwrites the entry.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, AlarmHistoryWPF> _mapOfWindows = new ConcurrentDictionary<Guid, AlarmHistoryWPF>();

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~AlarmHistoryDataViewer()
        {
            Dispose(false);
        }

        public override void OptionsOkPressed()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override void InitializeDataViewer2(IMSDataViewersHost host)
        {
            InitializeDataViewer(host);
        }

        public override void DocumentAdded(IMSDocument theDocument)
        {
            // The list is created before subscribing, so AlarmOccured finds an entry for this
            // document; a document added again keeps its existing alarms.
            if (!documentAlarmsMap.ContainsKey(theDocument.DocumentGuid))
            {
                documentAlarmsMap.TryAdd(theDocument.DocumentGuid, new ObservableCollectionEx<DocumentAlarmStorage>(new List<DocumentAlarmStorage>()));
            }
            documentMap.TryAdd(theDocument.DocumentGuid, theDocument);
            theDocument.AlarmOccured += AlarmOccured;
            UpdateMainButton(theDocument.DocumentGuid);
        }

        public override void DocumentRemoved(Guid documentId)
        {
            // When TryRemove fails, theDocument is left null, so the alarm list is dropped only
            // for a document that was registered. The following UpdateMainButton call passes no id
            // and therefore disables the button.
            if (documentMap.TryRemove(documentId, out var theDocument))
            {
                theDocument.AlarmOccured -= AlarmOccured;
            }

            if (theDocument != null && documentAlarmsMap.ContainsKey(theDocument.DocumentGuid))
            {
                documentAlarmsMap.TryRemove(theDocument.DocumentGuid, out var shouldRemove);
            }

            UpdateMainButton();
        }

        /// <summary>
        /// With no id, or an id missing from documentMap, the button is disabled; otherwise it is
        /// enabled exactly when the document is writable. Example: activating a read-only document
        /// turns the button off.
        /// </summary>
        private void UpdateMainButton(Guid? documentID = null)
        {
            if (documentID != null && documentMap.TryGetValue(documentID.Value, out var doc))
            {
                alarmHistoryButton.Enabled = !doc.IsReadOnly;
            }
            else
            {
                alarmHistoryButton.Enabled = false;
            }
        }
        public void InitializeDataViewer(IMSDataViewersHost host)
        {
            if (host is IDiagnosticsLogger iDl)
            {
                // The host handle may not exist yet, so a background task polls it once a second
                // and then traces the DPI and each monitor's bounds, e.g. "DPI: 96, Resolutions:
                // {X=0,Y=0,Width=1920,Height=1080}".
                Task.Factory.StartNew(() =>
                {
                    var ptr = host.GetHandle();
                    while (ptr == IntPtr.Zero)
                    {
                        Thread.Sleep(1000);
                        ptr = host.GetHandle();
                    }

                    StringBuilder ret = new StringBuilder();
                    ret.Append("DPI: ");
                    var control = Control.FromHandle(ptr);
                    if (control != null)
                    {
                        ret.Append(control.DeviceDpi);
                    }
                    else
                    {
                        ret.Append("Unknown");
                    }

                    ret.Append(", Resolutions: ");
                    // Puts ", " between monitors but not before the first one.
                    var first = true;
                    foreach (var monitorScreen in Screen.AllScreens)
                    {
                        if (!first)
                        {
                            ret.Append(", ");
                        }
                        first = false;
                        ret.Append(monitorScreen.Bounds.ToString());
                    }
                    iDl.Trace("Screen Info "+ret, "InitializeDataViewer");
                });
            }


            theHost = host;

            theHost.DocumentActivated += TheHost_DocumentActivated;

            // ButtonRequestObject2 stores the icon image as PNG bytes.
            alarmHistoryButton = new ButtonRequestObject2(new Guid("{707A53B6-DADD-413E-9629-D65E5E3341EA}"),
                Properties.Resources.Alarm_History, false, true, true,
                "Alarm History",
                "&Home|&Views", true);
            alarmHistoryButton.ToolTipBodyText = "Shows the alarm history for this document";
            alarmHistoryButton.Enabled = true;
            alarmHistoryButton.Click += alarmHistoryButton_Click;
            AddButton(alarmHistoryButton);
            // Called without an id, this turns the button off again right after it was enabled,
            // and it stays off until a document is added or activated.
            UpdateMainButton();
        }

        private void TheHost_DocumentActivated(object sender, CommonEventsEventArgs e)
        {
            // An empty id means no document is active.
            if (e.DocumentId == Guid.Empty)
            {
                alarmHistoryButton.Enabled = false;
                return;
            }

            UpdateMainButton(e.DocumentId);
        }

        /// <summary>
        /// Removes, from the matching document's list, the first entry whose serial number, alarm
        /// text and probe name all match ordinally, so identical alarms go one row per click.
        /// Returning straight after Remove matters, because continuing the lazy Where over a list
        /// that has just changed would throw.
        /// </summary>
        private void RemoveRowFromCache(DocumentAlarmStorage value)
        {
            foreach (var pair in documentAlarmsMap)
            {
                if (pair.Key == value.DocumentGuid)
                {
                    foreach (var documentAlarmStorage in pair.Value.Where(alarm => string.CompareOrdinal(alarm.SerialNumber, value.SerialNumber) == 0)
                                 .Where(alarm => string.CompareOrdinal(alarm.AlarmText, value.AlarmText) == 0)
                                 .Where(alarm => string.CompareOrdinal(alarm.ProbeName, value.ProbeName) == 0))
                    {
                        pair.Value.Remove(documentAlarmStorage);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// With NewState true, a fresh view is bound to the document's list. documentAlarmsMap only
        /// has entries for documents seen by DocumentAdded, so the indexer throws for any other id.
        /// With NewState false, ShowMDIChild is called with false for each stored view of that
        /// document.
        /// </summary>
        private void alarmHistoryButton_Click(object sender, ButtonStateChangedEventArgs e)
        {
            if (e.NewState)
            {
                var history = new AlarmHistoryWPF(e.DocumentId, documentAlarmsMap[e.DocumentId], RemoveRowFromCache);
                history.Unloaded += historyControl_Unloaded;
                theHost.ShowMDIChild(this, "Alarm History", history, new Guid("{28279953-93DA-434F-8289-B02732DC5343}"), true, e.DocumentId);
                _mapOfWindows[e.DocumentId] = history;
                return;
            }
            foreach (var keyValuePair in _mapOfWindows)
            {
                if (keyValuePair.Value.DocumentId == e.DocumentId)
                {
                    theHost.ShowMDIChild(this, "Alarm History", keyValuePair.Value, new Guid("{28279953-93DA-434F-8289-B02732DC5343}"), false, e.DocumentId);
                }
            }
        }

        /// <summary>
        /// When a view unloads, the same ShowMDIChild call with false is made for it, and the
        /// button is unchecked so its state matches.
        /// </summary>
        private void historyControl_Unloaded(object sender, RoutedEventArgs e)
        {
            var item = sender as AlarmHistoryWPF;
            if (item != null)
            {
                foreach (var keyValuePair in _mapOfWindows)
                {
                    if (keyValuePair.Value.DocumentId == item.DocumentId)
                    {
                        theHost.ShowMDIChild(this, "Alarm History", keyValuePair.Value, new Guid("{28279953-93DA-434F-8289-B02732DC5343}"), false, item.DocumentId);
                    }
                }
                alarmHistoryButton.IsChecked = false;
            }
        }

        /// <summary>
        /// Only records disposal; no resources are released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
        }

        /// <summary>
        /// Builds a one-line message from the probe data and appends it to the sender's list. The
        /// state checks run in a fixed order, and a later match overwrites an earlier one. So if
        /// EnteredHighAlarm and LeftLowAlarm are both set, the text says "left low alarm", and with
        /// no flag set the state part is empty.
        /// </summary>
        private void AlarmOccured(object sender, AlarmOccurredEventArgs e)
        {
            if (theHost == null)
            {
                return;
            }

            var theDoc = sender as IMSDocument;
            if (theDoc == null)
            {
                return;
            }

            var temperatureProbe = theDoc.RequestProbeInformation(e.ProbeId);
            var displayFormat = theDoc.RequestDisplayFormat();

            string stateString = string.Empty;
            if (e.EnteredHighAlarm)
            {
                stateString = "entered high alarm";
            }
            if (e.EnteredLowAlarm)
            {
                stateString = "entered LOW alarm";
            }
            if (e.LeftHighAlarm)
            {
                stateString = "left high alarm";
            }
            if (e.LeftLowAlarm)
            {
                stateString = "left low alarm";
            }

            var alarmText = new StringBuilder();
            alarmText.Append("The probe ");
            if (string.Compare(temperatureProbe.Name, temperatureProbe.SerialNumber, StringComparison.Ordinal) != 0)
            {
                alarmText.Append(temperatureProbe.Name);
            }
            else
            {
                alarmText.Append(temperatureProbe.Name);
            }
            alarmText.Append(" has ");
            alarmText.Append(stateString);
            alarmText.Append(". Last reading was ");
            // The shown value is LastReading plus the probe's Offset, e.g. a reading of 20.0 with
            // an offset of 0.5 is formatted as 20.5.
            alarmText.Append(displayFormat.FormatForDisplay(e.ProbeId, temperatureProbe.LastReading + temperatureProbe.Offset, true));
            alarmText.Append(" at ");
            alarmText.Append(temperatureProbe.LastReadingTime.ToLongTimeString());

            // An exception from the add, for instance when the document's list was already
            // removed, is ignored so that it does not reach the document raising the event.
            try
            {
                documentAlarmsMap[theDoc.DocumentGuid].Add(new DocumentAlarmStorage(temperatureProbe.SerialNumber, temperatureProbe.Name, alarmText.ToString(), theDoc.DocumentGuid));
            }
            catch
            {
                //swallow
            }
        }

        /// <summary>
        /// No update URL, FAQ snippet or help PDF is supplied; only the help weighting returns a
        /// fixed value.
        /// </summary>
        public override string UpdateCheckUrl { get { return string.Empty; } }


        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            return string.Empty;
        }

        public byte[] GetHelpPDF(TargetAudience audience)
        {
            byte[] theHelpDocument = null;
            return theHelpDocument;
        }

        public int GetHelpWeighting(TargetAudience audience)
        {
            int weighting = 560;
            return weighting;
        }
    }

    /// <summary>
    /// Truncates the Icon stream the base exposes and writes the image into it as PNG, so the
    /// stored bytes are PNG whatever the source format; a null image leaves the stream as the base
    /// left it.
    /// </summary>
    class ButtonRequestObject2 : ButtonRequestObject
    {
        public ButtonRequestObject2(Guid buttonId, Image icon, bool isChecked, bool showString, bool showIcon, string text, string category, bool visible) : base(buttonId, icon, isChecked, showString, showIcon, text, category, visible)
        {
            if (icon != null)
            {
                Icon.SetLength(0);
                icon.Save(Icon, ImageFormat.Png);
            }
        }
    }
}
