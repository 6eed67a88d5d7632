using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.Tests.P034;
using TORLANOR.ThermaDataWiFi.AutoArchiving.Common;
using TORLANOR.WifiLogger.Packets;
using TORLANOR.WifiLogger.Types;
using IOptionsPage = TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage;
using SensorSource = TORLANOR.WifiLogger.Types.TemperatureStorage.SensorSource;

namespace TORLANOR.ThermaDataStudio.Tests.P033
{
    /// <summary>The host as auto-archive sees it: it records the files it is asked to create.</summary>
    internal class AutoArchiveTestHost : IMSDataSourceHost8
    {
        public readonly List<Tuple<string, IList<IHistoricReading>, IList<Tuple<int, ISensorSettings>>>> Files = new List<Tuple<string, IList<IHistoricReading>, IList<Tuple<int, ISensorSettings>>>>();

        public bool CreateFileFromAutoArchive(string filename, IList<IHistoricReading> readings, IList<Tuple<int, ISensorSettings>> sensorInformation)
        {
            lock (Files)
                Files.Add(Tuple.Create(filename, readings, sensorInformation));
            return true;
        }

        public event EventHandler<DisplayFormatEventArgs> ApplicationWideDisplayFormatChanged;
        public IMSReadingFormat RequestDisplayFormat() => null;
        public IMSReadingFormat2 RequestDisplayFormat2() => null;
        public IntPtr GetHandle() => IntPtr.Zero;
        public long GetOptionsGradientColour() => 0;
        public int SignalNewProbeType(string typeName, MemoryStream probeImage, int maximumNoDecimalPlaces, bool isGuaranteedSimultaneous, bool viewerMayAlterName, bool viewerMayAlterAlarmLimits, bool viewerMayAlterTrim, decimal highestLegalValue, decimal lowestLegalValue) => 0;
        public int SignalProbeAddition(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass) => 0;
        public void SignalProbeRemoval(int probeID) { }
        public void SignalNewReading(decimal reading, DateTime time, int probeID) { }
        public void UpdateProbeName(int probeID, string name) { }
        public void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate) { }
        public void MassAddHistoricDataNewFile(IList<IHistoricReading> readings, string fileName, string additionalInformation) { }
        public void UpdateProgress(bool showProgress, int position, int maximum) { }
        public bool IsAnTORLANORBuild() => true;
        public void SignalBatteryLevel(int probeID, int batteryLevel) { }
        public void SignalSignalStrength(int probeID, int signalStrength) { }
        public string GetEmailSummaryString() => "Email alerts off";
        public List<IOptionsPage> GetEmailOptions() => new List<IOptionsPage>();
        public void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text) { }
    }

    /// <summary>
    /// Auto-archive on a fresh database under a temporary data folder, with the ThermaWifi registry
    /// key cleared; the host's three-argument CreateFileFromAutoArchive takes the archive's file
    /// delegate (the probe types have no place there).
    /// </summary>
    internal sealed class AutoArchiveRig : IDisposable
    {
        public const string WifiKey = "Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi";
        public static readonly byte[] Serial = { 0x24, 0x07, 0x00, 0x42 };
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "p033-" + Guid.NewGuid().ToString("N"));
        public readonly AutoArchiveTestHost Host = new AutoArchiveTestHost();
        public readonly List<SerialNumber> DownloadsRequested = new List<SerialNumber>();
        public AutoArchiving Archive;

        /// <summary>
        /// The registry is set before the archive opens its keys (under mono, disposing a writable
        /// handle closes the other handles of the same key).
        /// </summary>
        public AutoArchiveRig(Action<RegistryKey> setup, params string[] archivedInstruments)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
            Clear(WifiKey);
            using (var key = Registry.CurrentUser.CreateSubKey(WifiKey))
            {
                key.SetValue("StorageDirectory", Path.Combine(Folder, "archive"));
                key.SetValue("Level1Sort", (int)SortOrderItemValuesEnum.Year);
                key.SetValue("Level2Sort", (int)SortOrderItemValuesEnum.Instrument);
                setup?.Invoke(key);
            }
            using (var key = Registry.CurrentUser.CreateSubKey(WifiKey + "\\AutoArchive\\Instruments"))
                foreach (var sn in archivedInstruments)
                    key.SetValue(sn, "Chillers");
            Archive = new AutoArchiving(sn => DownloadsRequested.Add(sn),
                (file, readings, sensors, types) => Host.CreateFileFromAutoArchive(file, readings, sensors),
                sn => null, () => TemperatureReadingType.DegreesC, sn => "Walk-in " + sn.SequenceNumber);
        }

        /// <summary>Empties the key and its subkeys (mono's registry can't reopen a deleted key in the same process).</summary>
        static void Clear(string path)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(path))
            {
                foreach (var name in key.GetValueNames())
                    key.DeleteValue(name);
                foreach (var sub in key.GetSubKeyNames())
                    Clear(path + "\\" + sub);
            }
        }

        public static BroadcastInformationPacket Broadcast(byte[] serial, params byte[][] readings)
        {
            var bytes = new byte[56 + 7 * readings.Length];
            bytes[0] = 3;
            bytes[1] = (byte)readings.Length;
            for (int i = 0; i < readings.Length; i++)
                readings[i].CopyTo(bytes, 56 + 7 * i);
            return new BroadcastInformationPacket(bytes) { SerialNumber = serial };
        }

        public static SavedReadingsPacket Saved(byte[] serial, params byte[][] readings)
        {
            var bytes = new byte[21 + 7 * readings.Length];
            bytes[0] = 4;
            bytes[3] = (byte)readings.Length;
            for (int i = 0; i < readings.Length; i++)
                readings[i].CopyTo(bytes, 21 + 7 * i);
            return new SavedReadingsPacket(bytes) { SerialNumber = serial };
        }

        public static byte[] C(DateTime time, decimal value, SensorSource sensor = SensorSource.Sensor1)
        {
            return PacketRoundTripTests.Reading(time, value, TemperatureReadingType.DegreesC, sensor);
        }

        /// <summary>Sensor 1: 2 to 8 °C with both alarms on; sensor 2: humidity, alarms off.</summary>
        public static GetDeviceInformationPacket DeviceInformation(byte[] serial)
        {
            return new GetDeviceInformationPacket
            {
                SerialNumber = serial,
                InstrumentSettings = InstrumentSettings.Sensor1HighAlarmEnabled | InstrumentSettings.Sensor1LowAlarmEnabled,
                SensorTypes = new SensorTypes { Sensor1 = BaseSensorTypes.ExternalThermistorConnector, Sensor2 = BaseSensorTypes.HumidtyHumidity },
                Sensor1Name = "Probe", Sensor2Name = "Humidity",
                Sensor1HighLimit = new TemperatureStorage(TemperatureReadingType.DegreesC, 8m),
                Sensor1LowLimit = new TemperatureStorage(TemperatureReadingType.DegreesC, 2m),
                Sensor2HighLimit = new TemperatureStorage(TemperatureReadingType.RelativeHumidity, 90m),
                Sensor2LowLimit = new TemperatureStorage(TemperatureReadingType.RelativeHumidity, 10m),
                Sensor1Trim = new TrimStorage(0.9m, TemperatureReadingType.DegreesF), Sensor2Trim = new TrimStorage(0m, TemperatureReadingType.RelativeHumidity),
                Sensor1TrimSetAt = new DateTime(2024, 3, 1), Sensor2TrimSetAt = new DateTime(2024, 3, 1)
            };
        }

        /// <summary>Opens the archive file the way 011 does: with the key kept, DPAPI-protected, in the registry.</summary>
        public SQLiteConnection OpenWithStoredKey(bool withKey = true)
        {
            var builder = new SQLiteConnectionStringBuilder { DataSource = AutoArchiving.PathForAutoArchiveDB, FailIfMissing = true, Pooling = false };
            if (withKey)
                using (var key = Registry.CurrentUser.OpenSubKey(WifiKey))
                    builder.Password = Convert.ToBase64String(ProtectedData.Unprotect((byte[])key.GetValue("AutoArchiveKey"), null, DataProtectionScope.CurrentUser));
            var connection = new SQLiteConnection(builder.ToString());
            connection.Open();
            return connection;
        }

        public List<object[]> Rows(string sql)
        {
            using (var cn = OpenWithStoredKey())
            using (var reader = new SQLiteCommand(sql, cn).ExecuteReader())
            {
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
                return rows;
            }
        }

        public void Dispose()
        {
            Archive?.Dispose();
            Clear(WifiKey);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
