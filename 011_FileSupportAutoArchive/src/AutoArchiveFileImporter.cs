/*
 * Imports an SQLite database of archived sensor readings into the host as a read-only file type.
 * InitialiseExtensionAsync must run first: it stores the host and registers the "db" type, and
 * OpenFile later hands its results to that host. OpenFile tries up to three passwords in turn:
 * none, a per-user key kept in the Windows registry, then one typed by the user. It then loads the
 * sensor settings keyed by decoded serial number and converts each reading row with
 * MakeAutoArchiveDataRecord. Readings outside a fixed date window are dropped, and every save path
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.ExtensionClasses;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using ReadingType = TORLANOR.ThermaDataStudio.Extension.ReadingHandler.ReadingType;

namespace FileSupport.AutoArchive
{
    [ExcludeFromCodeCoverage]
    public class AutoArchiveFileImporter : ExtensionBase, IFileSupportExtension
    {
        /// <summary>
        /// Stays null until InitialiseExtensionAsync succeeds, so OpenFile must not be called
        /// before it.
        /// </summary>
        private IFileSupportExtensionHost _host;
        private readonly List<SupportedFileTypes> _fileTypes = new List<SupportedFileTypes>();
        /// <summary>
        /// Each section is sized to hold its maximum value, so year takes 7 bits, week 6, serial 14
        /// and sensor 3, packed from the lowest bit upward in the order they are chained.
        /// </summary>
        public static BitVector32.Section snSectionYear = BitVector32.CreateSection(99);    // Year = 2 digits (01-99) 
        public static BitVector32.Section snSectionWeek = BitVector32.CreateSection(52, snSectionYear);    // Week of year (0-52)
        public static BitVector32.Section snSectionSerial = BitVector32.CreateSection(9999, snSectionWeek);  // Serial Number 0-9999
        public static BitVector32.Section snSectionSensor = BitVector32.CreateSection(4, snSectionSerial);    // Sensor type 0/1/2

        public AutoArchiveFileImporter(ILoggerFactory loggerFactory, IConfiguration configuration, IDisplayFormat displayFormat, BuildType build)
            : base(loggerFactory, configuration, displayFormat, build)
        {
            // Early bind linker tracing *** DO NOT REMOVE
            Trace.WriteLine(typeof(RegistryKey).ToString());
            Trace.WriteLine(typeof(DataProtectionScope).ToString());
        }

        

        public override Task InitialiseExtensionAsync(IStudioExtensionHost host)
        {
            // Any host that does not implement the file-support interface is rejected with
            // NotSupportedException.
            _host = host as IFileSupportExtensionHost;
            if (_host == null)
            {
                throw new NotSupportedException();
            }
            _fileTypes.Add(new SupportedFileTypes {CanRead = true, CanWrite = false, Description = "Auto-Archive Database Files", Extension = "db"});
            // Task.Delay(0) returns an already completed task.
            return Task.Delay(0);
        }
        
        public override Task ExecuteSearchHintAsync(Guid hintID)
        {
            return Task.Delay(0);
        }
        
        public override int GetHelpWeighting(BuildType audience)
        {
            return 1000;
        }

        protected override void Dispose(bool disposing)
        {
            // do nothing
        }

        /// <summary>
        /// The year, week and serial fields are decoded into a "D" key plus a two-digit year,
        /// two-digit week and four-digit serial. For example, year 3, week 12, serial 45 and sensor
        /// field 2 give "D18120045" with SensorNumber.Sensor.
        /// </summary>
        public static SerialKey UnWrapSerialNumberFromDB(int data)
        {
            BitVector32 wrappedData = new BitVector32(data);
            int year = wrappedData[snSectionYear];
            int week = wrappedData[snSectionWeek];
            int sn = wrappedData[snSectionSerial];
            // workaround for year streap from 20 to 21 when we change year in 2018, but ThermaView still uses 20
            if (year > 84)
            {
                // A raw year of 97 becomes 2, which is printed as "17".
                year = year - 95;
            }
            SensorNumber sensor = SensorNumber.Logger;
            // Any sensor field value other than 2 leaves the key as a logger.
            if (wrappedData[snSectionSensor] == 2)
            {
                sensor = SensorNumber.Sensor;
            }
            if (year > 50)
            {
                // Years from 51 to 84 collapse to 0 and are printed as "15".
                year = 0;
            }
            return new SerialKey("D" + (year + 15).ToString("00") + week.ToString("00") + sn.ToString("0000"), sensor);
        }
        
        public bool SaveFile(Guid documentID, SaveAsOptionsPageResult saveOptions)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Saving is unsupported, which matches CanWrite = false in the registered file type.
        /// </summary>
        public SaveAsOptionsPageResult ShowSaveAsOptionsPage(IntPtr windowHandle, Guid documentID, string fileExtension, DateTime startTime, DateTime endTime, SaveAsOptionsPageResult currentResult)
        {
            throw new NotSupportedException();
        }
        public IReadOnlyList<SupportedFileTypes> SupportedFileTypes => _fileTypes;

        /// <summary>
        /// Returns the Base64 text of a 16-byte key held DPAPI-protected under the current user's
        /// registry, creating and storing a new random key on first use. On other platforms it
        /// returns an empty string, so OpenFile's second attempt repeats the password-less one.
        /// </summary>
        private string GetDBPassword()
        {
            string result;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                bool storedPassword = false;
                using (RegistryKey registry = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi"))
                {
                    // The empty default makes a missing value fail the length check below, so a
                    // new key is generated.
                    byte[] keyData = (byte[])registry.GetValue("AutoArchiveKey", new byte[0]);
                    if (keyData != null && keyData.Length > 1)
                    {
                        // An Unprotect failure is not caught here and propagates out of OpenFile.
                        keyData = ProtectedData.Unprotect(keyData, null, DataProtectionScope.CurrentUser);
                        storedPassword = true;
                    }
                    if (!storedPassword)
                    {
                        Guid newKeyValue = Guid.NewGuid();
                        keyData = newKeyValue.ToByteArray();
                        registry.SetValue("AutoArchiveKey", ProtectedData.Protect(keyData, null, DataProtectionScope.CurrentUser), RegistryValueKind.Binary);
                    }
                    result = Convert.ToBase64String(keyData);
                }
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }
        
        /// <summary>
        /// Returns an open read-only connection, or null if any step throws, whether from a missing
        /// file, a wrong password or a non-database file.
        /// </summary>
        private SQLiteConnection AttemptOpenDB(string filename, string password)
        {
            try
            {
                SQLiteConnectionStringBuilder csb = new SQLiteConnectionStringBuilder();
                csb.FailIfMissing = false;
                // An empty password means none: the SQLCipher library behind the provider would
                // otherwise key the connection with an empty passphrase and fail on a plain file.
                if (!string.IsNullOrEmpty(password))
                {
                    csb.Password = password;
                }
                csb.DataSource = filename;
                csb.ReadOnly = true;
                // This later assignment overrides the earlier false, so a missing file throws and
                // yields null rather than creating a database.
                csb.FailIfMissing = true;
                SQLiteConnection cnDB = new SQLiteConnection(csb.ToString());
                cnDB.Open();
                // Forcing a read of the schema makes a wrong key surface here, inside the try,
                // rather than at the first real query.
                new SQLiteCommand("SELECT name FROM sqlite_master WHERE name='Readings'", cnDB).ExecuteNonQuery();
                return cnDB;
                    
            }
            catch (Exception)
            {
                return null;
            }
            
        }

        public bool OpenFile(Guid documentID, string filename, DateTimeOffset earliest, DateTimeOffset latest)
        {
            // try to open the file with no password - if that fails start looking for passwords to try
            SQLiteConnection cnDB = AttemptOpenDB(filename, string.Empty);
            if (cnDB == null)
            {
                cnDB = AttemptOpenDB(filename, GetDBPassword());
            }

            if (cnDB == null)
            {
                // A cancelled or empty prompt skips the third attempt, and OpenFile returns false.
                string pw = Interaction.InputBox("Please provide Auto-Archive DBs password string", "");
                if (!string.IsNullOrEmpty(pw))
                {
                    cnDB = AttemptOpenDB(filename, pw);
                }
            }

            if (cnDB == null)
            {
                return false;
            }
            List<HistoricReading> records = new List<HistoricReading>();

            Dictionary<SerialKey, ISensorSettings> sensors = new Dictionary<SerialKey, ISensorSettings>();
            using (SQLiteCommand cmSelectSensors = new SQLiteCommand("SELECT SerialNumberAndSensorNumber, HighLimitInC, LowLimitInC, HighAlarmDisabled, LowAlarmDisabled, SensorType, InputName, ReadingTrim, ReadingTrimSetAt FROM SensorInformation", cnDB))
            {
                foreach (DbDataRecord record in cmSelectSensors.ExecuteReader())
                {
                    // Dictionary.Add throws on two rows that decode to equal keys, and this is not
                    // caught, so OpenFile stops at that point.
                    sensors.Add(UnWrapSerialNumberFromDB((int) record.GetInt64(0)), new AAReturing(record));
                }
            }

            // The local offset is taken once, for the current moment, and added to every reading.
            // For a machine at UTC+1 each stored UTC time gains one hour, whatever the season of
            // the reading.
            TimeSpan aADBOffsetHours = (DateTime.Now - DateTime.UtcNow);
            using (SQLiteCommand cm = new SQLiteCommand("SELECT SerialNumberAndSensorNumber, Reading, ReadingType, ReadingDateTime FROM Readings", cnDB))
            {
                foreach (DbDataRecord record in cm.ExecuteReader())
                {
                    HistoricReading dblogRecord = null;
                    try
                    {
                        // Only InvalidCastException drops a row silently; any other exception ends
                        // the import.
                        dblogRecord = record.MakeAutoArchiveDataRecord(aADBOffsetHours, sensors);
                    }
                    catch (InvalidCastException)
                    {
                    }

                    if (dblogRecord != null)
                    {
                        // Both bounds are exclusive: a reading must fall after 1 January 2017
                        // 12:00 UTC and before 12:00 UTC one year after today. Readings kept at
                        // placeholder dates of 2000 or earlier are therefore dropped.
                        DateTimeOffset ceiling = new DateTimeOffset(DateTimeOffset.UtcNow.Date.AddYears(1).AddHours(12), TimeSpan.Zero);
                        DateTimeOffset floor = new DateTimeOffset(2017, 1, 1, 12, 0, 0, TimeSpan.Zero);
                        if (dblogRecord.DateTimeOffset < ceiling && dblogRecord.DateTimeOffset > floor)
                        {
                            records.Add(dblogRecord);
                        }
                    }
                }
            }
            // All accepted readings are handed to the host in one call, together with every sensor
            // read, including sensors with no accepted readings.
            _host.AddReadingsToDocument(documentID, records, sensors);
            return true;
        }

        public override byte[] GetHelpFile(BuildType audience)
        {
            return new byte[0];
        }

        public override string GetFAQContent(BuildType audience)
        {
            return string.Empty;
        }
    }
}
