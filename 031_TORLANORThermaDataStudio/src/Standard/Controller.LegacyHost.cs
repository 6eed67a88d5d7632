/*
 * Connects each legacy add-in (data source, data viewer or alert viewer) to the Controller.
 * LegacyAddInHost passes the add-in's calls into the Controller's shared state: the active
 * document, the probe cache, the per-probe dictionaries and the map from the Controller's probe
 * IDs to each open document's own probe IDs. Its Raise methods and WatchDocument send host events
 * back out to the add-in, with the host itself as sender. The private LegacyReadingFormat and
 * SensorSettings classes turn Standard and Controller types into the legacy interfaces and back,
 * matching enums by numeric value. Probe types and probes registered through this host are queued
 * and handed to the Controller with each later download.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MSDataSource.AddInViews;
using MSDataViewer.AddInViews;
using MSDataViewer.AddInViews.Standard;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.CommonInterfaces4;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using IHistoricReading = MSDataSource.AddInViews.Standard.IHistoricReading;
using ProbeTypeClass = MSDataViewer.AddInViews.Standard.ProbeTypeClass;
using DSProbeTypeClass = MSDataSource.AddInViews.Standard.ProbeTypeClass;
using IMSReadingFormat = MSDataViewer.AddInViews.Standard.IMSReadingFormat;
using LegacyHistoricReading = MSDataSource.AddInViews.IHistoricReading;
using LegacySensorSettings = TORLANOR.ThermaDataStudio.CommonInterfaces2.ISensorSettings;
using ISensorSettings = TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger.ISensorSettings;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using SensorReadsType = TORLANOR.ThermaDataStudio.Extension.Utils.Logger.SensorReadsType;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public partial class Controller
    {
        /// <summary>
        /// The host a legacy add-in (data source, data viewer or alert viewer) is initialised with:
        /// one per add-in, passing its calls on to the Controller and raising to it the host's
        /// events (its buttons' clicks, documents activated, focus, print, readings and alarms).
        /// </summary>
        public class LegacyAddInHost : IMSDataSourceHost8, IMSDataSourceHost11, CommonInterfaces5.IMSDataSourceHost12, IMSDataViewersHost, IAlertViewerHost,
            Help.ITellYouWhichTargetAudience, ActiveInstrumentsInterfaces.IMSDataViewerHost3
        {
            /// <summary>
            /// The host keeps no probe or document state of its own apart from its ID and the two
            /// queues; everything it reads or changes lives in this Controller.
            /// </summary>
            private readonly Controller controller;

            /// <summary>
            /// addInID is the ID that ShowMDIChild registers the add-in's windows under, whichever
            /// viewer asks.
            /// </summary>
            public LegacyAddInHost(Controller controller, Guid addInID)
            {
                this.controller = controller;
                AddInID = addInID;
            }

            /// <summary>The ID the add-in's windows are shown under.</summary>
            public Guid AddInID { get; }

            /// <summary>The probe types and probes the add-in registered: its downloads keep its own live probes.</summary>
            private readonly System.Collections.Concurrent.ConcurrentQueue<int> probeTypeIDs = new System.Collections.Concurrent.ConcurrentQueue<int>(), probeIDs = new System.Collections.Concurrent.ConcurrentQueue<int>();

            #region Events raised to the add-in
            /// <summary>
            /// Each event below is raised with ?.Invoke, so an event with no subscriber is skipped
            /// without error.
            /// </summary>
            public event EventHandler<ButtonStateChangedEventArgs> ButtonStateChangeOccured;
            public event EventHandler<CommonEventsEventArgs> DocumentActivated;
            public event EventHandler<CommonEventsEventArgs> ControlGotFocus;
            public event EventHandler<CommonEventsEventArgs> ControlLostFocus;
            public event EventHandler<CommonEventsEventArgs> Print;
            public event EventHandler<CommonEventsEventArgs> PrintPreview;
            /// <summary>
            /// AlarmOccured, NewReadingOccured and UpdateDisplayFormat are raised only from the
            /// handlers WatchDocument attaches to a document.
            /// </summary>
            public event EventHandler<AlarmOccurredEventArgs> AlarmOccured;
            public event EventHandler<NewReadingEventArgs> NewReadingOccured;
            public event EventHandler<UpdateDisplayEventArgs> UpdateDisplayFormat;
            public event EventHandler<DisplayFormatEventArgs> ApplicationWideDisplayFormatChanged;
            public event EventHandler RemoveAddInstrumentButtons;
            public event EventHandler<AddInstrumentRequestEventArgs> RequestAddInstrument;
            public event EventHandler<MenuItemToShowEventArgs> ActionMenuItem;
            public event EventHandler<RequestMenuItemsEventArgs> RequestMenuItems;
            public event EventHandler<SupportInstrumentToShowForAddEventArgs> GetListOfSupportInstrumentForAdd;
            public event EventHandler<InstrumentTypesEventArgs> GetInstrumentTypes;
            public event EventHandler<LoggerSettingsToSetEventArgs> SetLoggerSettings;
            public event EventHandler<GetLoggerSettingsEventArgs> GetLoggerSettings;
            public event EventHandler<ActiveInstrumentsInterfaces.ProbeLatenessChangeEventArgs> ProbeLatenessChanged;

            /// <summary>
            /// Concrete, read-only arguments for button clicks; the four IDs are fixed when it is
            /// built.
            /// </summary>
            private class CommonEvents : ButtonStateChangedEventArgs
            {
                public CommonEvents(Guid buttonID, bool newState, Guid controlID, Guid documentID)
                {
                    ButtonId = buttonID;
                    NewState = newState;
                    ControlId = controlID;
                    DocumentId = documentID;
                }

                public override Guid ButtonId { get; }
                public override bool NewState { get; }
                public override Guid ControlId { get; }
                public override Guid DocumentId { get; }
            }

            /// <summary>
            /// The same shape for the focus, activation and print events; each Raise method sets
            /// any ID it does not use to Guid.Empty.
            /// </summary>
            private class CommonEventsArgs : CommonEventsEventArgs
            {
                public CommonEventsArgs(Guid buttonID, bool newState, Guid controlID, Guid documentID)
                {
                    ButtonId = buttonID;
                    NewState = newState;
                    ControlId = controlID;
                    DocumentId = documentID;
                }

                public override Guid ButtonId { get; }
                public override bool NewState { get; }
                public override Guid ControlId { get; }
                public override Guid DocumentId { get; }
            }

            public void RaiseButtonStateChange(Guid buttonID, bool newState, Guid documentID, Guid controlID)
            {
                // RaiseButtonStateChange takes the document before the control, but the
                // constructor takes the control first, so the arguments are swapped here on
                // purpose.
                ButtonStateChangeOccured?.Invoke(this, new CommonEvents(buttonID, newState, controlID, documentID));
            }

            public void RaiseDocumentActivated(Guid documentID)
            {
                // Only the document ID carries information; NewState is true and the button and
                // control IDs are Guid.Empty.
                DocumentActivated?.Invoke(this, new CommonEventsArgs(Guid.Empty, true, Guid.Empty, documentID));
            }

            public void RaiseControlGotFocus(Guid controlID, Guid documentID)
            {
                ControlGotFocus?.Invoke(this, new CommonEventsArgs(Guid.Empty, true, controlID, documentID));
            }

            public void RaiseControlLostFocus(Guid controlID, Guid documentID)
            {
                // NewState false is the only thing that tells lost focus from got focus, which
                // passes true.
                ControlLostFocus?.Invoke(this, new CommonEventsArgs(Guid.Empty, false, controlID, documentID));
            }

            /// <summary>
            /// The conditional picks PrintPreview or Print first, and ?. then invokes whichever was
            /// chosen only if it has subscribers.
            /// </summary>
            public void RaisePrint(Guid controlID, Guid documentID, bool preview)
            {
                (preview ? PrintPreview : Print)?.Invoke(this, new CommonEventsArgs(Guid.Empty, true, controlID, documentID));
            }

            public void RaiseDisplayFormatChanged()
            {
                ApplicationWideDisplayFormatChanged?.Invoke(this, new DisplayFormatEventArgs());
            }

            public void RaiseRemoveAddInstrumentButtons()
            {
                RemoveAddInstrumentButtons?.Invoke(this, EventArgs.Empty);
            }

            /// <summary>
            /// The caller's own args object is passed on, so anything a handler sets on it can be
            /// read by the caller after the call returns; the three Raise methods below work the
            /// same way.
            /// </summary>
            public void RaiseGetListOfSupportInstrumentForAdd(SupportInstrumentToShowForAddEventArgs e)
            {
                GetListOfSupportInstrumentForAdd?.Invoke(this, e);
            }

            public void RaiseRequestAddInstrument(AddInstrumentRequestEventArgs e)
            {
                RequestAddInstrument?.Invoke(this, e);
            }

            public void RaiseRequestMenuItems(RequestMenuItemsEventArgs e)
            {
                RequestMenuItems?.Invoke(this, e);
            }

            public void RaiseActionMenuItem(MenuItemToShowEventArgs e)
            {
                ActionMenuItem?.Invoke(this, e);
            }

            public void RaiseProbeLatenessChanged(Guid documentID, int probeID, bool state)
            {
                ProbeLatenessChanged?.Invoke(this, new ActiveInstrumentsInterfaces.ProbeLatenessChangeEventArgs { DocumentID = documentID, ProbeID = probeID, LateState = state });
            }

            /// <summary>
            /// Alert viewers hear the readings, alarms and format changes of live documents.
            /// </summary>
            public void WatchDocument(Document document)
            {
                // Each lambda raises the event again with this host as sender in place of the
                // document. Calling this twice for one document makes each event reach the add-in
                // twice, and the handlers stay attached for as long as the document keeps them.
                document.NewReadingOccured += (s, e) => NewReadingOccured?.Invoke(this, e);
                document.AlarmOccured += (s, e) => AlarmOccured?.Invoke(this, e);
                document.UpdateDisplayFormat += (s, e) => UpdateDisplayFormat?.Invoke(this, e);
            }
            #endregion

            #region IMSDataSourceHost
            public IMSReadingFormat RequestDisplayFormat()
            {
                // Null when no document is active.
                return controller.activeDocument?.RequestDisplayFormat();
            }

            MSDataSource.AddInViews.IMSReadingFormat IMSDataSourceHost.RequestDisplayFormat()
            {
                // The legacy interface gets the IMSReadingFormat2 wrapper, which also serves as
                // its older format type.
                return RequestDisplayFormat2();
            }

            public MSDataSource.AddInViews.IMSReadingFormat2 RequestDisplayFormat2()
            {
                // The as-cast yields null both when no document is active and when the format is
                // not a ReadingFormat2019; either way the method returns null rather than a
                // wrapper.
                var format = controller.activeDocument?.RequestDisplayFormat() as ReadingFormat2019;
                return format == null ? null : new LegacyReadingFormat(format);
            }

            /// <summary>
            /// The active document's reading format as the legacy data sources see it.
            /// </summary>
            private class LegacyReadingFormat : MSDataSource.AddInViews.IMSReadingFormat2
            {
                private readonly ReadingFormat2019 format;

                public LegacyReadingFormat(ReadingFormat2019 format)
                {
                    this.format = format;
                }

                /// <summary>
                /// Calls made through this property bind to the Standard interface's members, not
                /// to any members of ReadingFormat2019 with the same names.
                /// </summary>
                private MSDataSource.AddInViews.Standard.IMSReadingFormat Standard => format;

                public int NumberOfDecimalPlaces => Standard.NumberOfDecimalPlaces;
                public string Units => Standard.Units;
                /// <summary>
                /// The two UnitsType enums are matched through int, so they must keep the same
                /// numbering for a unit to keep its meaning.
                /// </summary>
                public MSDataSource.AddInViews.UnitsType UnitsAsEnum => (MSDataSource.AddInViews.UnitsType)(int)Standard.UnitsAsEnum;
                /// <summary>
                /// ProbeTypeClass is also mapped by numeric value, from the legacy enum to the
                /// data-source Standard enum.
                /// </summary>
                public decimal ConvertReading(MSDataSource.AddInViews.ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits) => format.ConvertReading((DSProbeTypeClass)(int)probeClassID, reading, convertToSelectedUnits);
                public decimal ConvertReading(MSDataSource.AddInViews.ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits, bool isOffset) => format.ConvertReading((DSProbeTypeClass)(int)probeClassID, reading, convertToSelectedUnits, isOffset);
                public string FormatForDisplay(int probeID, decimal reading, bool convert) => Standard.FormatForDisplay(probeID, reading, convert);
                public string FormatForDisplay(string serialNo, decimal reading, bool convert, bool isOffset) => format.FormatForDisplay(serialNo, reading, convert, isOffset);
                /// <summary>
                /// The cast selects the IMSReadingFormat2 overload that takes a probe ID, while the
                /// serial-number overload above is called on format directly.
                /// </summary>
                public string FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset) => ((MSDataSource.AddInViews.Standard.IMSReadingFormat2)format).FormatForDisplay(probeID, reading, convert, isOffset);
            }

            public bool IsAnTORLANORBuild()
            {
                // True only for User; Standard's OEM, Textpad and SingleThermaDataScientist all
                // have the value 1 and give false.
                return controller._targetAudience == Help.Standard.TargetAudience.User;
            }

            public Help.TargetAudience GetTargetAudience()
            {
                // Mapped by number: Standard User (0) becomes Help.User and Standard OEM (1)
                // becomes Help.OEM, whose aliases include TORSAVIO and US.
                return (Help.TargetAudience)(int)controller._targetAudience;
            }

            public IntPtr GetHandle()
            {
                return controller.GetParentWindowHandle();
            }

            public long GetOptionsGradientColour()
            {
                // ToArgb returns an int, which widens here to the long -1 for opaque white;
                // ContractHelper.ConvertToColor turns -1 back into A=R=G=B=255.
                return Color.White.ToArgb();
            }

            public ColourSchemes GetCurrentColourScheme()
            {
                return default(ColourSchemes);
            }

            /// <summary>
            /// The arguments reach AddNewProbeType in a different order (the image moves to third
            /// and the flags are reordered), so they are matched by position. Keep both lists in
            /// step when either one changes.
            /// </summary>
            public int SignalNewProbeType(string typeName, MemoryStream probeImage, int maximumNoDecimalPlaces, bool isGuaranteedSimultaneous,
                bool viewerMayAlterName, bool viewerMayAlterAlarmLimits, bool viewerMayAlterTrim, decimal highestLegalValue, decimal lowestLegalValue)
            {
                var probeTypeID = controller.AddNewProbeType(typeName, maximumNoDecimalPlaces, probeImage, viewerMayAlterTrim, viewerMayAlterAlarmLimits, isGuaranteedSimultaneous, viewerMayAlterName, highestLegalValue, lowestLegalValue);
                // Queued so that later downloads from this add-in receive the types it registered.
                probeTypeIDs.Enqueue(probeTypeID);
                return probeTypeID;
            }

            public int SignalProbeAddition(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass)
            {
                // The int class is cast by value to the viewer's Standard ProbeTypeClass.
                var probeID = controller.SignalProbeAddition(probeTypeID, serialNumber, lastCalibrationDate, (ProbeTypeClass)probeTypeClass);
                probeIDs.Enqueue(probeID);
                return probeID;
            }

            public void SignalProbeRemoval(int probeID)
            {
                // The probe's ID is not taken out of probeIDs, so later downloads still receive
                // it.
                controller.SignalProbeRemoval(probeID);
            }

            public void SignalNewReading(decimal reading, DateTime time, int probeID)
            {
                controller.SignalNewReading(reading, time, probeID);
            }

            public void UpdateProbeName(int probeID, string name)
            {
                // The cached probe takes the new name first, so anything that reads the cache
                // afterwards sees it.
                if (controller.MapProbeIdToDetails.TryGetValue(probeID, out cachedProbeInformation cached))
                {
                    cached.Name = name;
                }
                foreach (var document in controller.listOfOpenDocuments)
                {
                    // A probe has its own ID in each document. For example, Controller probe 7
                    // mapped as {docA: 2, docB: 5} renames probe 2 in docA and probe 5 in docB,
                    // and a probe with no mapping renames nothing.
                    if (controller.mapOurProbeIDToDocumentsProbeID.TryGetValue(probeID, out var map) && map.TryGetValue(document.Key, out int id))
                    {
                        document.Value.UpdateProbeName(id, name);
                    }
                }
            }

            public void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate)
            {
                // The two trailing false arguments are always the same for calls that come from
                // legacy add-ins.
                controller.UpdateProbeInformation(probeID, highLimit, lowLimit, offset, lastCalibrationDate, false, false);
            }

            /// <summary>
            /// Downloaded readings become a document saved in the default folder (the legacy prompt follows).
            /// </summary>
            public void MassAddHistoricDataNewFile(IList<LegacyHistoricReading> readings, string fileName, string additionalInformation)
            {
                // A single-file download has no per-log time ranges, so logs is null.
                MassAddHistoricDataFromMultiLogForNewFile(readings, fileName, additionalInformation, null);
            }

            /// <summary>
            /// The queues are passed by reference, so the Controller receives every probe and type
            /// this add-in has registered so far.
            /// </summary>
            public void MassAddHistoricDataFromMultiLogForNewFile(IList<LegacyHistoricReading> readings, string fileName, string additionalInformation, Dictionary<int, Tuple<DateTime, DateTime>> logs)
            {
                // Data sources download on their own threads; the new document is made on the window's.
                Action add = () => controller.MassAddHistoricDataNewFile(readings.Cast<IHistoricReading>().ToList(), fileName, additionalInformation, logs, probeIDs, probeTypeIDs);
                // Control.Invoke runs the action on the window's thread and blocks the data
                // source's thread until it finishes; with no form, or when already on that thread,
                // it runs directly.
                if (controller.theForm != null && controller.theForm.InvokeRequired)
                    controller.theForm.Invoke(add);
                else
                    add();
            }

            public void UpdateProgress(bool showProgress, int position, int maximum)
            {
                // The status bar gets no text here; UpdateProgressInStatusBar below is the variant
                // that passes text.
                controller.ShowProgressInStatusBar(showProgress, position, maximum, string.Empty);
            }

            public void SignalBatteryLevel(int probeID, int batteryLevel)
            {
                controller.UpdateBatteryLevel(probeID, batteryLevel);
            }

            public void SignalSignalStrength(int probeID, int signalStrength)
            {
                controller.UpdateSignalStrength(probeID, signalStrength);
            }

            public string GetEmailSummaryString()
            {
                // One line per probe in the Controller's cache, written as serial number, space,
                // last reading (for example "A123 21.5"), in the dictionary's order; the string is
                // empty when no probes are cached.
                return string.Join(Environment.NewLine, controller.MapProbeIdToDetails.Values.Select(p => p.SerialNumber + " " + p.LastReading));
            }

            public List<TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage> GetEmailOptions()
            {
                // Always a new, empty list, so add-ins are offered no e-mail options pages.
                return new List<TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage>();
            }

            public bool CreateFileFromAutoArchive(string filename, IList<LegacyHistoricReading> readings, IList<Tuple<int, LegacySensorSettings>> sensorInformation)
            {
                // Each legacy settings object is wrapped in a SensorSettings adapter and keeps its
                // sensor ID; the readings are cast to the Standard type as they are copied into a
                // list.
                return controller.CreateFileFromAutoArchive(filename, readings.Cast<IHistoricReading>().ToList(),
                    sensorInformation.Select(s => Tuple.Create(s.Item1, (ISensorSettings)new SensorSettings(s.Item2))).ToList());
            }

            /// <summary>
            /// A legacy sensor's settings as the Controller reads them; limits keep their units.
            /// </summary>
            private class SensorSettings : ISensorSettings
            {
                /// <summary>
                /// The adapter reads the legacy object on every property access, so it reflects
                /// later changes and stores no copy.
                /// </summary>
                private readonly LegacySensorSettings legacy;

                public SensorSettings(LegacySensorSettings legacy)
                {
                    this.legacy = legacy;
                }

                /// <summary>
                /// Nothing in this class raises PropertyChanged.
                /// </summary>
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
                public bool AlarmIsLatching => legacy.AlarmIsLatching;
                public bool HighAlarmEnabled => legacy.HighAlarmEnabled;
                public Reading HighLimit => ToReading(legacy.HighLimit);
                public bool InputEnabled => legacy.InputEnabled;
                public bool LowAlarmEnabled => legacy.LowAlarmEnabled;
                public Reading LowLimit => ToReading(legacy.LowLimit);
                public string SensorName => legacy.SensorName;
                public TimeSpan ThisLogAlarmDelay => legacy.ThisLogAlarmDelay;
                public TimeSpan ThisTimeAlarmDelay => legacy.ThisTimeAlarmDelay;
                /// <summary>
                /// Humidity only when HighLimit exists and is in RelativeHumidity; a null limit, or
                /// a limit in any other unit including Voltage, counts as temperature.
                /// </summary>
                public SensorReadsType SensorReadsIn => legacy.HighLimit != null && legacy.HighLimit.Units == ReadingValueUnitsOrSpecialEnum.RelativeHumidity ? SensorReadsType.Humidity : SensorReadsType.temperature;

                private static Reading ToReading(ReadingValue value)
                {
                    // Only the unit tag is mapped, and the number is never converted: 77 in
                    // DegreesF becomes Reading(77, Fahrenheit). Any unit not listed here is
                    // treated as Celsius.
                    switch (value.Units)
                    {
                        case ReadingValueUnitsOrSpecialEnum.DegreesF:
                            return new Reading(value.Reading, ReadingType.Fahrenheit);
                        case ReadingValueUnitsOrSpecialEnum.RelativeHumidity:
                            return new Reading(value.Reading, ReadingType.Humidity);
                        case ReadingValueUnitsOrSpecialEnum.Voltage:
                            return new Reading(value.Reading, ReadingType.Voltage);
                        default:
                            return new Reading(value.Reading, ReadingType.Celsius);
                    }
                }
            }

            public void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text)
            {
                controller.ShowProgressInStatusBar(showProgress, position, maximum, text);
            }

            public void SignalMeasurmentInterval(int probeID, TimeSpan measurementInterval)
            {
                // These per-probe dictionaries are keyed by the Controller's probe ID; the indexer
                // adds the entry or overwrites it, so the latest call wins.
                controller.measurementInterval[probeID] = measurementInterval;
            }

            public void SignalTransmissionInterval(int probeID, TimeSpan transmissionInterval)
            {
                controller.transmissionInterval[probeID] = transmissionInterval;
            }

            public void SignalAccessToShow(int probeID, string value)
            {
                controller.accessToShow[probeID] = value;
            }

            public void SignalIsAutoArchiving(int probeID, bool? isAutoArchiving, Color? AutoArchivingColour)
            {
                // Null is stored as given for both the flag and the colour.
                controller.autoArchivingFlag[probeID] = isAutoArchiving;
                controller.autoArchivingColour[probeID] = AutoArchivingColour;
            }

            public void SignalNextUpdateIn(int probeID, DateTime nextUpdateAt)
            {
                controller.nextAnticipatedTransmission[probeID] = nextUpdateAt;
            }

            public void SignalLatenessStateChangeForProbe(int iProbeID, bool state)
            {
                // Every open document that maps this probe tells every add-in, using that
                // document's own probe ID. For example, a probe mapped in 2 documents with 3
                // add-ins gives 6 calls.
                foreach (var document in controller.listOfOpenDocuments.Keys)
                {
                    if (controller.mapOurProbeIDToDocumentsProbeID.TryGetValue(iProbeID, out var map) && map.TryGetValue(document, out int id))
                    {
                        foreach (var extension in controller.listOfAddIns)
                        {
                            controller._platformExtensions.SignalLatenessStateChangeForProbe(extension, document, id, state);
                        }
                    }
                }
            }

            public void SignalInstrumentNameForProbe(int probeID, string name)
            {
                controller.instrumentName[probeID] = name;
            }

            public void SignalDisplayedMaximum(int probeID, decimal? maximumValue)
            {
                controller.displayedMaximum[probeID] = maximumValue;
            }

            public void SignalDisplayedMinimum(int probeID, decimal? minimumValue)
            {
                controller.displayedMinimum[probeID] = minimumValue;
            }
            #endregion

            #region IMSDataViewerHost2 and 3
            /// <summary>
            /// The active-instruments viewer's calls go to every data source through the platform layer;
            /// the viewer names probes by the document's IDs, the data sources by the Controller's.
            /// </summary>
            public void SignalAddInsToRemoveAddInstrumentButtons()
            {
                // The active-instruments viewer reaches all data sources through the platform
                // layer. The viewer names probes by a document's IDs and the data sources by the
                // Controller's, and OurProbeID converts between them.
                controller._platformExtensions.SignalAddInsToRemoveAddInstrumentsButton();
            }

            public List<ActiveInstrumentsInterfaces.ISupportedInstrumentTypesToAdd> GetListOfInstrumentSupportingAdd()
            {
                return controller._platformExtensions.GetListOfInstrumentsSupportingAdd().Cast<ActiveInstrumentsInterfaces.ISupportedInstrumentTypesToAdd>().ToList();
            }

            void ActiveInstrumentsInterfaces.IMSDataViewerHost2.RequestAddInstrument(Guid dataSourceId, Guid InstrumentId, System.Windows.Forms.IWin32Window parent)
            {
                controller._platformExtensions.RequestAddInstrument(dataSourceId, InstrumentId, parent);
            }

            public List<ActiveInstrumentsInterfaces.IMenuItems> RequestMenuItemsToShowForProbe(Guid documentId, int probeId)
            {
                // The document's probe ID is turned into the Controller's before the data sources
                // are asked.
                return controller._platformExtensions.RequestMenuItemsToShowForProbe(OurProbeID(documentId, probeId)).Cast<ActiveInstrumentsInterfaces.IMenuItems>().ToList();
            }

            public void MenuItemClicked(Guid dataSourceId, Guid menuItemId, Guid documentId, int probeId, System.Windows.Forms.IWin32Window parent)
            {
                controller._platformExtensions.TriggerMenuItemClicked(dataSourceId, menuItemId, OurProbeID(documentId, probeId), parent);
            }

            private int OurProbeID(Guid documentId, int documentProbeId)
            {
                // A linear search for the Controller probe whose mapping for this document equals
                // the given ID; the first match in enumeration order wins. With no match the ID
                // comes back unchanged, so an unmapped document probe 4 stays 4.
                return controller.mapOurProbeIDToDocumentsProbeID.Where(p => p.Value.TryGetValue(documentId, out int id) && id == documentProbeId).Select(p => p.Key).DefaultIfEmpty(documentProbeId).First();
            }

            /// <summary>
            /// Always true, so viewers always show the displayed minimum and maximum.
            /// </summary>
            public bool ShouldEnableShowingDisplayedMinMax => true;
            #endregion

            #region IMSDataViewersHost and IAlertViewerHost
            public void ShowMDIChild(IMSDataViewer source, string name, object control, Guid controlId, bool visible, Guid documentId)
            {
                // The window is registered under this host's AddInID; the source viewer argument
                // is not passed on.
                controller.ShowMDIChild(AddInID, name, control, controlId, visible, documentId);
            }

            public void UpdateMDIChildTitle(Guid controlId, string title)
            {
                controller.UpdateMDIChildTitle(controlId, title);
            }

            public IList<IProbeInformation> RequestListOfProbes()
            {
                // An empty list rather than null when no document is active, while the two
                // single-item lookups below return null in that case.
                return controller.activeDocument?.RequestListOfProbes() ?? new List<IProbeInformation>();
            }

            public IProbeInformation RequestProbeInformation(int iProbeID)
            {
                return controller.activeDocument?.RequestProbeInformation(iProbeID);
            }

            public IProbeTypeInformation RequestProbeTypeInformation(int iProbeTypeID)
            {
                return controller.activeDocument?.RequestProbeTypeInformation(iProbeTypeID);
            }
            #endregion
        }
    }
}
