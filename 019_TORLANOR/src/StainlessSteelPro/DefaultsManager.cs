/*
 * Keeps per-instrument default logger settings under the current user's Defaults registry key,
 * with one subkey per instrument name. UpdateItem finds entries whose name matches exactly by
 * ordinal comparison. It copies the new settings into each match and writes it back to its subkey.
 * When nothing matches, it adds the name first, then finds the new entry and saves it.
 */
using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.StainlessSteelPro
{
    static class DefaultsManager
    {
        /// <summary>
        /// Builds a new collection on every get, so the loop after Add reads a fresh instance
        /// rather than the one Add was called on.
        /// </summary>
        public static RegistryObservableCollection<LoggerSettingsRegistryWrapper> Items
        {
            get
            {
                return new RegistryObservableCollection<LoggerSettingsRegistryWrapper>(
                    @"Software\TORLANOR Ltd\ThermaData Studio\Stainless Steel Pro\Defaults");
            }
        }
        public static void UpdateItem(ILoggerSettings value)
        {
            bool changed = false;
            foreach (LoggerSettingsRegistryWrapper x in Items)
            {
                // The loop does not stop at the first match, so every entry with this name is
                // overwritten.
                if (x != null && string.CompareOrdinal(x.InstrumentName, value.InstrumentName) == 0)
                {
                    x.CopySettingsFrom(value);
                    using (RegistryKey k = Registry.CurrentUser.OpenSubKey($@"Software\TORLANOR Ltd\ThermaData Studio\Stainless Steel Pro\Defaults\{x.InstrumentName}", true))
                    {
                        x.Serialize(k);
                    }
                    changed = true;
                }
            }
            if (!changed)
            {
                Items.Add(value.InstrumentName);
                foreach (LoggerSettingsRegistryWrapper x in Items)
                {
                    if (string.CompareOrdinal(x.InstrumentName, value.InstrumentName) == 0)
                    {
                        x.CopySettingsFrom(value);
                        using (RegistryKey k = Registry.CurrentUser.OpenSubKey($@"Software\TORLANOR Ltd\ThermaData Studio\Stainless Steel Pro\Defaults\{x.InstrumentName}", true))
                        {
                            x.Serialize(k);
                            return;
                        }
                    }
                }
            }
        }
    }
}
