/*
 * Stores default settings for each instrument under one registry key. UpdateItem finds the entry
 * whose name matches and copies the settings into it. It then writes the entry to that entry's own
 * subkey, or adds the name first if no entry matches.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Microsoft.Win32;

namespace TORLANOR.ThermaDataLite
{
	static class DefaultsManager
	{
		public static RegistryObservableCollection<LoggerSettingsRegistryWrapper> Items
		{
			// Each read builds a new collection from the registry key, so the loops and the Add
			// below each work on separate instances.
			get { return new RegistryObservableCollection<LoggerSettingsRegistryWrapper>(@"Software\TORLANOR Ltd\ThermaData Studio\ThermaData Lite\Defaults"); }
		}

		public static void UpdateItem(ILoggerSettings value)
		{
			bool found = false;
			foreach (var item in Items)
			{
				// Names are matched ordinally and case-sensitively, so "Probe" and "probe" are
				// different entries.
				if (item != null && string.CompareOrdinal(item.InstrumentName, value.InstrumentName) == 0)
				{
					item.CopySettingsFrom(value);
					using (var key = Registry.CurrentUser.OpenSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\ThermaData Lite\Defaults\" + item.InstrumentName, true))
					{
						item.Serialize(key);
					}
					found = true;
				}
			}

			if (!found)
			{
				// The item is not in the collection...so add it!
				Items.Add(value.InstrumentName);
				// Items is fetched again as a fresh collection to find the entry just added for
				// this name.
				foreach (var item in Items)
				{
					if	(string.CompareOrdinal(item.InstrumentName, value.InstrumentName) == 0)
					{
						item.CopySettingsFrom(value);
						using (var key = Registry.CurrentUser.OpenSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\ThermaData Lite\Defaults\" + item.InstrumentName, true))
						{
							item.Serialize(key);
						}
						break;
					}
				}
			}
		}


	}
}
