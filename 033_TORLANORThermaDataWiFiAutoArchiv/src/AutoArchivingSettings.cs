using System;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// The auto-archive settings as the registry holds them: the storage folder and its three sort
    /// levels, the archived instruments (value name: serial number with prefix, data: group) and
    /// the groups (value names).
    /// </summary>
    public class AutoArchivingSettings
    {
        private const string ThermaWifiKey = "Software\\TORLANOR Ltd\\ThermaData Studio\\ThermaWifi";

        public class InstrumentMapping
        {
            public SerialNumber Instrument;
            public string Store;
        }

        /// <summary>
        /// ensureEntryInDB, when given, is called for each listed instrument so that the archive
        /// holds its sensor rows. Keys are opened read-only: under mono, disposing a writable
        /// handle closes the archive's own handles of the same key.
        /// </summary>
        public AutoArchivingSettings(Action<SerialNumber> ensureEntryInDB)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(ThermaWifiKey))
            {
                if (key != null)
                {
                    L1Sort = (SortOrderItemValuesEnum)(int)key.GetValue("Level1Sort", 0);
                    L2Sort = (SortOrderItemValuesEnum)(int)key.GetValue("Level2Sort", 0);
                    L3Sort = (SortOrderItemValuesEnum)(int)key.GetValue("Level3Sort", 0);
                    StorageDirectory = (string)key.GetValue("StorageDirectory", string.Empty);
                }
            }
            using (var key = Registry.CurrentUser.OpenSubKey(ThermaWifiKey + "\\AutoArchive\\Instruments"))
            {
                foreach (var valueName in key?.GetValueNames() ?? new string[0])
                {
                    var mapping = new InstrumentMapping { Instrument = new SerialNumber(valueName), Store = key.GetValue(valueName, string.Empty) as string };
                    Instruments.Add(mapping);
                    ensureEntryInDB?.Invoke(mapping.Instrument);
                }
            }
            using (var key = Registry.CurrentUser.OpenSubKey(ThermaWifiKey + "\\AutoArchive\\Stores"))
            {
                foreach (var valueName in key?.GetValueNames() ?? new string[0])
                {
                    Stores.Add(valueName);
                }
            }
        }

        public SortOrderItemValuesEnum L1Sort { get; set; }
        public SortOrderItemValuesEnum L2Sort { get; set; }
        public SortOrderItemValuesEnum L3Sort { get; set; }
        public string StorageDirectory { get; set; } = string.Empty;
        public ObservableCollection<InstrumentMapping> Instruments { get; } = new ObservableCollection<InstrumentMapping>();
        public ObservableCollection<string> Stores { get; } = new ObservableCollection<string>();
    }
}
