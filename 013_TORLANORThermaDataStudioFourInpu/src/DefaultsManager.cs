/*
 * Stores default logger settings for each instrument under a fixed key in the current user's
 * registry hive. The static constructor makes sure the base key exists. Items builds a
 * RegistryObservableCollection over that key. UpdateItem finds the entry whose InstrumentName
 * matches, copies the supplied settings into it through CopySettingsFrom, and serializes the
 * wrapper into a subkey named after the instrument. When no entry matches, it adds a new one
 * first.
 */
using System;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.CommonInterfaces;
using TORLANOR.ThermaDataStudio.FourInputLogger.SharedInterface;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    internal static class DefaultsManager
    {
        /// <summary>
        /// Path relative to HKEY_CURRENT_USER; each instrument's defaults sit in a child key named
        /// after its InstrumentName.
        /// </summary>
        private static string RegKeyBase;

        /// <summary>
        /// Runs once before the class is first used, so the base key exists before Items or
        /// UpdateItem read it; both key handles are released straight away.
        /// </summary>
        static DefaultsManager()
        {
            RegKeyBase = "Software\\TORLANOR Ltd\\ThermaData Studio\\Four Input Logger\\Defaults";

            using (RegistryKey appKey = Microsoft.Win32.Registry.CurrentUser)
            using (RegistryKey theKey = appKey.CreateSubKey(RegKeyBase))
            {
            }
        }

        public static RegistryObservableCollection<LoggerSettingsRegistryWrapper> Items
        {
            // Each read builds a separate collection instance from RegKeyBase rather than
            // returning a cached one.
            get { return new RegistryObservableCollection<LoggerSettingsRegistryWrapper>(RegKeyBase); }
        }

        public static void UpdateItem(ILoggerSettings2 value)
        {
            bool Changed = false;

            // The comparison is ordinal and case-sensitive, and the loop does not break, so every
            // wrapper with the same name is updated and rewritten.
            foreach (LoggerSettingsRegistryWrapper wrapper in DefaultsManager.Items)
            {
                if (wrapper != null)
                {
                    if (String.CompareOrdinal(wrapper.InstrumentName, value.InstrumentName) == 0)
                    {
                        wrapper.CopySettingsFrom(value);

                        // CreateSubKey opens the instrument's key for writing and creates it if it
                        // is absent.
                        using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(RegKeyBase + "\\" + wrapper.InstrumentName, true))
                        {
                            wrapper.Serialize(regKey);
                        }
                        Changed = true;
                    }
                }
            }
            if (!Changed)
            {
                //Item not found, adding new item
                DefaultsManager.Items.Add(value.InstrumentName);

                foreach (LoggerSettingsRegistryWrapper wrapper in DefaultsManager.Items)
                {
                    if (String.CompareOrdinal(wrapper.InstrumentName, value.InstrumentName) == 0)
                    {
                        wrapper.CopySettingsFrom(value);

                        using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(RegKeyBase + "\\" + wrapper.InstrumentName, true))
                        {
                            wrapper.Serialize(regKey);
                        }
                        break;

                    }
                }
            }
        }
    }
}
