/*
 * Connects probe sources to the open documents, and builds read-only documents from auto-archive
 * data. It hands out its own integer IDs for probe types and probes, numbered by how many were
 * registered before. For each ID it keeps a map from document Guid to that document's own ID, so a
 * reading arriving under a controller probe ID is translated and written into every writable
 * document that knows the probe. A probe type must be registered with AddNewProbeType before
 * SignalProbeAddition uses it; readings then flow through SignalNewReading, and SignalProbeRemoval
 * marks the probe disconnected. MapProbeIdToDetails caches each probe's last state, so a
 * reconnecting probe can be rebuilt in documents that lack it. Documents call back through
 * GetControllerWallValues and GetAdditionalInformation2 to read values the controller holds.
 */
using TORLANOR.ThermaData.DataViewer.PluginInterface;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;
using TORLANOR.ThermaDataStudio.GraphControl;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MSDataViewer.AddInViews.Standard;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using IHistoricReading = MSDataSource.AddInViews.Standard.IHistoricReading;
using ProbeTypeClass = MSDataViewer.AddInViews.Standard.ProbeTypeClass;
using DocumentProbeTypeClass = MSDataSource.AddInViews.Standard.ProbeTypeClass;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public partial class Controller : IDisposable, IMainFormCallBackArguments
    {
        #region IMainFormCallBackArguments
        /// <summary>
        /// Starts with both fields null and fills each one only when its dictionary has an entry
        /// under arg. A probe with a battery entry but no signal entry therefore comes back with
        /// BatteryLevel set and SignalStrength null.
        /// </summary>
        internal Document.GetAdditionalInformationReturnType GetControllerAdditionalInformationValues(int arg)
        {
            var theReturn = new Document.GetAdditionalInformationReturnType
            {
                BatteryLevel = null,
                SignalStrength = null
            };

            if (batteryLevel.TryGetValue(arg, out int value))
            {
                theReturn.BatteryLevel = value;
            }

            if (signalStrength.TryGetValue(arg, out int signalStrengthValue))
            {
                theReturn.SignalStrength = signalStrengthValue;
            }

            return theReturn;
        }


        /// <summary>
        /// The walls are written straight into the result's fields through out. The method returns
        /// null unless both a high and a low wall were stored for arg. AddNewProbeType fills these
        /// dictionaries, keyed by the controller's probe type ID.
        /// </summary>
        public Document.WallValuesReturnType GetControllerWallValues(int arg)
        {
            var theReturn = new Document.WallValuesReturnType();
            if (probeTypeHighestValidReading.TryGetValue(arg, out theReturn.HighWall) == false)
                return null;
            if (probeTypeLowestValidReading.TryGetValue(arg, out theReturn.LowWall) == false)
                return null;
            return theReturn;

        }

        /// <summary>
        /// When shown, a tool window opens for each add-in whose Id equals dataSourceID. When
        /// hidden, the window is closed by controlID alone, and dataSourceID plays no part.
        /// </summary>
        public void ShowMDIChildDataSource(Guid dataSourceID, string name, object control, Guid controlID, bool visiblity)
        {
            if (visiblity)
            {
                foreach (Extension.IStudioExtension ext in listOfAddIns)
                {
                    if (ext.Id == dataSourceID)
                    {
                        theForm.ShowNewMDIChildTool(name, control, controlID, ext.Id);
                    }
                }
            }
            else
            {
                theForm.CloseMDIChild(controlID);
            }
        }

        public string GetAppID()
        {
            return _platformExtensions.GetAppId();
        }

        /// <summary>
        /// Only position and text reach the form. Calls made while theForm is null are dropped.
        /// </summary>
        public void ShowProgressInStatusBar(bool showProgress, int position, int maximum, string text)
        {
            if(theForm != null)
            {
                theForm.SetProgress(position, text);
            }
        }

        /// <summary>
        /// Only the non-null arguments are applied, so a caller can change one setting and leave
        /// the rest as they are. Nothing changes unless displayFormat is a
        /// DisplayFormatBackedOnConfiguration.
        /// </summary>
        public void UpdateUnitsFromMainForm(TemperatureDisplayUnit? arg1, int? arg2, TimeFormat? arg3, DateFormat? arg4)
        {
            if (!(displayFormat is DisplayFormatBackedOnConfiguration mainFormat))
            {
                return;
            }
            if (arg1.HasValue)
                mainFormat.UnitToDisplayTemperatureIn = arg1.Value;
            if (arg2.HasValue)
                mainFormat.DecimalPlaces = arg2.Value;
            if (arg3.HasValue)
                mainFormat.TimeFormat = arg3.Value;
            if (arg4.HasValue)
                mainFormat.DateFormat = arg4.Value;
        }

        #endregion

        /// <summary>
        /// Read-only documents are skipped. The result is true whatever happens.
        /// </summary>
        public bool MassAddHistoricData(IList<IHistoricReading> historicData)
        {
            foreach (var document in listOfOpenDocuments)
            {
                if (!document.Value.IsReadOnly)
                {
                    // Maps controller probe IDs to this document's probe IDs. Probes that have no
                    // entry for this document are left out of the mapping.
                    ConcurrentDictionary<int, int> probeMapping = new ConcurrentDictionary<int, int>();
                    foreach (var probe in mapOurProbeIDToDocumentsProbeID)
                    {
                        if (probe.Value.TryGetValue(document.Key, out int variable))
                        {
                            probeMapping[probe.Key] = variable;
                        }
                    }

                    // Each document gets its own list object holding the same reading instances.
                    IList<IHistoricReading> list = new List<IHistoricReading>();
                    foreach (var orignal in historicData)
                    {
                        list.Add(orignal);
                    }

                    document.Value.MassAddReadings(list, probeMapping);
                }
            }

            return true;
        }

        /// <summary>
        /// The name is the key. A name already registered returns its existing ID and touches no
        /// document.
        /// </summary>
        public int AddNewProbeType(string name, int numberOfDecimalPlaces, MemoryStream imageStream, bool mayAlterTrim, bool mayAlterLimits, bool isGuaranteedSimultaneous, bool mayAlterName, decimal highestLegalValue, decimal lowestLegalValue)
        {
            if (mapProbeTypeNameToProbeTypeID.TryGetValue(name, out int value))
            {
                return value;
            }

            var probeTypeLocalGuidToDocumentProbeType = new ConcurrentDictionary<Guid, int>();
            foreach (var document in listOfOpenDocuments)
            {
                // Every open document is asked, read-only ones included, and each one is marked
                // dirty. A document that returns null gets no entry in the per-document map.
                int? result = document.Value.AddNewProbeType(null, name, numberOfDecimalPlaces, imageStream, mayAlterTrim, mayAlterLimits, isGuaranteedSimultaneous, mayAlterName);
                document.Value.IsDirty = true;
                if (result != null)
                {
                    probeTypeLocalGuidToDocumentProbeType.TryAdd(document.Key, (int)result);
                }
            }

            // IDs are handed out by count, so the first name gets 0 and the third distinct name
            // gets 2. This numbering only stays unique while nothing is removed from
            // mapProbeTypeNameToProbeTypeID.
            int ourGuid = mapProbeTypeNameToProbeTypeID.Count;
            MapProbeTypeIdToDetails.TryAdd(ourGuid, new cachedProbeTypeInformation(name, numberOfDecimalPlaces, imageStream, mayAlterTrim, mayAlterLimits, mayAlterName));
            mapProbeTypeNameToProbeTypeID.TryAdd(name, ourGuid);
            mapOurProbeTypeIDToDocumentsProbeTypeID.TryAdd(ourGuid, probeTypeLocalGuidToDocumentProbeType);
            // These walls are what GetControllerWallValues later returns for this type ID.
            probeTypeHighestValidReading[ourGuid] = highestLegalValue;
            probeTypeLowestValidReading[ourGuid] = lowestLegalValue;

            return ourGuid;
        }


        /// <summary>
        /// Resolves a serial number to a controller probe ID. A first sighting creates the probe in
        /// every writable document. A known but disconnected probe is re-added to documents that
        /// lack it, and documents that already have it are notified. An unknown probeTypeID throws.
        /// </summary>
        public int SignalProbeAddition(int probeTypeID, string SerialNumber, DateTime time, ProbeTypeClass typeOfProbeType)
        {
            if (!mapOurProbeTypeIDToDocumentsProbeTypeID.TryGetValue(probeTypeID, out ConcurrentDictionary<Guid, int> foundProbeTypeIdLocally))
            {
                throw new ArgumentOutOfRangeException(nameof(probeTypeID), probeTypeID, "The probeTypeID passed is not valid in this database");
            }

            // Strips NUL characters from both ends, so a serial padded with NULs, such as
            // "ABC\0\0", matches the same entry as "ABC".
            SerialNumber = SerialNumber.Trim('\0');
            var matched = false;
            // A known serial returns its existing ID straight away if the detail cache is null, if
            // the cache has no entry for it, or if the cached probe is already connected. Only a
            // known, disconnected probe is flagged connected here and goes on to the resync below.
            if (mapSerialNumberToProbeID.TryGetValue(SerialNumber, out int variableProbeID))
            {
                matched = true;
                if (MapProbeIdToDetails != null)
                {
                    if (MapProbeIdToDetails.TryGetValue(variableProbeID, out cachedProbeInformation cachedInformation))
                    {
                        if (cachedInformation.IsConnected)
                        {
                            //For some reason there is a long time probe already added with a different guid Ive seen this with a libero connected using the pc software and a data log reconnected prob is something to do with the standard loggers but cannot debug.
                            return variableProbeID;
                        }
                        cachedInformation.IsConnected = true;
                    }
                    else
                    {
                        return variableProbeID;
                    }
                }
                else
                {
                    return variableProbeID;
                }
            }

            int ourProbeID = 0;
            if (!matched)
            {
                // Probe IDs are numbered the same way as probe types: the fourth distinct serial
                // gets 3.
                ourProbeID = mapSerialNumberToProbeID.Count;
                mapSerialNumberToProbeID.TryAdd(SerialNumber, ourProbeID);
            }
            else
            {
                ourProbeID = variableProbeID;
            }

            // With no detail cache, the serial stays recorded, no document is touched and the
            // method returns 0.
            if (MapProbeIdToDetails == null)
                return 0;

            if (!matched)
            {
                MapProbeIdToDetails.TryAdd(ourProbeID, new cachedProbeInformation(SerialNumber, time, probeTypeID, typeOfProbeType));

                var documentProbeID = new ConcurrentDictionary<Guid, int>();

                foreach (var document in listOfOpenDocuments)
                {
                    if (!document.Value.IsReadOnly)
                    {
                        // Both indexers throw KeyNotFoundException if the probe type has no entry
                        // for this document.
                        var wall = document.Value.RequestProbeTypeInformation(mapOurProbeTypeIDToDocumentsProbeTypeID[probeTypeID][document.Value.DocumentGuid]);
                        int? newProbeID = null;
                        try
                        {
                            // -6666.66 is passed as the last reading and as both limits.
                            // UpdateProbeLastValue overwrites a cached last reading only when it
                            // is below -6000, and this value falls in that range.
                            newProbeID = document.Value.AddNewProbe(null, SerialNumber, SerialNumber, wall, -6666.66m, DateTime.MinValue, -6666.66m, -6666.66m, 0.0m, DateTime.MinValue, (DocumentProbeTypeClass)typeOfProbeType, true);
                        }
                        catch (Exception)
                        {
                            return -1;
                        }
                        if (newProbeID != null)
                            documentProbeID.TryAdd(document.Key, (int)newProbeID);
                        // When an extension host is present, it is told of the addition by the
                        // serial key built with Configuration.
                        GetDataViewerExtensionHost()?.SignalSensorAddedToDocument(document.Value.DocumentGuid, Document.makeSerialKey(SerialNumber, Configuration));
                    }
                }
                mapOurProbeIDToDocumentsProbeID.TryAdd(ourProbeID, documentProbeID);
            }
            else
            {
                // The probe has been seen before. Documents without it get a full copy rebuilt
                // from the cache: name, last reading, limits, trim and limit-disabled flags. A
                // failure in one document is swallowed, and that document simply stays unmapped.
                if (mapOurProbeIDToDocumentsProbeID.TryGetValue(ourProbeID, out ConcurrentDictionary<Guid, int> documentProbeID))
                {
                    if (MapProbeIdToDetails.TryGetValue(ourProbeID, out cachedProbeInformation cachedInformation))
                    {
                        foreach (var document in listOfOpenDocuments)
                        {
                            if (!documentProbeID.ContainsKey(document.Key))
                            {
                                if (!document.Value.IsReadOnly)
                                {
                                    //should really use a callback rather then passing back data in-case its really a hard add IDH
                                    int? newProbeID = null;
                                    try
                                    {
                                        newProbeID = document.Value.AddNewProbe(null, cachedInformation.Name, cachedInformation.SerialNumber, document.Value.RequestProbeTypeInformation(cachedInformation.probeTypeID),  cachedInformation.LastReading, cachedInformation.LastReadingTime, cachedInformation.HighLimit, cachedInformation.LowLimit, cachedInformation.trim, cachedInformation.time, (DocumentProbeTypeClass)cachedInformation.ClassOfProbeType, cachedInformation.IsConnected, false, true, cachedInformation.HighLimitDisabled, cachedInformation.LowLimitDisabled);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // If the probe was not created, the document stays unmapped
                                    // and will be tried again on the next reconnection.
                                    if (newProbeID != null)
                                        documentProbeID[document.Key] = (int)newProbeID;
                                }
                            }
                            else
                            {
                                if (!document.Value.IsReadOnly)
                                {
                                    // Documents that already hold the probe are only notified, so
                                    // reconnecting adds no duplicate probe.
                                    document.Value.NotifySummaryOfNewProbe(documentProbeID[document.Key]);
                                }
                            }
                        }
                    }
                }
            }
            return ourProbeID;
        }

        /// <summary>
        /// A reading stamped DateTime.MinValue is rejected with false. Otherwise the result is
        /// true, even when no document takes the reading.
        /// </summary>
        public bool SignalNewReading(decimal reading, DateTime time, int probeID)
        {
            if (time == DateTime.MinValue)
            {
                return false;
            }
            // The timestamp is rounded to the second before it is cached or stored anywhere, so
            // every consumer sees the same value.
            time = time.Round(ExtensionMethods.RoundTo.Second);

            // A probe missing from the cache is treated as External, so its reading is passed on
            // as a temperature.
            var typeOfProbe = ProbeTypeClass.External;
            if (MapProbeIdToDetails.TryGetValue(probeID, out cachedProbeInformation probeInformation))
            {
                typeOfProbe = probeInformation.ClassOfProbeType;
                probeInformation.LastReadingTime = time;
                probeInformation.LastReading = reading;
                probeInformation.IsConnected = true;
                // The changed entry is stored back under the same key. This also marks the probe
                // connected again after a removal.
                MapProbeIdToDetails[probeID] = probeInformation;
            }

            // Every add-in is told of the reading, whether or not any document maps the probe.
            foreach (var item in ListOfAddIns)
            {
                _platformExtensions.SignalNewReading(item, probeID, time, reading);
            }


            foreach (var document in listOfOpenDocuments)
            {

                if (!document.Value.IsReadOnly)
                {
                    // KeyNotFoundException and NullReferenceException are swallowed for each
                    // document, so a failure in one document leaves the others to receive the
                    // reading.
                    try
                    {
                        if (mapOurProbeIDToDocumentsProbeID.TryGetValue(probeID, out ConcurrentDictionary<Guid, int> probeMapping) && probeMapping.TryGetValue(document.Key, out int ID))
                        {
                            // The reading is stored under the document's own probe ID, together
                            // with the offset that document holds for the probe.
                            document.Value.AddReading(ID, reading, time, document.Value.GetProbeOffset(ID));
                            Extension.Handlers.Reading.HistoricReading newRowToPassOn = null;
                            // External probes pass the reading on as a temperature and Digital
                            // probes as an integer. Any other class builds no row, so the
                            // extension host hears nothing, although the reading is still stored
                            // and the document marked dirty.
                            if (typeOfProbe == ProbeTypeClass.External)
                            {
                                newRowToPassOn = new Extension.Handlers.Reading.HistoricReading(time, new Extension.ReadingHandler.Reading(reading, ReadingType.temperature), Document.makeSerialKey(document.Value.GetProbeInformation(ID, false).SerialNumber, Configuration));
                            }

                            if (typeOfProbe == ProbeTypeClass.Digital)
                            {
                                newRowToPassOn = new Extension.Handlers.Reading.HistoricReading(time, new Extension.ReadingHandler.Reading(reading, ReadingType.integer), Document.makeSerialKey(document.Value.GetProbeInformation(ID, false).SerialNumber, Configuration));
                            }

                            if (newRowToPassOn != null)
                            {
                                GetDataViewerExtensionHost()?.SignalNewDataForDocument(
                                    document.Value.DocumentGuid,
                                    new List<HistoricReading> { newRowToPassOn });
                            }
                            document.Value.IsDirty = true;
                        }
                    }
                    catch (KeyNotFoundException)
                    {
                    }
                    catch (NullReferenceException) { }
                }
            }

            return true;
        }

        /// <summary>
        /// The probe is marked disconnected in every writable document that maps it, and in the
        /// cache. The ID mappings are kept, so a later SignalProbeAddition with the same serial
        /// takes the reconnection path. The result is always true.
        /// </summary>
        public bool SignalProbeRemoval(int id)
        {
            foreach (var item in listOfOpenDocuments)
            {
                if (!item.Value.IsReadOnly)
                {
                    if (mapOurProbeIDToDocumentsProbeID.TryGetValue(id, out ConcurrentDictionary<Guid, int> documentProbeID) && documentProbeID.TryGetValue(item.Key, out int probeID))
                    {
                        item.Value.SetProbeConnectedState(probeID, false);
                        GetDataViewerExtensionHost()?.SignalSensorRemovedFromDocument(item.Value.DocumentGuid, Document.makeSerialKey(item.Value.GetProbeInformation(probeID, false).SerialNumber, Configuration));
                    }
                }
            }
            if (MapProbeIdToDetails.TryGetValue(id, out cachedProbeInformation cached))
            {
                cached.IsConnected = false;
                MapProbeIdToDetails[id] = cached;
            }

            return true;
        }

        public void UpdateProbeLastValue(int probeID, decimal reading, DateTime readingAt)
        {
            // The cached reading is replaced only while it is below -6000, which holds for the
            // -6666.66 fill value. For example, a cached -6666.66 becomes 4.2, but a later 5.0
            // leaves the cache at 4.2 while the documents receive 5.0.
            if ((MapProbeIdToDetails.TryGetValue(probeID, out cachedProbeInformation cached)) && (cached.LastReading < -6000m))
            {
                cached.LastReading = reading;
                cached.LastReadingTime = readingAt;
            }
            foreach (var document in listOfOpenDocuments)
            {
                if (!document.Value.IsReadOnly)
                {
                    if (mapOurProbeIDToDocumentsProbeID.TryGetValue(probeID, out ConcurrentDictionary<Guid, int> documentProbeID) && documentProbeID.TryGetValue(document.Key, out int ID))
                    {
                        document.Value.UpdateProbeLastValue(ID, reading, readingAt);
                    }
                }
            }
        }

        /// <summary>
        /// The cache is updated first, then every writable document that maps the probe, so both
        /// hold the same limits and trim.
        /// </summary>
        public void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal trim, DateTime trimmedAt, bool highLimitDisabled, bool lowLimitDisabled)
        {
            if (MapProbeIdToDetails.TryGetValue(probeID, out cachedProbeInformation cached))
            {
                cached.HighLimit = highLimit;
                cached.HighLimitDisabled = highLimitDisabled;
                cached.LowLimitDisabled = lowLimitDisabled;
                cached.LowLimit = lowLimit;
                cached.trim = trim;
                cached.time = trimmedAt;
            }

            foreach (var value in listOfOpenDocuments)
            {
                if (!value.Value.IsReadOnly)
                {
                    if (mapOurProbeIDToDocumentsProbeID.TryGetValue(probeID, out ConcurrentDictionary<Guid, int> documentProbeID) && documentProbeID.TryGetValue(value.Key, out int ID))
                    {
                        // The document's current name is read back so the update keeps it, because
                        // UpdateProbeInformation takes a name along with the limits.
                        var oldInformation = value.Value.RequestProbeInformation(ID);
                        value.Value.UpdateProbeInformation(ID, oldInformation.Name, highLimit, lowLimit, trim, trimmedAt, highLimitDisabled, lowLimitDisabled);
                    }
                }
            }
        }

        /// <summary>
        /// Reverse lookup from a document's probe to the controller's probe. It flattens every
        /// (controller probe, document, document probe) entry, takes the first whose document and
        /// probe ID match, and fetches the requested value. It returns null when nothing matches.
        /// The cost grows with the total number of mapping entries.
        /// </summary>
        private object GetAdditionalInformation2(Guid documentID, int DocumentprobeID, Document.AdditionalInformationToGet parameter)
        {
            return mapOurProbeIDToDocumentsProbeID.SelectMany(o => o.Value, (o, o2) => new { o, o2 }).Where(pair => (pair.o2.Key == documentID) && (pair.o2.Value == DocumentprobeID)).Select(pair => GetAdditionalInformation2Inner(pair.o.Key, parameter)).FirstOrDefault();
        }

        /// <summary>
        /// Each case reads a dictionary keyed by the controller probe ID. A missing entry, or an
        /// enum value with no case, gives null. Values come back boxed, and the nullable ones box
        /// to null when they have no value.
        /// </summary>
        private object GetAdditionalInformation2Inner(int controllerProbeID, Document.AdditionalInformationToGet parameter)
        {
            switch (parameter)
            {
                case Document.AdditionalInformationToGet.Access:

                    if (accessToShow.TryGetValue(controllerProbeID, out string a))
                        return a;
                    break;
                case Document.AdditionalInformationToGet.AutoArchivingColour:
                    if (autoArchivingColour.TryGetValue(controllerProbeID, out Color? b))
                        return b;
                    break;
                case Document.AdditionalInformationToGet.BatteryLevel:
                    if (batteryLevel.TryGetValue(controllerProbeID, out int c))
                        return c;
                    break;
                case Document.AdditionalInformationToGet.InstrumentName:
                    if (instrumentName.TryGetValue(controllerProbeID, out string d))
                        return d;
                    break;
                case Document.AdditionalInformationToGet.IsAutoArchiving:
                    if (autoArchivingFlag.TryGetValue(controllerProbeID, out bool? e))
                        return e;
                    break;
                case Document.AdditionalInformationToGet.MeasurementInterval:
                    if (measurementInterval.TryGetValue(controllerProbeID, out TimeSpan f))
                        return f;
                    break;
                case Document.AdditionalInformationToGet.NextUpdateDue:
                    if (nextAnticipatedTransmission.TryGetValue(controllerProbeID, out DateTime g))
                        return g;
                    break;
                case Document.AdditionalInformationToGet.SignalStrength:
                    if (signalStrength.TryGetValue(controllerProbeID, out int h))
                        return h;
                    break;
                case Document.AdditionalInformationToGet.TransmissionInterval:
                    if (transmissionInterval.TryGetValue(controllerProbeID, out TimeSpan i))
                        return i;
                    break;
                case Document.AdditionalInformationToGet.DisplayedMaximum:
                    if (displayedMaximum.TryGetValue(controllerProbeID, out decimal? j))
                        return j;
                    break;
                case Document.AdditionalInformationToGet.DisplayedMinimum:
                    if (displayedMinimum.TryGetValue(controllerProbeID, out decimal? k))
                        return k;
                    break;

            }

            return null;
        }

        /// <summary>
        /// Builds a read-only document holding one probe per distinct probeID in readings, all
        /// under a single probe type with a blank 32×32 PNG icon, and then saves it to filename. It
        /// returns false only when the probe type cannot be added. An exception inside the save
        /// block is logged and true is still returned.
        /// </summary>
        public bool CreateFileFromAutoArchive(string filename, IList<IHistoricReading> readings, IList<Tuple<int, ISensorSettings>> sensorInformation)
        {
            var newDocument = new Document(
                        displayFormat,
                        AutoArchiveGetColorForDocument(),
                        GetWallValues,
                        GetAdditionalInformation2,
                        formFactory, loggerFactory.CreateLogger<Document>(),Configuration
                        );

            newDocument.IsReadOnly = true;
            var probeMapping = new ConcurrentDictionary<int, int>();

            // Collects the distinct probe IDs. Each starts at -1 and keeps that value if no sensor
            // entry matches it, and -1 is what MassAddReadings then receives for that probe.
            foreach (var md in readings)
            {
                if (!probeMapping.ContainsKey(md.probeID))
                {
                    probeMapping[md.probeID] = -1;
                }
            }


            // AddNewProbeType takes the icon as a stream, so an empty bitmap is written into one
            // as PNG.
            var image = new Bitmap(32, 32);
            MemoryStream ms = new MemoryStream();
            image.Save(ms, ImageFormat.Png);
            int? result = newDocument.AddNewProbeType(null, "ThermaData WiFi", 1, ms, mayAlterTrim: false, mayAlterLimits: false, false, false, true);

            if (result == null)
                return false;

            // Updating a ConcurrentDictionary while enumerating it does not throw. When several
            // sensor entries share a key, each one adds a probe, and the last one added wins in
            // the mapping.
            foreach (var probeKeyPair in probeMapping)
            {
                foreach (var theSensor in sensorInformation)
                {
                    if (theSensor.Item1 == probeKeyPair.Key)
                    {
                        // Temperature sensors are stored as External and every other kind as
                        // Digital. This matches how SignalNewReading chooses the reading type for
                        // each class.
                        if (theSensor.Item2.SensorReadsIn == SensorReadsType.temperature)
                        {
                            // Limits are converted with ToStudioC. The document takes
                            // limit-disabled flags, so the sensor's alarm-enabled flags are
                            // negated. -6666.6 fills the last reading.
                            probeMapping[probeKeyPair.Key] = (int)newDocument.AddNewProbe(null, theSensor.Item2.SensorName, GetSerialNumberStringFromAutoArchiveValue(probeKeyPair.Key), newDocument.GetProbeType((int)result, false), -6666.6m, DateTime.MinValue, ToStudioC(theSensor.Item2.HighLimit), ToStudioC(theSensor.Item2.LowLimit), 0, DateTime.MinValue,
                                (DocumentProbeTypeClass)ProbeTypeClass.External, false, true, false, !theSensor.Item2.HighAlarmEnabled, !theSensor.Item2.LowAlarmEnabled);
                        }
                        else
                        {
                            probeMapping[probeKeyPair.Key] = (int)newDocument.AddNewProbe(null, theSensor.Item2.SensorName, GetSerialNumberStringFromAutoArchiveValue(probeKeyPair.Key), newDocument.GetProbeType((int)result, false), -6666.6m, DateTime.MinValue, ToStudioC(theSensor.Item2.HighLimit), ToStudioC(theSensor.Item2.LowLimit), 0, DateTime.MinValue,
                                (DocumentProbeTypeClass)ProbeTypeClass.Digital, false, true, false, !theSensor.Item2.HighAlarmEnabled, !theSensor.Item2.LowAlarmEnabled);
                        }
                    }
                }
            }

            IList<IHistoricReading> list = new List<IHistoricReading>();
            foreach (var orignal in readings)
            {
                list.Add(orignal);
            }

            // IsReadOnly is set true both before and after the bulk add.
            newDocument.MassAddReadings(list, probeMapping);
            newDocument.IsReadOnly = true;

            // A missing folder is created first. The directory is empty when filename has no
            // folder part, and then nothing is created.
            var directory = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(directory))
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
            // The SQLite connection is opened on the path passed through FixUNCPaths, with GUIDs
            // stored as text rather than binary. Only after that does Save write the document.
            try
            {
                // open the connection:
                var csb = new SQLiteConnectionStringBuilder
                {
                    DataSource = FixUNCPaths(filename),
                    BinaryGUID = false
                };

                using (SQLiteConnection con = new SQLiteConnection(csb.ToString()))
                {
                    con.Open();
                    using (var cmd = con.CreateCommand())
                    {
                        newDocument.Save(filename, true);
                        // Recording FileName and clearing IsDirty leave the new document marked as
                        // saved.
                        newDocument.FileName = filename;
                        newDocument.IsDirty = false;
                    }
                    con.Close();
                }

            }
            catch (Exception ex)
            {
                ErrorHandler.LogException(ex, false);
            }
            return true;
        }

        /// <summary>
        /// Only Fahrenheit readings are transformed, using (v − 32) / 1.8. For example, 50 becomes 10.
        /// Every other reading type passes through unchanged.
        /// </summary>
        private decimal ToStudioC(Extension.ReadingHandler.Reading value)
        {
            // The switch is on the reading's type, so any value not tagged as Fahrenheit passes
            // through unchanged.
            switch (value.ReadingType)
            {
                case ReadingType.Fahrenheit:
                    return (value.Value - 32m) / 1.8m;
                default:
                    return value.Value;
            }
        }

        /// <summary>
        /// Turns an auto-archive probe key into the serial string that probes created from that
        /// archive carry.
        /// </summary>
        private string GetSerialNumberStringFromAutoArchiveValue(int key)
        {
            return AutoArchiveSerialNumberDecoder.Decode(key);
        }

        /// <summary>
        /// Every document built from an auto-archive gets the same colour, red.
        /// </summary>
        private Color AutoArchiveGetColorForDocument()
        {
            return Color.Red;
        }
    }
}
