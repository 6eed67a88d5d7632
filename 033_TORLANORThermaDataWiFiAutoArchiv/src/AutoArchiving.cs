/*
 * Keeps a password-protected SQLite archive of Wi-Fi logger readings and sensor settings, and
 * turns it into grouped reading files and PDF reports in a storage folder taken from the settings.
 * The packet handlers Broadcast, SavedReading and DeviceInformation write rows into the database
 * and record which sensor keys got new data in a shared pending dictionary. A timer requests
 * downloads from configured instruments and, about hourly, starts a BackgroundWorker pass. That
 * pass drains the pending dictionary, reads readings back, groups them by relative file paths
 * built from up to three sort levels, hands each group to a host callback, and renders "No Alarms"
 * or "Alarms" PDFs through a small pool of GeneratePDFAgent objects. Every instrument sensor is
 * keyed by one integer that packs serial year, week, sequence and sensor number; Dispose runs a
 * last pass and waits for it before closing the connection and registry keys.
 */
using TORLANOR.ThermaDataStudio;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Helpers;
using TORLANOR.WiFiLogger;
using TORLANOR.WifiLogger.Packets;
using TORLANOR.WifiLogger.Types;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using TemperatureStorage = TORLANOR.WifiLogger.Types.TemperatureStorage;
using SensorSource = TORLANOR.WifiLogger.Types.TemperatureStorage.SensorSource;


namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// State here is shared by three kinds of caller: packet handlers on whatever thread raises
    /// them, the timer callback on a thread-pool thread, and the BackgroundWorker pass. They share
    /// dbConnection, the prepared insert commands, the pending dictionary and the name caches.
    /// </summary>
    public class AutoArchiving : IDisposable
    {
        /// <summary>
        /// One archived reading, either loaded from a Readings row or built in memory as a
        /// placeholder. It exposes itself through both historic-reading interfaces so the same
        /// object can go into the .msdb writer lists and into the alarm PDF lists.
        /// </summary>
        public class AutoArchiveHolder : IHistoricReading2, IHistoricReading
        {

            /// <summary>
            /// Packed serial-and-sensor key produced by WrapSerialSensorForDB;
            /// UnWrapSerialNumberFromDB turns it back into a serial number and sensor.
            /// </summary>
            public long SerialNumberAndSensorNumber;
            /// <summary>
            /// When loaded from the database this already includes the local-time offset passed to
            /// the constructor, so file names and PDF text use local time.
            /// </summary>
            public DateTime ReadingDateTime;
            public TemperatureStorage Reading;
            public ReadingValueUnitsOrSpecialEnum units;
            /// <summary>
            /// Expects the column order SerialNumberAndSensorNumber, Reading, ReadingType,
            /// ReadingDateTime as selected in GenerateAutoArchiveFiles2; a type mismatch in any
            /// column surfaces as InvalidCastException, which that caller catches to skip the row.
            /// </summary>
            internal AutoArchiveHolder(DbDataRecord p, TimeSpan tzOffset, List<Tuple<int, ISensorSettings>> serialNumberAndSensorNumber)
            {
                ISensorSettings thisSensorSettings = null;
                object[] o = new object[p.FieldCount];
                p.GetValues(o);
                // Column 0 is the packed key; it is matched against the sensor list to find this
                // sensor's settings.
                this.SerialNumberAndSensorNumber = p.GetInt64(0);
                // The scan does not stop at the first hit, so if the list held the same key twice
                // the last entry would win; SensorInformation keys are a primary key, so one match
                // is expected.
                foreach (var sn in serialNumberAndSensorNumber)
                {
                    if (sn.Item1 == this.SerialNumberAndSensorNumber)
                    {
                        thisSensorSettings = sn.Item2;
                    }
                }

                // The stored unit letter in column 2 picks the units and column 1 holds the
                // numeric value in those units.
                this.Reading = new TemperatureStorage(MakeTRT(p.GetString(2)), p.GetDecimal(1));
                // RHPro sensors have their readings treated as relative humidity whatever letter
                // the row carries, so alarm checks compare them with the %RH limits built by
                // AAReturing.
                if (thisSensorSettings is AAReturing)
                {
                    if (((AAReturing)thisSensorSettings).SensorType == BaseSensorTypes.RHPro)
                    {
                        this.Reading = new TemperatureStorage(TemperatureReadingType.RelativeHumidityPercent, p.GetDecimal(1));
                    }
                }

                // Timestamps with a year after 2000 get the local-minus-UTC offset added; for
                // example a stored 10:00 with an offset of +1 hour becomes 11:00.
                DateTime rdt = p.GetDateTime(3);
                if (rdt.Year > 2000)
                {
                    this.ReadingDateTime = rdt + tzOffset;
                }
                else //its probably invalid, try to preserve.
                {
                    this.ReadingDateTime = rdt;
                }
            }

            /// <summary>
            /// Builds a holder without touching the database; CreateDirectories uses it with an
            /// error reading and the current time just to run a sensor key through the file-name
            /// builder.
            /// </summary>
            public AutoArchiveHolder(DateTime rdt, TemperatureStorage reading, int serialNumberAndSensorNumber)
            {
                this.SerialNumberAndSensorNumber = serialNumberAndSensorNumber;
                this.Reading = reading;
                this.ReadingDateTime = rdt;
            }

            /// <summary>
            /// Only the first character of the stored type decides the units: 'C', 'F' or 'H'; any
            /// other letter falls back to Celsius, matching the fallback MakeSingleChar uses when
            /// writing.
            /// </summary>
            private TemperatureReadingType MakeTRT(string getString)
            {
                switch (getString[0])
                {
                    case 'C':
                        return TemperatureReadingType.Celsius;
                    case 'F':
                        return TemperatureReadingType.Fahrenheit;
                    case 'H':
                        return TemperatureReadingType.RelativeHumidityPercent;
                    default:
                        return TemperatureReadingType.Celsius;
                }
            }

            /// <summary>
            /// These interface properties read through to the fields; their setters discard the
            /// value, so consumers cannot change an archived reading.
            /// </summary>
            public TemperatureReadingType Units { get => Reading.Units; set { } }
            /// <summary>
            /// Narrowing to int keeps the value intact because the packed key uses at most 30 bits.
            /// </summary>
            public int probeID { get => (int)this.SerialNumberAndSensorNumber; set { } }
            /// <summary>
            /// reading is the value converted by ToDegreesCForStudio, while readingNative below is
            /// the value in the units it was stored with.
            /// </summary>
            public decimal reading { get => this.Reading.ToDegreesCForStudio(); set { } }
            public decimal readingNative { get => this.Reading.Reading; set { } }
            public DateTime timeOfReading { get => this.ReadingDateTime; set { } }
        }

        /// <summary>
        /// The one connection used by every query and insert, from packet handlers, the timer, the
        /// worker and the constructor; it is opened in the constructor and closed in Dispose.
        /// </summary>
        private SQLiteConnection dbConnection;

        /// <summary>
        /// Host callback asked to fetch stored readings from an instrument; the timer callback
        /// calls it at most once every four hours per instrument.
        /// </summary>
        private Action<SerialNumber> requestDownload;
        /// <summary>
        /// Host callback that writes one .msdb reading file given its full path, the readings, the
        /// sensor settings and a probe-type map keyed by packed sensor key.
        /// </summary>
        private readonly Action<string, List<IHistoricReading>, IList<Tuple<int, ISensorSettings>>, IReadOnlyDictionary<int, ProbeTypeClass>> _createFileWithReadings;
        /// <summary>
        /// Runs GenerateAutoArchiveFiles off the calling thread and forwards its progress through
        /// the ProgressChanged event.
        /// </summary>
        private BackgroundWorker bw;
        /// <summary>
        /// Supplies current sensor limits and names for an instrument; EnsureEntryINDB uses it to
        /// fill missing SensorInformation rows and returns early when it is null or yields null.
        /// </summary>
        private Func<SerialNumber, IGetDeviceInformationReturn> _getInstrumentInformation;
        /// <summary>
        /// Called once per pass to pick the temperature units the alarm PDFs display.
        /// </summary>
        private readonly Func<TemperatureReadingType> getActiveTemperatureIn;
        private readonly Func<SerialNumber, string> getInstrumentNameDelegate;
        /// <summary>
        /// Loaded assemblies captured at construction so ParallelAssemblyResolve can return them
        /// when a load request for them is raised during parallel file and PDF generation.
        /// </summary>
        private Assembly systemTextJson;
        private Assembly systemtextWebEncoding;
        /// <summary>
        /// Fires first after 30 seconds and then every 10 minutes; see
        /// CheckIfDownloadNeededTimerCallback.
        /// </summary>
        private Timer CheckIfDownloadNeededTimer;
        /// <summary>
        /// Prepared once in the constructor and reused for every insert, with parameters cleared
        /// and re-added per call; Dispose sets both commands to null, after which the insert
        /// methods do nothing.
        /// </summary>
        private SQLiteCommand InsertReadingsCommand;
        private SQLiteCommand InsertSensorInformationCommand;

        /// <summary>
        /// Returns true the first time it runs for the current user and stores "Yes" under
        /// FIRSTRUN-115, so every later call returns false.
        /// </summary>
        private bool IsFirstRunInVersion115()
        {
            var v = thermaWiFiCoreKey.GetValue("FIRSTRUN-115", "No").ToString();

            // Ordinal comparison means only the exact text "Yes" counts as already run; any other
            // stored value makes this a first run again and rewrites the marker.
            if (!string.IsNullOrEmpty(v) &&
                string.CompareOrdinal(v, "Yes") == 0)
                return false;

            thermaWiFiCoreKey.SetValue("FIRSTRUN-115", "Yes", RegistryValueKind.String);

            return true;
        }

        /// <summary>
        /// Pending work keyed by packed sensor key, holding the earliest and latest reading time
        /// seen since the last pass. Packet handlers add to it, the timer only looks at its count,
        /// and GenerateAutoArchiveFiles2 copies and clears it; both writers lock on the dictionary
        /// itself so a merge cannot interleave with the drain.
        /// </summary>
        ConcurrentDictionary<int, EarliestLatestStruct> listOfInformationToGenerateAutoArchiveFor = new ConcurrentDictionary<int, EarliestLatestStruct>();
        /// <summary>
        /// CreateSubKey opens each key writable, creating it under the current user's hive if it
        /// does not exist yet, as soon as the object is constructed.
        /// </summary>
        RegistryKey thermaWiFiCoreKey = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi");
        RegistryKey lastRequestedDownloadKey = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi\\LastRequestedDownload");
        private RegistryKey lastReceivedSavedReadings = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi\\LastReceivedSaveReadings");
        private RegistryKey lastReceivedBroadcastReadings = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi\\LastReceivedBroadcastReadings");
        /// <summary>
        /// Each value name under this key is parsed as an instrument serial number by the timer
        /// callback, so only serial strings belong here.
        /// </summary>
        RegistryKey autoArchivingKey = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi\\AutoArchive\\Instruments");

        /// <summary>
        /// Order matters: the worker and callbacks are wired first, then the database is opened and
        /// created if needed, the insert commands are prepared, orphaned readings get sensor rows,
        /// and only then does the timer start, so the first timer tick finds a ready connection.
        /// </summary>
        public AutoArchiving(Action<SerialNumber> requestDownload, Action<string, List<IHistoricReading>, IList<Tuple<int, ISensorSettings>>, IReadOnlyDictionary<int, ProbeTypeClass>> createFileWithReadings, Func<SerialNumber, IGetDeviceInformationReturn> getInstrumentInformation, Func<TemperatureReadingType> GetActiveTemperatureIn, Func<SerialNumber, string> getInstrumentNameDelegate)
        {
            // Using typeof on these types makes the runtime load the assemblies that define them
            // during construction rather than later on a worker thread.
            Trace.WriteLine(typeof(DateTimeOrNotSpecified).FullName.ToString());
            Trace.WriteLine(typeof(DataViewerPipelineCommon.AssemblyIsAddInAttribute).FullName.ToString());
            Trace.WriteLine(typeof(LogAdditionalInformation3).FullName.ToString());
            Trace.WriteLine(typeof(AcknowledgementPacket).FullName.ToString());
            Trace.WriteLine(typeof(AuthorizerEventArgs).FullName.ToString());
            Trace.WriteLine(typeof(JsonDocument).FullName.ToString());
            Trace.WriteLine(typeof(System.Text.Encodings.Web.TextEncoder).FullName.ToString());
            systemTextJson = typeof(JsonDocument).Assembly;
            systemtextWebEncoding = typeof(System.Text.Encodings.Web.TextEncoder).Assembly;
            _getInstrumentInformation = getInstrumentInformation;
            this.getActiveTemperatureIn = GetActiveTemperatureIn;
            this.getInstrumentNameDelegate = getInstrumentNameDelegate;
            // DoWork runs the archive pass; progress reports are re-raised as this object's
            // ProgressChanged event with this instance as sender.
            bw = new BackgroundWorker();
            bw.DoWork += (object sender, DoWorkEventArgs args) => GenerateAutoArchiveFiles(sender, args);
            bw.WorkerReportsProgress = true;
            bw.ProgressChanged += (sender, args) => { ProgressChanged?.Invoke(this, args); };
            this.requestDownload = requestDownload;
            this._createFileWithReadings = createFileWithReadings;

            // The folder is created before opening because the connection can create the database
            // file but not missing parent folders.
            string directoryName = Path.GetDirectoryName(PathForAutoArchiveDB);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            // Must be checked before Open, because opening with FailIfMissing false creates an
            // empty file and the schema test would then wrongly see an existing database.
            bool CreateNewDatabase = !File.Exists(PathForAutoArchiveDB);

            // The database password comes from the per-user key in the registry, so the archive
            // can only be opened by the same Windows user that created it.
            string v = GetDBPassword();

            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.FailIfMissing = false;
            builder.Password = v;
            builder.DataSource = PathForAutoArchiveDB;
            // With pooling off, Close and Dispose in Dispose release the database file instead of
            // keeping the handle in a pool.
            builder.Pooling = false;

            dbConnection = new SQLiteConnection(builder.ToString());
            dbConnection.Open();

            // The schema script runs only for a freshly created file; an existing file is used as
            // it is, with no version check.
            if (CreateNewDatabase)
            {
                using (SQLiteCommand createExecuteNonQuery = new SQLiteCommand(SQLCreationString, dbConnection))
                {
                    createExecuteNonQuery.ExecuteNonQuery();
                }
            }

            // INSERT OR IGNORE together with the UNIQUE(SerialNumberAndSensorNumber,
            // ReadingDateTime) constraint in the schema means a reading received twice, for
            // example once by broadcast and once by download, is stored only once.
            InsertReadingsCommand = new SQLiteCommand("INSERT OR IGNORE INTO Readings (SerialNumberAndSensorNumber, Reading, ReadingDateTime) VALUES (@Serial, @Reading, @RDT);", dbConnection);
            InsertReadingsCommand.Prepare();
            // INSERT OR REPLACE on the SensorInformation primary key overwrites a sensor's earlier
            // settings row with the newest values.
            InsertSensorInformationCommand = new SQLiteCommand("INSERT OR REPLACE INTO SensorInformation (SerialNumberAndSensorNumber, HighLimitInC, LowLimitInC, HighAlarmDisabled, LowAlarmDisabled, SensorType, InputName, ReadingTrim, ReadingTrimSetAt) VALUES (@SerialNumberAndSensorNumber, @HighLimitInC, @LowLimitInC, @HighAlarmDisabled, @LowAlarmDisabled, @SensorType, @InputName, @ReadingTrim, @ReadingTrimSetAt);", dbConnection);
            InsertSensorInformationCommand.Prepare();

            List<SerialNumber> orphanedSerialNumbers = new List<SerialNumber>();

            // Packed keys that already have a settings row; any key that appears in Readings but
            // not here is treated as orphaned.
            List<int> knownSNs = new List<int>();
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT SerialNumberAndSensorNumber FROM SensorInformation", dbConnection))
            {
                foreach (DbDataRecord i in cmd.ExecuteReader())
                {
                    knownSNs.Add((int)i.GetInt64(0));
                }
            }

            // Each distinct packed key in Readings is unpacked to its instrument serial; both
            // sensors of one instrument collapse into one orphan entry because only the serial
            // number part is compared.
            using (SQLiteCommand cmd = new SQLiteCommand("select distinct SerialNumberAndSensorNumber FROM Readings;", dbConnection))
            {
                using (SQLiteDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        int sn;
                        // The value is parsed through its string form, so a row holding something
                        // that is not an integer is traced and skipped instead of stopping
                        // construction.
                        if (int.TryParse(rdr.GetValue(0).ToString(), out sn))
                        {
                            if (!knownSNs.Contains(sn))
                            {
                                var unwrapped = UnWrapSerialNumberFromDB(sn);
                                if (unwrapped != null &&
                                    !orphanedSerialNumbers.Contains(unwrapped.Item1))
                                {
                                    orphanedSerialNumbers.Add(unwrapped.Item1);
                                }
                            }
                        }
                        else
                        {
                            Trace.WriteLine("Unable to convert " + rdr.GetValue(0).ToString() + " to int");
                        }
                    }
                }
            }

            // Each orphaned instrument gets its missing sensor rows from the host's device
            // information, and the next archive pass is forced to run regardless of the usual
            // throttling.
            foreach (SerialNumber lostone in orphanedSerialNumbers)
            {
                this.forceWriteAll = true;
                EnsureEntryINDB(lostone);
            }

            // On the first run under this marker, a machine whose local time differs from UTC by
            // one hour or more also forces a full pass; the sign of the difference is dropped, so
            // +2 and -2 hours both qualify.
            if (IsFirstRunInVersion115())
            {
                var ticksDiff = (DateTime.UtcNow - DateTime.Now);
                var hours = ticksDiff.TotalHours;
                if (hours < 0)
                    hours = hours * -1;
                if (hours >= 1)
                {
                    forceWriteAll = true;
                }
            }

            // Due time and period are given in milliseconds: 30000 for the first tick and 600000
            // between ticks.
            CheckIfDownloadNeededTimer = new Timer(CheckIfDownloadNeededTimerCallback, this, (int)TimeSpan.FromSeconds(30).TotalMilliseconds, (int)TimeSpan.FromMinutes(10).TotalMilliseconds);
        }

        /// <summary>
        /// Builds the folder tree the archive would write into, one folder per known sensor, from
        /// the sort levels and storage folder stored in the registry; it does nothing when no
        /// storage folder is set or the folder does not exist.
        /// </summary>
        public void CreateDirectories()
        {
            SortOrderItemValuesEnum l1Sort = SortOrderItemValuesEnum.NoSort, l2Sort = SortOrderItemValuesEnum.NoSort, l3Sort = SortOrderItemValuesEnum.NoSort;
            string storageDirectory = string.Empty;
            using (var key = Registry.CurrentUser.OpenSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi"))
            {
                if (key != null)
                {
                    // Each level is stored as an integer value of SortOrderItemValuesEnum; a
                    // missing value reads as 0.
                    l1Sort = (SortOrderItemValuesEnum)(int)key.GetValue("Level1Sort", 0);
                    l2Sort = (SortOrderItemValuesEnum)(int)key.GetValue("Level2Sort", 0);
                    l3Sort = (SortOrderItemValuesEnum)(int)key.GetValue("Level3Sort", 0);
                    storageDirectory = (string)key.GetValue("StorageDirectory", string.Empty);
                }
            }

            if (string.IsNullOrEmpty(storageDirectory))
                return;

            if (!Directory.Exists(storageDirectory))
                return;

            // The sensor list is loaded from the SensorInformation table, so only sensors that
            // already have a settings row get folders.
            List<Tuple<int, ISensorSettings>> listOfSensors = new List<Tuple<int, ISensorSettings>>();
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT SerialNumberAndSensorNumber, HighLimitInC, LowLimitInC, HighAlarmDisabled, LowAlarmDisabled, SensorType, InputName, ReadingTrim, ReadingTrimSetAt FROM SensorInformation", dbConnection))
            {
                foreach (DbDataRecord i in cmd.ExecuteReader())
                {
                    listOfSensors.Add(new Tuple<int, ISensorSettings>((int)i.GetInt64(0), new AAReturing(i)));
                }
            }

            foreach (var sensor in listOfSensors)
            {
                // The reading and time are placeholders; only the sensor key and time feed the
                // name, so date-based levels use the current UTC time. For Instrument then Year
                // sorting the name is "<instrument name>\\<year>.msdb" and the folder
                // "<storage>\\<instrument name>" is created.
                AutoArchiveHolder aah = new AutoArchiveHolder(DateTime.UtcNow, TORLANOR.WifiLogger.Types.TemperatureStorage.Error, sensor.Item1);
                var filename = GenerateFileNameForReading(aah, l1Sort, l2Sort, l3Sort);
                var path = Path.Combine(storageDirectory, filename);
                var folderPath = Path.GetDirectoryName(path);
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every 10 minutes. It first asks for a download from each
        /// configured instrument not asked within four hours, then starts the archive pass when
        /// pending work exists and more than an hour has passed since the last trigger.
        /// </summary>
        private void CheckIfDownloadNeededTimerCallback(object state)
        {
            long thisTicks;
            thisTicks = DateTime.UtcNow.Ticks;
            if (this.autoArchivingKey != null)
            {
                // The instrument list is the set of value names under the AutoArchive\Instruments
                // key; their values are not read here.
                foreach (var valueName in this.autoArchivingKey.GetValueNames())
                {
                    var sn = new TORLANOR.WifiLogger.Types.SerialNumber(valueName);
                    // The last request time is stored as UTC ticks under the prefixed serial
                    // string; a missing value reads as 0.
                    long last = Convert.ToInt64(lastRequestedDownloadKey?.GetValue(sn.ToStringWithPrefix(), 0));
                    // Taking the absolute difference means a clock that moved backwards still
                    // produces a positive gap.
                    var diff = new TimeSpan(Math.Abs(thisTicks - last));

                    Trace.WriteLine("Instrument " + sn.ToStringWithPrefix() + " last requested " + diff + " ago");
                    // A last value below 1 means never requested, so a new instrument is asked at
                    // once; otherwise it is asked again once more than four hours have passed, and
                    // the new time is stamped right after the request.
                    if (last < 1 || diff > TimeSpan.FromHours(4))
                    {
                        requestDownload(sn);
                        lastRequestedDownloadKey?.SetValue(sn.ToStringWithPrefix(), DateTime.UtcNow.Ticks, RegistryValueKind.QWord);
                    }
                }
            }


            // lastAutoArchive starts at construction time, so with ticks at 30 s, 10.5 min, 20.5
            // min and so on, the first trigger from here can come at the 60.5-minute tick.
            if (listOfInformationToGenerateAutoArchiveFor.Count > 0 &&
                DateTime.Now - lastAutoArchive > TimeSpan.FromHours(1))
            {
                // The trigger time is updated even when the worker is still busy, so a busy worker
                // pushes the next attempt back another hour.
                lastAutoArchive = DateTime.Now;
                if (!bw.IsBusy)
                {
                    Trace.WriteLine("Triggering AutoArchive file output as " + listOfInformationToGenerateAutoArchiveFor.Count + " items need writing");
                    bw.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Returns the SQLite password as Base64 of a per-user key. A stored value longer than one
        /// byte is unprotected with DPAPI for the current user; otherwise a new key is made and
        /// stored protected.
        /// </summary>
        private string GetDBPassword()
        {
            bool NewKeyCreated = false;
            var key = thermaWiFiCoreKey; // not a second writable handle: under mono, disposing one closes every handle of the key
            {
                byte[] keyBuf = (byte[])key.GetValue("AutoArchiveKey", new byte[0]);
                // The flag becomes true when an existing key was found and unprotected, which is
                // what skips creating a new one below.
                if (keyBuf != null && keyBuf.Length > 1)
                {
                    keyBuf = ProtectedData.Unprotect(keyBuf, null, DataProtectionScope.CurrentUser);
                    NewKeyCreated = true;
                }
                if (!NewKeyCreated)
                {
                    // A fresh GUID gives 16 random bytes; only the DPAPI-protected form is written
                    // to the registry, and the plain bytes are used for this session.
                    keyBuf = Guid.NewGuid().ToByteArray();
                    key.SetValue("AutoArchiveKey", ProtectedData.Protect(keyBuf, null, DataProtectionScope.CurrentUser), RegistryValueKind.Binary);
                }

                // 16 key bytes encode to a 24-character Base64 string, which becomes the
                // connection string password.
                return Convert.ToBase64String(keyBuf);
            }
        }

        /// <summary>
        /// Resolves to AutoArchive.db in a vendor folder under the user's local application data;
        /// SpecialFolderOption.Create makes sure the local application data folder exists.
        /// </summary>
        public static string PathForAutoArchiveDB
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), @"TORLANOR Ltd\ThermaData™ Studio"), "AutoArchive.db");
            }
        }
        /// <summary>
        /// Run once when the database file is new. It drops and recreates the Readings table with a
        /// uniqueness rule over key and time, the SensorInformation table keyed by packed sensor
        /// key without a rowid, and indexes on reading time and on sensor key, all inside one
        /// transaction.
        /// </summary>
        const string SQLCreationString = "-- File generated with SQLiteStudio v3.1.1 on Mon Mar 26 10:32:50 2018\r\n--\r\n-- Text encoding used: System\r\n--\r\nPRAGMA foreign_keys = off;\r\n        BEGIN TRANSACTION;\r\n\r\n-- Table: Readings\r\nDROP TABLE IF EXISTS Readings;\r\n\r\n        CREATE TABLE Readings(\r\n            SerialNumberAndSensorNumber INTEGER (4) NOT NULL,\r\n            Reading                     DECIMAL,\r\n            ReadingType                 CHAR (1)    DEFAULT C,\r\n            ReadingDateTime DATETIME,\r\n            UNIQUE(SerialNumberAndSensorNumber, ReadingDateTime)\r\n);\r\n\r\n\r\n-- Table: SensorInformation\r\nDROP TABLE IF EXISTS SensorInformation;\r\n\r\n        CREATE TABLE SensorInformation(\r\n            SerialNumberAndSensorNumber INTEGER     PRIMARY KEY\r\n        \r\n                                                    UNIQUE\r\n                                                    NOT NULL,\r\n            HighLimitInC DECIMAL,\r\n            LowLimitInC DECIMAL,\r\n            HighAlarmDisabled BOOLEAN,\r\n            LowAlarmDisabled BOOLEAN,\r\n            SensorType INTEGER (1),\r\n    InputName CHAR(32),\r\n    ReadingTrim DECIMAL,\r\n    ReadingTrimSetAt            DATETIME\r\n)\r\nWITHOUT ROWID;\r\n\r\n\r\n-- Index: Reading_Date\r\nDROP INDEX IF EXISTS Reading_Date;\r\n\r\n        CREATE INDEX Reading_Date ON Readings(\r\n            ReadingDateTime\r\n        );\r\n\r\n\r\n-- Index: Reading_Index_SensorID\r\nDROP INDEX IF EXISTS Reading_Index_SensorID;\r\n\r\n        CREATE INDEX Reading_Index_SensorID ON Readings(\r\n            SerialNumberAndSensorNumber\r\n        );\r\n\r\n\r\n        COMMIT TRANSACTION;\r\n        PRAGMA foreign_keys = on;";

        /// <summary>
        /// When true, the archive pass skips both its empty-work check and its one-hour throttle.
        /// </summary>
        private bool forceWriteAll = false;

        /// <summary>
        /// In-memory trigger time used by the timer; it is separate from the registry-backed
        /// LastAutoArchived that the pass itself checks.
        /// </summary>
        private DateTime lastAutoArchive = DateTime.Now;

        /// <summary>
        /// Counts readings written since the last pass; incremented with Interlocked in
        /// WriteReading and reset with Interlocked.Exchange when a pass runs, and 50 or more lets a
        /// pass run within the hour.
        /// </summary>
        private int ReadingsSinceLastAutoArchive = 0;
        /// <summary>
        /// DoWork handler; the sender is the worker itself, which the pass needs for progress
        /// reports.
        /// </summary>
        private void GenerateAutoArchiveFiles(object sender, DoWorkEventArgs e)
        {
            var bw = sender as BackgroundWorker;
            GenerateAutoArchiveFiles2(bw, e);

        }

        /// <summary>
        /// Receives percentages 5, 35, 70 and 100 at the stage boundaries of a pass, with values
        /// between 35 and 100 as files and alarm reports finish.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;
        /// <summary>
        /// Adds SensorInformation rows for whichever of the instrument's two sensors has no row
        /// yet, using the host's device information. Existing rows are left untouched, and nothing
        /// happens when the information delegate is missing or returns null.
        /// </summary>
        public void EnsureEntryINDB(SerialNumber source)
        {
            if (_getInstrumentInformation == null)
                return;
            var v = _getInstrumentInformation.Invoke(source);
            if (v == null)
                return;

            // All settings rows are loaded and scanned in memory rather than queried by key.
            List<Tuple<int, ISensorSettings>> SensorInformation = new List<Tuple<int, ISensorSettings>>();
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT SerialNumberAndSensorNumber, HighLimitInC, LowLimitInC, HighAlarmDisabled, LowAlarmDisabled, SensorType, InputName, ReadingTrim, ReadingTrimSetAt FROM SensorInformation", dbConnection))
            {
                foreach (DbDataRecord i in cmd.ExecuteReader())
                {
                    SensorInformation.Add(new Tuple<int, ISensorSettings>((int)i.GetInt64(0), new AAReturing(i)));
                }
            }

            bool FoundEntry = false;
            // Sensor 1 and sensor 2 are checked separately, so an instrument with only one row
            // gets only the other one added.
            int WrappedSerialNumber = WrapSerialSensorForDB(source, SensorSource.Sensor1);
            foreach (var entry in SensorInformation)
            {
                if (entry.Item1 == WrappedSerialNumber)
                {
                    FoundEntry = true;
                }
            }

            if (!FoundEntry)
            {
                UpdateSensorInformation(source, SensorSource.Sensor1, v.Sensor1HighLimitInC, v.Sensor1LowLimitInC, v.Sensor1HighAlarmDisabled, v.Sensor1LowAlarmDisabled, v.Sensor1Name, v.Sensor1ReadingTrim, v.Sensor1ReadingTrimSetAt, v.Sensor1BaseSensorType);
            }

            FoundEntry = false;
            WrappedSerialNumber = WrapSerialSensorForDB(source, SensorSource.Sensor2);
            foreach (var entry in SensorInformation)
            {
                if (entry.Item1 == WrappedSerialNumber)
                    FoundEntry = true;
            }

            if (!FoundEntry)
            {
                UpdateSensorInformation(source, SensorSource.Sensor2, v.Sensor2HighLimitInC, v.Sensor2LowLimitInC, v.Sensor2HighAlarmDisabled, v.Sensor2LowAlarmDisabled, v.Sensor2Name, v.Sensor2ReadingTrim, v.Sensor2ReadingTrimSetAt, v.Sensor2BaseSensorType);
            }
        }
        /// <summary>
        /// Registry-backed time of the last pass that actually ran, stored as local-time ticks in a
        /// QWord. When absent it reads as two hours ago, which is past the one-hour throttle, so
        /// the first pass is not held back.
        /// </summary>
        private DateTime LastAutoArchived
        {
            get
            {
                return new DateTime((long)thermaWiFiCoreKey.GetValue("LastAutoArchived", (DateTime.Now - TimeSpan.FromHours(2)).Ticks));
            }
            set
            {
                thermaWiFiCoreKey.SetValue("LastAutoArchived", value.Ticks, RegistryValueKind.QWord);
            }
        }

        /// <summary>
        /// One archive pass: throttle check, drain of pending work, loading settings and readings,
        /// grouping by file name, then three parallel stages for No Alarms PDFs, .msdb files and
        /// Alarms PDFs. The outer finally disposes every PDF agent and the inner finally reports
        /// 100 percent, even when a stage returns early or throws.
        /// </summary>
        private void GenerateAutoArchiveFiles2(BackgroundWorker bw, DoWorkEventArgs e)
        {
            List<GeneratePDFAgent> agents = new List<GeneratePDFAgent>();
            try
            {
                // About 60 percent of the logical processors, rounded up, with at least one: 8
                // processors give ceil(4.8) = 5 agents and 1 processor gives 1. The same number
                // caps the parallelism of both PDF stages so each parallel task can find an agent.
                int numberOfAgents = Convert.ToInt32(Math.Ceiling(Environment.ProcessorCount * 0.6 * 1));
                if (numberOfAgents < 1)
                    numberOfAgents = 1;
                for (int i = 0; i < numberOfAgents; ++i)
                {
                    agents.Add(new GeneratePDFAgent());
                }

                try
                {
                    // Name and group caches are rebuilt every pass so renamed instruments or
                    // changed groups show up in new file names.
                    cacheInstrumentNames.Clear();
                    storeLookup = new Dictionary<SerialNumber, string>();

                    List<KeyValuePair<int, EarliestLatestStruct>> itemsToFilter = new List<KeyValuePair<int, EarliestLatestStruct>>();
                    // Locking on the pending dictionary keeps UpdateEarliestLatestForSerial from
                    // adding entries between the checks, the copy and the Clear.
                    lock (listOfInformationToGenerateAutoArchiveFor)
                    {
                        // Without forceWriteAll the pass stops early when nothing is pending, or
                        // when the last run was under an hour ago and fewer than 50 readings have
                        // been written since; for example 30 minutes and 49 readings stops, 30
                        // minutes and 50 readings runs.
                        if (!forceWriteAll)
                        {
                            if (listOfInformationToGenerateAutoArchiveFor.Count == 0)
                            {
                                if (bw.WorkerReportsProgress)
                                {
                                    UpdateProgress(bw, 100);
                                    e.Result = null;
                                }
                                return;
                            }

                            if (DateTime.Now - LastAutoArchived < TimeSpan.FromHours(1))
                            {
                                if (ReadingsSinceLastAutoArchive < 50)
                                {
                                    if (bw.WorkerReportsProgress)
                                    {
                                        UpdateProgress(bw, 100);
                                        e.Result = null;
                                    }
                                    return;
                                }
                            }
                        }
                        // The pending entries are copied out and the dictionary cleared while
                        // still under the lock, so readings arriving during the pass are queued
                        // for the next one.
                        itemsToFilter.AddRange(listOfInformationToGenerateAutoArchiveFor);
                        listOfInformationToGenerateAutoArchiveFor.Clear();
                    }
                    // Stamped before any files are written, so the one-hour throttle counts from
                    // the start of this pass.
                    LastAutoArchived = DateTime.Now;
                    Interlocked.Exchange(ref ReadingsSinceLastAutoArchive, 0);

                    var l1Sort = SortOrderItemValuesEnum.NoSort;
                    var l2Sort = SortOrderItemValuesEnum.NoSort;
                    var l3Sort = SortOrderItemValuesEnum.NoSort;
                    string storageDirectory = string.Empty;

                    // EnsureEntryINDB is handed to the settings object; sort levels, storage
                    // folder and the instrument list all come from it.
                    AutoArchivingSettings theSettings = new AutoArchivingSettings(EnsureEntryINDB);

                    l1Sort = theSettings.L1Sort;
                    l2Sort = theSettings.L2Sort;
                    l3Sort = theSettings.L3Sort;
                    storageDirectory = theSettings.StorageDirectory;


                    // Without a storage folder the pass ends here; the inner finally still reports
                    // 100 percent and the agents are disposed.
                    if (string.IsNullOrEmpty(storageDirectory))
                        return;

                    // These settings rows supply units, alarm limits and probe types for the rest
                    // of the pass and are shared read-only by the parallel stages.
                    List<Tuple<int, ISensorSettings>> listOfSensors = new List<Tuple<int, ISensorSettings>>();
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT SerialNumberAndSensorNumber, HighLimitInC, LowLimitInC, HighAlarmDisabled, LowAlarmDisabled, SensorType, InputName, ReadingTrim, ReadingTrimSetAt FROM SensorInformation", dbConnection))
                    {
                        foreach (DbDataRecord i in cmd.ExecuteReader())
                        {
                            var sn = (int)i.GetInt64(0);
                            listOfSensors.Add(new Tuple<int, ISensorSettings>(sn, new AAReturing(i)));
                        }
                    }


                    UpdateProgress(bw, 5);

                    List<string> alarmEntryFileName = new List<string>();
                    ConcurrentDictionary<string, List<IHistoricReading>> readings = new ConcurrentDictionary<string, List<IHistoricReading>>();
                    ConcurrentDictionary<string, List<IHistoricReading2>> readingsForAlarmFile = new ConcurrentDictionary<string, List<IHistoricReading2>>();

                    Trace.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + " Begin reading all objects");

                    // Local time minus UTC, added to each loaded reading time with a year after
                    // 2000 inside AutoArchiveHolder.
                    var stp = DateTime.Now - DateTime.UtcNow;

                    string TimeSelectionForLastTodayRecordsOnly = ";";
                    string startDateParameter = null;
                    // When a start date is configured, only readings at or after it are loaded;
                    // the value is passed as a "yyyy-MM-dd HH:mm:ss" string and compared through
                    // SQLite's datetime function.
                    var firstdate = Helpers.AutoArchivingHelper.GetStartDate();
                    if (firstdate != null)
                    {
                        TimeSelectionForLastTodayRecordsOnly = " WHERE ReadingDateTime >= datetime(@StartDate);";
                        startDateParameter = firstdate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(@"
                        SELECT 
                                SerialNumberAndSensorNumber
                            , Reading
                            , ReadingType
                            , ReadingDateTime 
                        FROM 
                            Readings " + TimeSelectionForLastTodayRecordsOnly, dbConnection))
                    {
                        if (startDateParameter != null)
                            cmd.Parameters.Add(new SQLiteParameter("@StartDate", startDateParameter));

                        // Rows are read one at a time; one that cannot be cast into a holder is
                        // skipped instead of ending the pass.
                        foreach (DbDataRecord i in cmd.ExecuteReader())
                        {
                            AutoArchiveHolder readingFromDB = null;
                            try
                            {
                                readingFromDB = new AutoArchiveHolder(i, stp, listOfSensors);
                            }
                            catch (InvalidCastException)
                            {

                            }
                            // A reading is used only when its instrument appears in the settings'
                            // instrument list; readings of other instruments stay in the database
                            // but produce no files.
                            if (readingFromDB != null &&
                                IsInFilterRange(itemsToFilter, readingFromDB, l1Sort, l2Sort, l3Sort) &&
                                isArchivingInstrument(UnWrapSerialNumberFromDB((int)readingFromDB.SerialNumberAndSensorNumber).Item1,
                                theSettings.Instruments)
                                )
                            {


                                // Readings are grouped by their relative .msdb path, so all
                                // readings that map to the same sort-level folders and file end up
                                // in one file.
                                string entry = GenerateFileNameForReading(readingFromDB, l1Sort, l2Sort, l3Sort);

                                if (!readings.ContainsKey(entry))
                                {
                                    readings[entry] = new List<IHistoricReading>();
                                }
                                readings[entry].Add(readingFromDB);
                                // A file with any reading in alarm is remembered, and the alarm
                                // readings are also grouped under the matching " - Alarms.pdf"
                                // name.
                                if (IsInAlarm(listOfSensors, readingFromDB))
                                {
                                    alarmEntryFileName.TryAddIfNotAlreadyExists(entry);
                                    string alarmEntry = GenerateFileNameForAlarm(readingFromDB, l1Sort, l2Sort, l3Sort);
                                    if (!readingsForAlarmFile.ContainsKey(alarmEntry))
                                    {
                                        readingsForAlarmFile[alarmEntry] = new List<IHistoricReading2>();
                                    }

                                    readingsForAlarmFile[alarmEntry].Add(readingFromDB);
                                }
                            }
                        }
                    }

                    UpdateProgress(bw, 35);
                    Trace.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + " End reading all objects");
                    // Only files with no alarm reading at all get a No Alarms PDF; files with
                    // alarms get only the Alarms PDF from the later stage.
                    var onlyToGenerateNoAlarmsFor = readings.Keys.Except(alarmEntryFileName);

                    try
                    {
                        // One lock guards agent selection so two parallel tasks cannot claim the
                        // same agent.
                        ReaderWriterLockSlim agentLock = new ReaderWriterLockSlim();
                        try
                        {
                            // Each task loops until it has claimed a free agent and finished its
                            // report; a task that finds no free agent goes straight round the loop
                            // again.
                            Parallel.ForEach(onlyToGenerateNoAlarmsFor
                            , new ParallelOptions { MaxDegreeOfParallelism = numberOfAgents }
                                , (entry) =>
                                {
                                    bool working = false;
                                    while (!working)
                                    {

                                        GeneratePDFAgent selectedAgent = null;
                                        agentLock.EnterWriteLock();
                                        try
                                        {
                                            foreach (var agent in agents)
                                            {


                                                // An agent qualifies only if no other task has
                                                // claimed it, it still reports itself alive and it
                                                // is not busy; claiming sets IsSelected under the
                                                // lock.
                                                if (!agent.IsSelected && agent.IsAlive && !agent.IsBusy)
                                                {
                                                    agent.IsSelected = true;
                                                    selectedAgent = agent;
                                                    break;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        finally
                                        {
                                            agentLock.ExitWriteLock();
                                        }
                                        if (selectedAgent != null)
                                        {
                                            try
                                            {
                                                // The .msdb name becomes the PDF name, for example
                                                // "Freezer\\Year.msdb" turns into "Freezer\\Year -
                                                // No Alarms.pdf"; the descriptive text comes from
                                                // the first reading in the group, or from a
                                                // zero-valued placeholder when the group is empty.
                                                GenerateNoAlarmsPDF(storageDirectory, entry.Replace(".msdb", " - No Alarms.pdf")
            , MakeStringForPDFReport(FakeReading(entry, readings[entry]), l1Sort, l2Sort, l3Sort)
            , selectedAgent);

                                                // Only a successful report sets working; when
                                                // Generate throws, the exception is swallowed, the
                                                // agent is released in finally and the loop tries
                                                // the same file again.
                                                working = true;
                                                continue;
                                            }
                                            catch
                                            {
                                            }
                                            finally
                                            {
                                                selectedAgent.IsSelected = false;
                                            }
                                        }
                                    }
                                    Thread.Sleep(1);
                                    Thread.Sleep(0);
                                });
                        }
                        catch
                        {
                        }
                        finally
                        {
                            agentLock.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + ": Caught Exception generating PDFs");
                        Trace.WriteLine(ex.ToString());
                    }

                    Trace.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + " End reading all sensors");

                    int count = 0;
                    decimal total = readings.Count;
                    // Every group, with or without alarms, becomes an .msdb file through the host
                    // callback, using the default degree of parallelism.
                    Parallel.ForEach(readings, pair =>
                   {
                       // The resolve handler is attached for the duration of each write and
                       // detached in finally even when the write throws, so the event does not
                       // keep gathering handlers.
                       AppDomain.CurrentDomain.AssemblyResolve += ParallelAssemblyResolve;
                       try
                       {
                           string thisFile = Path.Combine(storageDirectory, pair.Key);


                           LogAdditionalInformation3 loggerAdditionalInformation = new LogAdditionalInformation3();
                           loggerAdditionalInformation.ShowLegacyLoggerSaveAsDialog = false;

                           // Built fresh per file: RHPro sensors are marked as humidity probes and
                           // all other sensor types as standard probes.
                           Dictionary<int, ProbeTypeClass> instrumentTypesDictionary = new Dictionary<int, ProbeTypeClass>();
                           foreach (var ls in listOfSensors)
                           {
                               if (ls.Item2 is AAReturing thisSensor)
                               {
                                   if (thisSensor.SensorType == BaseSensorTypes.RHPro)
                                   {
                                       instrumentTypesDictionary.Add(ls.Item1, ProbeTypeClass.HumidityProbe);
                                   }
                                   else
                                   {
                                       instrumentTypesDictionary.Add(ls.Item1, ProbeTypeClass.TORLANORProbe);
                                   }
                               }
                           }

                           _createFileWithReadings(thisFile, pair.Value, listOfSensors, instrumentTypesDictionary);
                           var c = Interlocked.Increment(ref count);

                           // This stage covers 35 to 70 percent: with 4 files the first completion
                           // gives 35 + 1/4 * 35 = 43.75, reported as 43.
                           decimal percent = 35.0m + ((decimal)c / total * 35.0m);
                           UpdateProgress(bw, (int)percent);
                       }
                       catch
                       {
                       }
                       finally
                       {
                           AppDomain.CurrentDomain.AssemblyResolve -= ParallelAssemblyResolve;
                       }
                   });

                    UpdateProgress(bw, 70);
                    count = 0;
                    total = readingsForAlarmFile.Count;
                    // The display units are read once per pass, so every Alarms PDF in this pass
                    // uses the same units.
                    var units = getActiveTemperatureIn();

                    ReaderWriterLockSlim agentLock3 = new ReaderWriterLockSlim();
                    try
                    {
                        // Same agent-claiming scheme as the No Alarms stage, with its own lock,
                        // applied to each group of alarm readings.
                        Parallel.ForEach(readingsForAlarmFile
                            , new ParallelOptions { MaxDegreeOfParallelism = numberOfAgents }
                            , pair =>
                        {
                            bool working = false;
                            while (!working)
                            {
                                GeneratePDFAgent selectedAgent = null;
                                agentLock3.EnterWriteLock();
                                try
                                {
                                    foreach (var agent in agents)
                                    {


                                        if (!agent.IsSelected && agent.IsAlive && !agent.IsBusy)
                                        {
                                            agent.IsSelected = true;
                                            selectedAgent = agent;
                                            break;
                                        }
                                    }
                                }
                                finally
                                {
                                    agentLock3.ExitWriteLock();
                                }
                                if (selectedAgent != null)
                                {
                                    try
                                    {
                                        string thisFile = Path.Combine(storageDirectory, pair.Key);
                                        // The descriptive text is built from the first alarm
                                        // reading, which exists because a group is only created
                                        // when a reading is added to it.
                                        GeneratePDFAlarmReport(listOfSensors, thisFile, pair.Value, MakeStringForPDFReport(pair.Value[0], l1Sort, l2Sort, l3Sort), units, selectedAgent);

                                        //Now remove no alarms file.
                                        string shouldntExist = thisFile.Replace(" - Alarms.pdf", " - No Alarms.pdf");
                                        // For example "Freezer\\Year - Alarms.pdf" maps to
                                        // "Freezer\\Year - No Alarms.pdf", which an earlier pass
                                        // may have written for the same file.
                                        if (File.Exists(shouldntExist))
                                        {
                                            File.Delete(shouldntExist);
                                        }

                                        // This stage covers 70 to 100 percent: with 2 alarm
                                        // reports the first completion gives 70 + 1/2 * 30 = 85.
                                        var c = Interlocked.Increment(ref count);
                                        decimal percent = 70.0m + ((decimal)c / total * 30.0m);
                                        UpdateProgress(bw, (int)percent);


                                        working = true;
                                        continue;
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        selectedAgent.IsSelected = false;
                                    }
                                }
                            }
                        });
                    }
                    finally
                    {
                        agentLock3.Dispose();
                    }

                    Trace.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + " Created all documents");
                }
                finally
                {
                    // Reported even on an early return or exception, so anything watching progress
                    // always sees the pass end.
                    UpdateProgress(bw, 100);
                }
            }
            finally
            {
                // Agents are disposed in the outer finally, after both parallel stages have
                // finished using them.
                foreach (var agent in agents)
                {
                    agent.Dispose();
                }
                agents.Clear();
            }
        }

        /// <summary>
        /// Progress failures are only traced, so a listener that throws cannot stop a pass.
        /// </summary>
        private void UpdateProgress(BackgroundWorker bw, int percentage)
        {
            try
            {
                bw.ReportProgress(percentage);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + ": Caught Exception updating progress");
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Hands back the two captured assemblies when a load request contains their full names;
        /// every other request gets null, leaving the normal lookup result unchanged.
        /// </summary>
        private Assembly ParallelAssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.Contains(systemTextJson.FullName))
            {
                return systemTextJson;
            }
            if (args.Name.Contains(systemtextWebEncoding.FullName))
            {
                return systemtextWebEncoding;
            }
            if (args.Name.Contains("XmlSerializers"))
                return null;
            if (args.Name.ToUpper().Contains("RESOURCES")) return null;
            return null;
        }

        /// <summary>
        /// Linear match of the serial number against the configured instrument list; an empty list
        /// admits no instrument.
        /// </summary>
        private bool isArchivingInstrument(SerialNumber item1, ObservableCollection<AutoArchivingSettings.InstrumentMapping> settingsInstruments)
        {
            foreach (var instrument in settingsInstruments)
            {
                if (instrument.Instrument == item1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gives MakeStringForPDFReport a reading to describe: the first one of the group, or a
        /// zero-valued placeholder stamped with the current UTC time when the list is empty.
        /// </summary>
        private IHistoricReading FakeReading(string noAlarmEntry, IList<IHistoricReading> readings)
        {
            if (readings.Count > 0)
            {
                return readings[0];
            }
            return new FakedHistoricReading();
        }


        /// <summary>
        /// Placeholder with probe 0, reading 0 and the current UTC time; its setters discard
        /// values.
        /// </summary>
        private class FakedHistoricReading : IHistoricReading
        {
            public DateTime timeOfReading { get => DateTime.UtcNow; set { } }
            public int probeID { get => 0; set { } }
            public decimal reading { get => 0.0m; set { } }
        }

        public class ProbeInfoForPDF
        {
            public string Name;
            public ReadingValue HighLimit;
            public ReadingValue LowLimit;
            public string StoreName;

            public ProbeInfoForPDF(string name, ReadingValue highLimit, ReadingValue lowLimit, string storeName)
            {
                Name = name;
                HighLimit = highLimit;
                LowLimit = lowLimit;
                StoreName = storeName;
            }
        }
        /// <summary>
        /// Packs the folder, the PDF's relative name and its descriptive text into the agent's
        /// argument object and runs it with the resolve handler attached only for the duration of
        /// the call.
        /// </summary>
        private void GenerateNoAlarmsPDF(string _storageDirectory, string fileName, string filterString, GeneratePDFAgent agent)
        {
            PDFNoAlarmReportArgs pdfInput = new PDFNoAlarmReportArgs();
            pdfInput.StorageDirectory = _storageDirectory;
            pdfInput.FileName = fileName;
            pdfInput.FilterString = filterString;
            AppDomain.CurrentDomain.AssemblyResolve += ParallelAssemblyResolve;
            agent.Generate(pdfInput, ParallelAssemblyResolve);
            AppDomain.CurrentDomain.AssemblyResolve -= ParallelAssemblyResolve;
        }

        /// <summary>
        /// Builds the human-readable text shown in a PDF from the same three sort levels used for
        /// file names. Level 1 is written bare and levels 2 and 3 add joining words, so Instrument
        /// then Month gives "Freezer (prefixed serial), in March"; month and day names follow the
        /// current culture.
        /// </summary>
        private string MakeStringForPDFReport(IHistoricReading sort, SortOrderItemValuesEnum l1Sort, SortOrderItemValuesEnum l2Sort, SortOrderItemValuesEnum l3Sort)
        {
            StringBuilder sb = new StringBuilder();
            // Names and group labels go through MakeSafeFileNames here too, so the text matches
            // the folder names; unknown or NoSort values add nothing.
            switch (l1Sort)
            {
                case SortOrderItemValuesEnum.Instrument:
                    sb.Append(MakeSafeFileNames(GetInstrumentName(UnWrapSerialNumberFromDB(sort.probeID).Item1)));
                    break;
                case SortOrderItemValuesEnum.Groups:
                    sb.Append(MakeSafeFileNames(GetStore(UnWrapSerialNumberFromDB(sort.probeID).Item1)));
                    break;
                case SortOrderItemValuesEnum.DayOfWeek:
                    sb.Append(sort.timeOfReading.ToString("dddd"));
                    break;
                case SortOrderItemValuesEnum.DayOfMonth:
                    sb.Append(sort.timeOfReading.ToString("dd"));
                    break;
                case SortOrderItemValuesEnum.Month:
                    sb.Append(sort.timeOfReading.ToString("MMMM"));
                    break;
                case SortOrderItemValuesEnum.Year:
                    sb.Append(sort.timeOfReading.Year);
                    break;
                case SortOrderItemValuesEnum.WeekNumberSunday:
                    sb.Append("week number " + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(sort.timeOfReading, CalendarWeekRule.FirstDay, DayOfWeek.Sunday).ToString());
                    break;
                case SortOrderItemValuesEnum.WeekNumberMonday:
                    sb.Append("week number " + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(sort.timeOfReading, CalendarWeekRule.FirstDay, DayOfWeek.Monday).ToString());
                    break;
                default:
                    break;
            }
            switch (l2Sort)
            {
                case SortOrderItemValuesEnum.Instrument:
                    sb.Append(", for the instrument " + MakeSafeFileNames(GetInstrumentName(UnWrapSerialNumberFromDB(sort.probeID).Item1)));
                    break;
                case SortOrderItemValuesEnum.Groups:
                    sb.Append(", in " + MakeSafeFileNames(GetStore(UnWrapSerialNumberFromDB(sort.probeID).Item1)));
                    break;
                case SortOrderItemValuesEnum.DayOfWeek:
                    sb.Append(", on " + sort.timeOfReading.ToString("dddd"));
                    break;
                case SortOrderItemValuesEnum.DayOfMonth:
                    sb.Append(", on " + sort.timeOfReading.ToString("dd"));
                    break;
                case SortOrderItemValuesEnum.Month:
                    sb.Append(", in " + sort.timeOfReading.ToString("MMMM"));
                    break;
                case SortOrderItemValuesEnum.Year:
                    sb.Append(", in " + sort.timeOfReading.Year.ToString());
                    break;
                case SortOrderItemValuesEnum.WeekNumberSunday:
                    sb.Append(", in week number " + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(sort.timeOfReading, CalendarWeekRule.FirstDay, DayOfWeek.Sunday).ToString());
                    break;
                case SortOrderItemValuesEnum.WeekNumberMonday:
                    sb.Append(", in week number " + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(sort.timeOfReading, CalendarWeekRule.FirstDay, DayOfWeek.Monday).ToString());
                    break;
                case SortOrderItemValuesEnum.NoSort:
                    break;
                default:
                    break;
            }
            switch (l3Sort)
            {
                case SortOrderItemValuesEnum.Instrument:
                    sb.Append(", for the instrument " + MakeSafeFileNames(GetInstrumentName(UnWrapSerialNumberFromDB(sort.probeID).Item1)));
                    break;
                case SortOrderItemValuesEnum.Groups:
                    sb.Append(", in " + MakeSafeFileNames(GetStore(UnWrapSerialNumberFromDB(sort.probeID).Item1)));
                    break;
                case SortOrderItemValuesEnum.DayOfWeek:
                    sb.Append(", on " + sort.timeOfReading.ToString("dddd"));
                    break;
                case SortOrderItemValuesEnum.DayOfMonth:
                    sb.Append(", on " + sort.timeOfReading.ToString("dd"));
                    break;
                case SortOrderItemValuesEnum.Month:
                    sb.Append(", in " + sort.timeOfReading.ToString("MMMM"));
                    break;
                case SortOrderItemValuesEnum.Year:
                    sb.Append(", in " + sort.timeOfReading.Year.ToString());
                    break;
                case SortOrderItemValuesEnum.WeekNumberSunday:
                    sb.Append(", in week number " + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(sort.timeOfReading, CalendarWeekRule.FirstDay, DayOfWeek.Sunday).ToString());
                    break;
                case SortOrderItemValuesEnum.WeekNumberMonday:
                    sb.Append(", in week number " + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(sort.timeOfReading, CalendarWeekRule.FirstDay, DayOfWeek.Monday).ToString());
                    break;
                case SortOrderItemValuesEnum.NoSort:
                    break;
                default:
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Copies everything the agent needs into its own argument types: settings wrapped as
        /// SensorSettings, each reading copied into a HistoricReading, and a group label per sensor
        /// key, so the agent does not hold references to this class's objects.
        /// </summary>
        private void GeneratePDFAlarmReport(List<Tuple<int, ISensorSettings>> sensorSettings, string finalFileName, List<IHistoricReading2> pairValue, string filterString, TemperatureReadingType temperaturesAs, GeneratePDFAgent selectedAgent)
        {
            PDFAlarmReportArgs args = new PDFAlarmReportArgs();
            args.sensorSettings = new List<Tuple<int, SensorSettings>>();
            foreach (var i in sensorSettings)
            {
                args.sensorSettings.Add(new Tuple<int, SensorSettings>(i.Item1, new SensorSettings(i.Item2)));
            }
            args.finalFileName = finalFileName;
            args.pairValue = new List<HistoricReading>();
            foreach (var i in pairValue)
            {
                args.pairValue.Add(new HistoricReading() { probeID = i.probeID, reading = i.reading, readingNative = i.readingNative, timeOfReading = i.timeOfReading, Units = i.Units });
            }
            args.filterString = filterString;
            args.temperaturesAs = temperaturesAs;
            // One group label per sensor key, looked up through the cached GetStore; both sensors
            // of an instrument get the same label.
            args.Stores = new Dictionary<int, string>();
            foreach (var sensor in args.sensorSettings)
            {
                args.Stores.Add(sensor.Item1, GetStore(UnWrapSerialNumberFromDB(sensor.Item1).Item1));
            }

            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            selectedAgent.Generate(args, ParallelAssemblyResolve);
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var thisArgsName = args.Name.ToLowerInvariant();
            if (thisArgsName.Contains("xmlserializer"))
            {
                return null;
            }

            return null;
        }

        private string PDFDisplayTemperatureAsString(TemperatureReadingType temperaturesAs, ReadingValue value)
        {
            return PDFDisplayTemperatureAsString(temperaturesAs, value.Reading, Map(value.Units));
        }

        private TemperatureReadingType Map(ReadingValueUnitsOrSpecialEnum units)
        {
            switch (units)
            {
                case ReadingValueUnitsOrSpecialEnum.Undefined:
                    return default(TemperatureReadingType);
                case ReadingValueUnitsOrSpecialEnum.Celsius:
                    return TemperatureReadingType.Celsius;
                case ReadingValueUnitsOrSpecialEnum.Fahrenheit:
                    return TemperatureReadingType.Fahrenheit;
                case ReadingValueUnitsOrSpecialEnum.RelativeHumidityPercentage:
                    return TemperatureReadingType.RelativeHumidityPercent;
                case ReadingValueUnitsOrSpecialEnum.DigitalInput:
                    return default(TemperatureReadingType);
                case ReadingValueUnitsOrSpecialEnum.Current:
                    return default(TemperatureReadingType);
                case ReadingValueUnitsOrSpecialEnum.Voltage:
                    return default(TemperatureReadingType);
                default:
                    return default(TemperatureReadingType);
            }
        }



        private string PDFDisplayTemperatureAsString(TemperatureReadingType temperaturesAs, decimal readingNative, TemperatureReadingType units)
        {
            if (units == temperaturesAs)
            {
                return readingNative.ToString("F1") + MakePrintable(units);
            }
            if (units == TemperatureReadingType.RelativeHumidityPercent)
            {
                return readingNative.ToString("F1") + MakePrintable(units);
            }
            var answer = readingNative;

            switch (temperaturesAs)
            {
                case TemperatureReadingType.Celsius:
                    answer = (readingNative - 32.0m) / 1.8m;
                    return answer.ToString("F1") + MakePrintable(temperaturesAs);
                case TemperatureReadingType.Fahrenheit:
                    answer = readingNative * 1.8m + 32.0m;
                    return answer.ToString("F1") + MakePrintable(temperaturesAs);
                default:
                    break;
            }
            return string.Empty;
        }
        private string MakePrintableR(ReadingValueUnitsOrSpecialEnum units)
        {
            switch (units)
            {
                case ReadingValueUnitsOrSpecialEnum.Celsius:
                    return " °C";
                case ReadingValueUnitsOrSpecialEnum.Fahrenheit:
                    return " °F";
                case ReadingValueUnitsOrSpecialEnum.RelativeHumidityPercentage:
                    return " %RH";
                default:
                    return String.Empty;
            }
        }
        private string MakePrintable(TemperatureReadingType units)
        {
            switch (units)
            {
                case TemperatureReadingType.Celsius:
                    return " °C";
                case TemperatureReadingType.Fahrenheit:
                    return " °F";
                case TemperatureReadingType.RelativeHumidityPercent:
                    return " %RH";
                default:
                    return String.Empty;
            }
        }
        /// <summary>
        /// The alarm report name is the reading's .msdb path with the extension replaced, so it
        /// sits beside the .msdb file; with no sort levels the path is empty and the name stays
        /// empty.
        /// </summary>
        private string GenerateFileNameForAlarm(AutoArchiveHolder aah, SortOrderItemValuesEnum l1Sort, SortOrderItemValuesEnum l2Sort, SortOrderItemValuesEnum l3Sort)
        {
            return GenerateFileNameForReading(aah, l1Sort, l2Sort, l3Sort).Replace(".msdb", " - Alarms.pdf");
        }
        /// <summary>
        /// A reading is in alarm when its sensor's high alarm is enabled and the value is at or
        /// above the high limit, or its low alarm is enabled and the value is at or below the low
        /// limit; a reading whose sensor has no settings row is never in alarm.
        /// </summary>
        private bool IsInAlarm(List<Tuple<int, ISensorSettings>> sensorSettings, AutoArchiveHolder aah)
        {
            ISensorSettings currentSensorSettings = null;
            foreach (var j in sensorSettings)
            {
                if (j.Item1 == aah.SerialNumberAndSensorNumber)
                {
                    currentSensorSettings = j.Item2;
                    break;
                }
            }
            if (currentSensorSettings != null)
            {
                // Limits are inclusive: a reading exactly equal to the high limit counts as an
                // alarm.
                if (currentSensorSettings.HighAlarmEnabled && IsAboveOrEqualToLimit(aah.Reading, currentSensorSettings.HighLimit))
                {
                    return true;
                }
                if (currentSensorSettings.LowAlarmEnabled && IsBelowOrEqualToLimit(aah.Reading, currentSensorSettings.LowLimit))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares a reading with a low limit. Error readings always count as breaching it and
        /// audit-check readings never do, and both checks happen before any units are compared.
        /// </summary>
        private bool IsBelowOrEqualToLimit(TemperatureStorage source, ReadingValue limit)
        {
            if (source.IsError)
                return true;
            if (source.IsAuditCheck)
                return false;

            // Same units compare directly; Fahrenheit against Celsius, in either direction, is
            // converted first; any other mix, such as humidity against a Celsius limit, is treated
            // as not in alarm.
            if (UnitsMatch(source.Units, limit.Units))
                return (source.Reading <= limit.Reading);

            // Example: 50 °F converts to (50 - 32) * 5 / 9 = 10 °C, so against a 10 °C low limit
            // it is at the limit and counts as an alarm.
            if (source.Units == TemperatureReadingType.Fahrenheit && limit.Units == ReadingValueUnitsOrSpecialEnum.Celsius)
            {
                return ((((source.Reading - 32.0m) * 5.0m / 9.0m) <= limit.Reading));
            }
            else if ((source.Units == TemperatureReadingType.Celsius && limit.Units == ReadingValueUnitsOrSpecialEnum.Fahrenheit))
            {
                return ((((source.Reading * 9.0m / 5.0m) + 32.0m) <= limit.Reading));
            }
            return false;
        }

        /// <summary>
        /// Pairs each reading unit with its limit unit of the other enum; Celsius with Celsius,
        /// Fahrenheit with Fahrenheit and humidity with RelativeHumidityPercentage match,
        /// everything else does not.
        /// </summary>
        private bool UnitsMatch(TemperatureReadingType sourceUnits, ReadingValueUnitsOrSpecialEnum limitUnits)
        {
            switch (sourceUnits)
            {
                case TemperatureReadingType.Celsius:
                    if (limitUnits == ReadingValueUnitsOrSpecialEnum.Celsius)
                    {
                        return true;
                    }
                    break;
                case TemperatureReadingType.Fahrenheit:
                    if (limitUnits == ReadingValueUnitsOrSpecialEnum.Fahrenheit)
                    {
                        return true;
                    }
                    break;
                case TemperatureReadingType.RelativeHumidityPercent:
                    if (limitUnits == ReadingValueUnitsOrSpecialEnum.RelativeHumidityPercentage)
                    {
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Mirror of IsBelowOrEqualToLimit for high limits: errors count as breaching, audit checks
        /// never do, and only Celsius and Fahrenheit are converted into each other.
        /// </summary>
        private bool IsAboveOrEqualToLimit(TemperatureStorage source, ReadingValue limit)
        {
            if (source.IsError)
                return true;
            if (source.IsAuditCheck)
                return false;

            if (UnitsMatch(source.Units, limit.Units))
                return (source.Reading >= limit.Reading);

            if (source.Units == TemperatureReadingType.Fahrenheit && limit.Units == ReadingValueUnitsOrSpecialEnum.Celsius)
            {
                return ((((source.Reading - 32.0m) * 5.0m / 9.0m) >= limit.Reading));
            }
            else if ((source.Units == TemperatureReadingType.Celsius && limit.Units == ReadingValueUnitsOrSpecialEnum.Fahrenheit))
            {
                // Example: 10 °C converts to 10 * 9 / 5 + 32 = 50 °F, which equals a 50 °F high
                // limit and so counts as an alarm.
                return ((((source.Reading * 9.0m / 5.0m) + 32.0m) >= limit.Reading));
            }
            return false;
        }

        private bool IsInFilterRange(List<KeyValuePair<int, EarliestLatestStruct>> itemsToFilter, AutoArchiveHolder aah, SortOrderItemValuesEnum l1Sort, SortOrderItemValuesEnum l2Sort, SortOrderItemValuesEnum l3Sort)
        {
            return true;
        }

        /// <summary>
        /// Returns the reading's file path relative to the storage folder, one folder per sort
        /// level before the last and ".msdb" on the last, for example "Freezer\\Day 07.msdb" for
        /// Instrument then DayOfMonth.
        /// </summary>
        private string GenerateFileNameForReading(AutoArchiveHolder aah, SortOrderItemValuesEnum l1Sort, SortOrderItemValuesEnum l2Sort, SortOrderItemValuesEnum l3Sort)
        {
            int maxDepth = 0;
            // Depth counts consecutive set levels from level 1, so a NoSort level hides every
            // level after it: Instrument, NoSort, Year gives depth 1 and only the instrument name
            // is used.
            if (l1Sort != SortOrderItemValuesEnum.NoSort)
                if (l2Sort != SortOrderItemValuesEnum.NoSort)
                    if (l3Sort != SortOrderItemValuesEnum.NoSort)
                        maxDepth = 3;
                    else
                        maxDepth = 2;
                else
                    maxDepth = 1;
            else
                maxDepth = 0;

            // Depth 0 yields an empty path, which callers combine with the storage folder.
            switch (maxDepth)
            {
                case 0:
                    return string.Empty;

                case 1:
                    return BuildStub(l1Sort, aah) + ".msdb";
                case 2:
                    return BuildStub(l1Sort, aah) + "\\" + BuildStub(l2Sort, aah) + ".msdb";
                case 3:
                    return BuildStub(l1Sort, aah) + "\\" + BuildStub(l2Sort, aah) + "\\" + BuildStub(l3Sort, aah) + ".msdb";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Turns one sort level into one path segment; BuildStub throws for NoSort or an unknown
        /// value, which GenerateFileNameForReading avoids by calling it only for levels counted in
        /// the depth.
        /// </summary>
        private string BuildStub(SortOrderItemValuesEnum l1Sort, AutoArchiveHolder aah)
        {
            switch (l1Sort)
            {
                case SortOrderItemValuesEnum.Instrument:
                    return MakeSafeFileNames(GetInstrumentName(UnWrapSerialNumberFromDB((int)aah.SerialNumberAndSensorNumber).Item1));
                case SortOrderItemValuesEnum.Groups:
                    return MakeSafeFileNames(GetStore(UnWrapSerialNumberFromDB((int)aah.SerialNumberAndSensorNumber).Item1));
                case SortOrderItemValuesEnum.DayOfWeek:
                    return aah.ReadingDateTime.ToString("dddd");
                case SortOrderItemValuesEnum.DayOfMonth:
                    // Here the day of month reads "Day 07" and week levels read "Week 12", while
                    // MakeStringForPDFReport uses "07" and "week number 12" for the same levels.
                    return "Day " + aah.ReadingDateTime.ToString("dd");
                case SortOrderItemValuesEnum.Month:
                    return aah.ReadingDateTime.ToString("MMMM");
                case SortOrderItemValuesEnum.Year:
                    return aah.ReadingDateTime.Year.ToString();
                case SortOrderItemValuesEnum.WeekNumberSunday:
                    return "Week " + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(aah.ReadingDateTime, CalendarWeekRule.FirstDay, System.DayOfWeek.Sunday);
                case SortOrderItemValuesEnum.WeekNumberMonday:
                    return "Week " + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(aah.ReadingDateTime, CalendarWeekRule.FirstDay, System.DayOfWeek.Monday);
                default:
                    throw new ArgumentOutOfRangeException(nameof(l1Sort), l1Sort, null);
            }
        }

        /// <summary>
        /// Group labels per serial number; replaced with an empty dictionary at the start of every
        /// pass and guarded by locking on itself, because file names are built from parallel tasks.
        /// </summary>
        Dictionary<SerialNumber, string> storeLookup = new Dictionary<SerialNumber, string>();
        /// <summary>
        /// Returns the group configured for an instrument, or "&lt;no group&gt;" when its group is
        /// empty or the instrument is not configured. Found instruments are cached; unconfigured
        /// ones are not, so each lookup for them loads the settings again.
        /// </summary>
        private string GetStore(SerialNumber item1)
        {
            lock (storeLookup)
            {
                if (storeLookup.ContainsKey(item1))
                {
                    return storeLookup[item1];
                }

                // Settings are loaded without a callback, and only on a cache miss, so each
                // configured instrument costs one load per pass.
                AutoArchivingSettings settings = new AutoArchivingSettings(null);

                foreach (var instrument in settings.Instruments)
                {
                    if (instrument.Instrument == item1)
                    {
                        if (string.IsNullOrEmpty(instrument.Store))
                        {
                            storeLookup.Add(item1, "<no group>");
                            return storeLookup[item1];
                        }
                        else
                        {
                            storeLookup.Add(item1, instrument.Store);
                            return storeLookup[item1];
                        }
                    }
                }

                return "<no group>";
            }
        }

        /// <summary>
        /// Concurrent because names are requested from the parallel stages; cleared at the start of
        /// each pass.
        /// </summary>
        ConcurrentDictionary<SerialNumber, string> cacheInstrumentNames = new ConcurrentDictionary<SerialNumber, string>();
        /// <summary>
        /// Returns the host name followed by the prefixed serial in parentheses, such as "Freezer
        /// (prefixed serial)", so instruments with equal names still get separate folders. Without
        /// a name delegate only the prefixed serial is returned, and that result is not cached.
        /// </summary>
        private string GetInstrumentName(SerialNumber item1)
        {
            string ret;
            if (cacheInstrumentNames.TryGetValue(item1, out ret))
                return ret;

            if (getInstrumentNameDelegate != null)
            {
                var value = getInstrumentNameDelegate(item1) + " (" + item1.ToStringWithPrefix() + ")";
                cacheInstrumentNames[item1] = value;
                return value;
            }

            return item1.ToStringWithPrefix();
        }

        /// <summary>
        /// Memo of already-cleaned names, kept for the object's lifetime and not cleared between
        /// passes.
        /// </summary>
        Dictionary<string, string> MakeSafeFileNameResult = new Dictionary<string, string>();
        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars reports with an underscore,
        /// so on Windows "Walk-in: A" becomes "Walk-in_ A"; that includes backslashes, so a name
        /// cannot add extra folder levels.
        /// </summary>
        private string MakeSafeFileNames(string value)
        {
            if (MakeSafeFileNameResult.ContainsKey(value))
                return MakeSafeFileNameResult[value];
            char[] invalids = System.IO.Path.GetInvalidFileNameChars();
            string final = new string(value.Select(c => invalids.Contains(c) ? '_' : c)
                  .ToArray());
            MakeSafeFileNameResult[value] = final;
            return final;
        }

        public void Acknowledgment(object sender, PacketBaseEventArgs<AcknowledgementPacket> e)
        {
        }

        /// <summary>
        /// Handler for broadcast packets: stores each reading dated after 2010, tracks the earliest
        /// and latest of them, then queues both sensors of the instrument for the next pass and
        /// stamps the time the broadcast was received.
        /// </summary>
        public void Broadcast(object sender, PacketBaseEventArgs<BroadcastInformationPacket> e)
        {
            DateTime earliest = DateTime.MaxValue;
            DateTime latest = DateTime.MinValue;
            // Readings are keyed by the instrument serial here and by each reading's own sensor
            // inside WriteReading.
            var sn = new SerialNumber(e.Source.SerialNumber, 0);

            foreach (var reading in e.Source.Readings)
            {
                // Readings with a year of 2010 or earlier are neither stored nor counted toward
                // the time range.
                if (reading.Time.Year > 2010)
                {
                    if (reading.Time > latest)
                        latest = reading.Time;
                    if (reading.Time < earliest)
                        earliest = reading.Time;
                    WriteReading(reading, sn);
                }
            } //end foreach reading
            // Called even when no reading passed the year check; the entries then carry earliest =
            // MaxValue and latest = MinValue, which later merges replace with any real times.
            UpdateEarliestLatestForSerial(sn, earliest, latest);
            this.lastReceivedBroadcastReadings?.SetValue(sn.ToStringWithPrefix(), DateTime.UtcNow.Ticks, RegistryValueKind.QWord);
        }

        /// <summary>
        /// Handler for device information packets: stores the limits, alarm flags, name, trim and
        /// sensor type for both sensors through UpdateSensorInformation, with limits and trim
        /// converted via ToDegreesCForStudio, replacing any earlier row for each sensor.
        /// </summary>
        public void DeviceInformation(object sender, PacketBaseEventArgs<GetDeviceInformationPacket> e)
        {
            UpdateSensorInformation(
                new SerialNumber(e.Source.SerialNumber, 0),
                SensorSource.Sensor1,
                e.Source.Sensor1HighLimit.ToDegreesCForStudio(),
                e.Source.Sensor1LowLimit.ToDegreesCForStudio(),
                !e.Source.InstrumentSettings.HasFlag(InstrumentSettings.Sensor1HighAlarmDisabled),
                !e.Source.InstrumentSettings.HasFlag(InstrumentSettings.Sensor1LowAlarmDisabled),
                e.Source.Sensor1Name, e.Source.Sensor1Trim.ToDegreesCForStudio(),
                e.Source.Sensor1TrimSetAt, e.Source.SensorTypes.Sensor1
                );
            UpdateSensorInformation(
                new SerialNumber(e.Source.SerialNumber, 0),
                SensorSource.Sensor2,
                e.Source.Sensor2HighLimit.ToDegreesCForStudio(),
                e.Source.Sensor2LowLimit.ToDegreesCForStudio(),
                !e.Source.InstrumentSettings.HasFlag(InstrumentSettings.Sensor2HighAlarmDisabled),
                !e.Source.InstrumentSettings.HasFlag(InstrumentSettings.Sensor2LowAlarmDisabled),
                e.Source.Sensor2Name,
                e.Source.Sensor2Trim.ToDegreesCForStudio(),
                e.Source.Sensor2TrimSetAt, e.Source.SensorTypes.Sensor2
                );

        }

        /// <summary>
        /// Handler for downloaded saved readings; same filtering and queueing as Broadcast, except
        /// the receipt time is stamped before the readings are written.
        /// </summary>
        public void SavedReading(object sender, PacketBaseEventArgs<SavedReadingsPacket> e)
        {
            DateTime earliest = DateTime.MaxValue;
            DateTime latest = DateTime.MinValue;
            var sn = new SerialNumber(e.Source.SerialNumber, 0);
            this.lastReceivedSavedReadings?.SetValue(sn.ToStringWithPrefix(), DateTime.UtcNow.Ticks, RegistryValueKind.QWord);
            foreach (var reading in e.Source.Reading)
            {
                if (reading.Time.Year > 2010)
                {
                    if (reading.Time > latest)
                        latest = reading.Time;
                    if (reading.Time < earliest)
                        earliest = reading.Time;
                    WriteReading(reading, sn);
                }
            } //end foreach reading
            UpdateEarliestLatestForSerial(sn, earliest, latest);
        }

        /// <summary>
        /// Widens the pending time range for both sensor keys of an instrument, or creates entries
        /// when none exist. For example an entry covering 09:00 to 10:00 merged with 08:30 to 09:30
        /// becomes 08:30 to 10:00.
        /// </summary>
        private void UpdateEarliestLatestForSerial(SerialNumber sn, DateTime earliest, DateTime latest)
        {
            lock (listOfInformationToGenerateAutoArchiveFor)
            {
                EarliestLatestStruct temp;
                int WrappedSerialNumber = WrapSerialSensorForDB(sn, SensorSource.Sensor1);
                // EarliestLatestStruct is a value type, so TryGetValue returns a copy; the changed
                // copy has to be stored back into the dictionary or the merge would be lost.
                if (listOfInformationToGenerateAutoArchiveFor.TryGetValue(WrappedSerialNumber, out temp))
                {
                    if (earliest < temp.earliest)
                        temp.earliest = earliest;
                    if (latest > temp.latest)
                        temp.latest = latest;
                    listOfInformationToGenerateAutoArchiveFor[WrappedSerialNumber] = temp;
                }
                else
                    listOfInformationToGenerateAutoArchiveFor[WrappedSerialNumber] = new EarliestLatestStruct() { earliest = earliest, latest = latest };

                WrappedSerialNumber = WrapSerialSensorForDB(sn, SensorSource.Sensor2);
                if (listOfInformationToGenerateAutoArchiveFor.TryGetValue(WrappedSerialNumber, out temp))
                {
                    if (earliest < temp.earliest)
                        temp.earliest = earliest;
                    if (latest > temp.latest)
                        temp.latest = latest;

                    listOfInformationToGenerateAutoArchiveFor[WrappedSerialNumber] = temp;
                }
                else
                    listOfInformationToGenerateAutoArchiveFor[WrappedSerialNumber] = new EarliestLatestStruct() { earliest = earliest, latest = latest };
            }
        }

        /// <summary>
        /// Earliest and latest reading times queued for one sensor key; copied by value when read
        /// from the pending dictionary.
        /// </summary>
        public struct EarliestLatestStruct
        {
            public DateTime earliest;
            public DateTime latest;
        }

        /// <summary>
        /// Stores one reading under its instrument and sensor key with up to three attempts; an
        /// insert that throws ObjectDisposedException or SQLiteException is followed by a 100 ms
        /// pause before the next attempt, and after three failures the reading is dropped silently.
        /// </summary>
        private void WriteReading(StoredLoggerReading reading, SerialNumber serial)
        {
            // Counted before the insert, so readings ignored as duplicates or dropped after failed
            // attempts still count toward the 50-reading trigger.
            Interlocked.Increment(ref ReadingsSinceLastAutoArchive);
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    if (this.InsertReadingsCommand != null)
                    {
                        // The prepared command is shared, so its parameters are cleared and
                        // re-added for each reading before running it.
                        InsertReadingsCommand.Parameters.Clear();
                        InsertReadingsCommand.Parameters.Add(new SQLiteParameter("@Serial", WrapSerialSensorForDB(serial, reading.Sensor)));
                        InsertReadingsCommand.Parameters.Add(new SQLiteParameter("@Reading", reading.Temperature.Reading));
                        InsertReadingsCommand.Parameters.Add(new SQLiteParameter("@ReadingType", MakeSingleChar(reading.Temperature.Units)));
                        InsertReadingsCommand.Parameters.Add(new SQLiteParameter("@RDT", reading.Time));
                        InsertReadingsCommand.ExecuteNonQuery();
                        break;
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SQLiteException)
                {
                }
                // Reached only when the insert did not complete, including when the command is
                // already null after Dispose, which leads to three 100 ms pauses before returning.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Single-letter unit code for storage; MakeTRT in AutoArchiveHolder reads the same letters
        /// back, and anything not Celsius, Fahrenheit or humidity is written as "C".
        /// </summary>
        private string MakeSingleChar(TemperatureReadingType temperatureUnits)
        {
            switch (temperatureUnits)
            {
                case TemperatureReadingType.Celsius:
                    return "C";
                case TemperatureReadingType.Fahrenheit:
                    return "F";
                case TemperatureReadingType.RelativeHumidityPercent:
                    return "H";
                default:
                    return "C";
            }
        }

        /// <summary>
        /// Runs one last archive pass and waits for it, then disposes the worker, commands, timer,
        /// connection and registry keys, setting each field to null so a second call skips them.
        /// </summary>
        public void Dispose()
        {
            // The final pass is still subject to the throttle checks in GenerateAutoArchiveFiles2
            // unless forceWriteAll is set, so it may end without writing anything.
            if (!bw.IsBusy)
            {
                Trace.WriteLine("Triggering AutoArchive file output for dispose");
                bw.RunWorkerAsync();
            }
            // IsBusy is cleared only when the worker's completion callback runs through the
            // synchronization context captured by RunWorkerAsync; on a UI thread that callback
            // arrives as a posted message, so DoEvents lets it run and lets this loop end.
            while (bw.IsBusy)
            {
                System.Threading.Thread.Sleep(0);
                System.Threading.Thread.Sleep(10);
                System.Windows.Forms.Application.DoEvents();
            }//Let it continue it's last auto file then stop, it shouldn't be long.

            if (bw != null)
            {
                bw.Dispose();
                bw = null;
            }

            if (this.InsertSensorInformationCommand != null)
            {
                InsertSensorInformationCommand.Dispose();
                InsertSensorInformationCommand = null;
            }

            if (CheckIfDownloadNeededTimer != null)
            {
                CheckIfDownloadNeededTimer.Dispose();
                CheckIfDownloadNeededTimer = null;
            }

            if (InsertReadingsCommand != null)
            {
                InsertReadingsCommand.Dispose();
                InsertReadingsCommand = null;
            }

            // Closed after the insert commands are disposed and after the pass has finished, so no
            // in-progress query of this object's own work is still using it.
            if (dbConnection != null)
            {
                dbConnection.Close();
                dbConnection.Dispose();
                dbConnection = null;
            }
            if (thermaWiFiCoreKey != null)
            {
                thermaWiFiCoreKey.Dispose();
                thermaWiFiCoreKey = null;
            }
            if (lastRequestedDownloadKey != null)
            {
                lastRequestedDownloadKey.Dispose();
                lastRequestedDownloadKey = null;
            }

            if (this.lastReceivedSavedReadings != null)
            {
                this.lastReceivedSavedReadings.Dispose();
                this.lastReceivedSavedReadings = null;
            }

            if (this.lastReceivedBroadcastReadings != null)
            {
                this.lastReceivedBroadcastReadings.Dispose();
                this.lastReceivedBroadcastReadings = null;
            }
        }

        /// <summary>
        /// Writes or replaces the settings row for one sensor of an instrument; the two alarm flags
        /// are stored as given, and AAReturing later reads them back negated as the enabled flags.
        /// Does nothing after Dispose has cleared the command.
        /// </summary>
        public void UpdateSensorInformation(SerialNumber sn, SensorSource source, decimal HighLimitInC, decimal lowLimitInC, bool HighAlarmDisabled, bool LowAlarmDisabled, string inputName, decimal ReadingTrim, DateTime ReadingTrimSetAt, BaseSensorTypes st)
        {
            if (this.InsertSensorInformationCommand != null)
            {
                InsertSensorInformationCommand.Parameters.Clear();
                // The row key is the packed serial-and-sensor integer, the same value Readings
                // rows use, which is what lets readings and settings be joined in memory.
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@SerialNumberAndSensorNumber", WrapSerialSensorForDB(sn, source)));
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@HighLimitInC", HighLimitInC));
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@LowLimitInC", lowLimitInC));
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@HighAlarmDisabled", HighAlarmDisabled));
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@LowAlarmDisabled", LowAlarmDisabled));
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@SensorType", (int)st));
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@InputName", inputName));
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@ReadingTrim", ReadingTrim));
                InsertSensorInformationCommand.Parameters.Add(new SQLiteParameter("@ReadingTrimSetAt", ReadingTrimSetAt));
                InsertSensorInformationCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Packs serial year offset, week, sequence and sensor into one integer using the four bit
        /// sections below. Example: year 2018, week 12, sequence 345, sensor 1 gives 3 + 12 * 128 +
        /// 345 * 8192 + 1 * 134217728 = 137045507.
        /// </summary>
        public static int WrapSerialSensorForDB(SerialNumber sn, SensorSource source)
        {
            BitVector32 sens = new BitVector32();

            // The year is stored as an offset from 2015 in a field that holds 0 to 99 as sized by
            // its section.
            sens[snSectionYear] = sn.Year - 2015;
            sens[snSectionWeek] = sn.WeekNumber;
            sens[snSectionSerial] = sn.SequenceNumber;
            // Any source other than Sensor1 is stored as sensor 2.
            sens[snSectionSensor] = (source == SensorSource.Sensor1) ? 1 : 2;
            return sens.Data;
        }

        /// <summary>
        /// Reverses WrapSerialSensorForDB: reads the four sections back, rebuilds the serial number
        /// and picks Sensor2 only when the sensor field is 2, otherwise Sensor1. A new object is
        /// returned on every call.
        /// </summary>
        public static Tuple<SerialNumber, SensorSource> UnWrapSerialNumberFromDB(int data)
        {
            BitVector32 sens = new BitVector32(data);
            int year = sens[snSectionYear];
            int week = sens[snSectionWeek];
            int sequence = sens[snSectionSerial];
            // Year fields above 84 are reduced by 95 before 2015 is added, so a stored 90 gives
            // 2010 and a stored 84 gives 2099.
            if (year > 84)
            {
                year = year - 95;
            }
            var sn = new SerialNumber()
            {
                SequenceNumber = sequence,
                WeekNumber = week,
                Year = year + 2015
            };
            return new Tuple<SerialNumber, SensorSource>(sn, sens[snSectionSensor] == 2 ? SensorSource.Sensor2 : SensorSource.Sensor1);
        }

        /// <summary>
        /// Total number of stored readings; SQLite returns count(*) as a 64-bit integer, which is
        /// what the cast expects.
        /// </summary>
        public long GetNumberOfReadingsArchived()
        {
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT count(*) FROM Readings", dbConnection))
            {
                var ret = cmd.ExecuteScalar();
                return (long)ret;
            }
        }

        /// <summary>
        /// Section sizes come from the maximum values: 99 needs 7 bits, 52 needs 6, 9999 needs 14
        /// and 4 needs 3, so the sections sit at bit offsets 0, 7, 13 and 27 and the packed key
        /// uses 30 bits, keeping it positive in an int.
        /// </summary>
        public static BitVector32.Section snSectionYear = BitVector32.CreateSection(99);
        public static BitVector32.Section snSectionWeek = BitVector32.CreateSection(52, snSectionYear);
        public static BitVector32.Section snSectionSerial = BitVector32.CreateSection(9999, snSectionWeek);
        public static BitVector32.Section snSectionSensor = BitVector32.CreateSection(4, snSectionSerial);
        /// <summary>
        /// Sensor settings rebuilt from a SensorInformation row selected in the standard column
        /// order: key, high limit, low limit, high flag, low flag, type, name, trim, trim time.
        /// Alarms are never latching and have no delays here.
        /// </summary>
        internal class AAReturing : ISensorSettings
        {
            public AAReturing(DbDataRecord record)
            {
                var type = BaseSensorTypes.RH;
                // The sensor type is read only when the record has more than five columns;
                // otherwise RH is assumed.
                if (record.FieldCount > 5)
                {
                    type = (BaseSensorTypes)record.GetInt64(5);
                }
                this.SensorType = type;
                this.InputEnabled = true;
                this.SensorName = record.GetString(6);
                // The stored flags are negated into the enabled flags, so a stored true means that
                // alarm is not checked by IsInAlarm.
                this.HighAlarmEnabled = !record.GetBoolean(3);
                this.LowAlarmEnabled = !record.GetBoolean(4);
                // RHPro limits are read as relative humidity and every other type as Celsius,
                // which is what UnitsMatch compares readings against.
                if (type == BaseSensorTypes.RHPro)
                {
                    this.HighLimit = new ReadingValue(ReadingValueUnitsOrSpecialEnum.RelativeHumidityPercentage, record.GetDecimal(1));
                    this.LowLimit = new ReadingValue(ReadingValueUnitsOrSpecialEnum.RelativeHumidityPercentage, record.GetDecimal(2));
                }
                else
                {
                    this.HighLimit = new ReadingValue(ReadingValueUnitsOrSpecialEnum.Celsius, record.GetDecimal(1));
                    this.LowLimit = new ReadingValue(ReadingValueUnitsOrSpecialEnum.Celsius, record.GetDecimal(2));
                }
                this.AlarmIsLatching = false;
                this.ThisLogAlarmDelay = TimeSpan.Zero;
                this.ThisTimeAlarmDelay = TimeSpan.Zero;
            }

            public BaseSensorTypes SensorType { get; }
            public bool InputEnabled { get; }
            public string SensorName { get; }
            public bool HighAlarmEnabled { get; }
            public bool LowAlarmEnabled { get; }
            public ReadingValue HighLimit { get; }
            public ReadingValue LowLimit { get; }
            public bool AlarmIsLatching { get; }
            public TimeSpan ThisLogAlarmDelay { get; }
            public TimeSpan ThisTimeAlarmDelay { get; }
        }

        /// <summary>
        /// Per-sensor settings the host supplies for an instrument; EnsureEntryINDB copies the
        /// Sensor1 and Sensor2 groups into SensorInformation rows when they are missing.
        /// </summary>
        public interface IGetDeviceInformationReturn
        {
            decimal Sensor1HighLimitInC { get; }
            decimal Sensor1LowLimitInC { get; }
            bool Sensor1HighAlarmDisabled { get; }
            bool Sensor1LowAlarmDisabled { get; }
            string Sensor1Name { get; }
            decimal Sensor1ReadingTrim { get; }
            DateTime Sensor1ReadingTrimSetAt { get; }
            BaseSensorTypes Sensor1BaseSensorType { get; }
            decimal Sensor2HighLimitInC { get; }
            decimal Sensor2LowLimitInC { get; }
            bool Sensor2HighAlarmDisabled { get; }
            bool Sensor2LowAlarmDisabled { get; }
            string Sensor2Name { get; }
            decimal Sensor2ReadingTrim { get; }
            DateTime Sensor2ReadingTrimSetAt { get; }
            BaseSensorTypes Sensor2BaseSensorType { get; }
        }
    }
}
