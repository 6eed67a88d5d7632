/*
 * Converts logger readings between Fahrenheit and Celsius. It gives Celsius values for saved and
 * live readings, and builds MK1 Temperature values in whichever unit the instrument is set to.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.MK1Logger2018Support
{
	public static class SavedReadingsExtensionMethods
	{
		public static decimal ToDegreesC(this SavedReading me)
		{
			if (me.Units == SavedReading.UnitsEnum.Fahrenheit)
			{
				// Example: 212 F gives (212 - 32) * 5 / 9 = 100 C. Any unit other than Fahrenheit
				// is returned unchanged.
				return (me.Reading - 32.0m) * 5.0m / 9.0m;
			}
			else
			{
				return me.Reading;
			}
		}

		public static decimal ToDegreesC(this ReadingValue me)
		{
			if (me.Units == ReadingValueUnitsOrSpecialEnum.Fahrenheit)
			{
				return (me.Reading - 32.0m) * 5.0m / 9.0m;
			}
			else
			{
				return me.Reading;
			}
		}

		/// <summary>
		/// Only Reading is assigned on the new Temperature.
		/// </summary>
		public static Temperature ToMK1Temperature(this ReadingValue me, bool instrumentShouldBeinF)
		{
			var x = new Temperature();

			if (instrumentShouldBeinF)
			{
				if (me.Units == ReadingValueUnitsOrSpecialEnum.Celsius)
				{
					// Example: 100 C becomes 32 + 100 * 1.8 = 212 F. Readings in any non-Celsius
					// unit pass through unconverted.
					x.Reading = 32.0m + (me.Reading * 1.8m);
				}
				else
				{
					x.Reading = me.Reading;
				}
			}
			else
			{
				if (me.Units == ReadingValueUnitsOrSpecialEnum.Fahrenheit)
				{
					x.Reading = (me.Reading - 32.0m) / 1.8m;
				}
				else
				{
					x.Reading = me.Reading;
				}
			}

			return x;
		}
	}
}
