/*
 * Byte codes for Celsius and Fahrenheit; GetPrintable returns the degree suffix, or an empty
 * string for Unknown or undefined values.
 */
using System;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	public enum TCLoggerTemperatureUnits:byte
	{
		Unknown=0,
		DegreesC=1,
		DegreesF=2
	}

	public static class TCLoggerTemperatureUnitsExtensions
	{
		public static string GetPrintable(this TCLoggerTemperatureUnits e)
		{
			switch (e)
			{
				case TCLoggerTemperatureUnits.DegreesC:
					return "°C";
				case TCLoggerTemperatureUnits.DegreesF:
					return "°F";
				default:
					return String.Empty;
			}
		}
	}
}
