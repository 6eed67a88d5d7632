/*
 * Display-format enums and an interface exposing date, time, temperature-unit and decimal-place
 * settings with change notification.
 */
using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.Extension.Handlers
{
	public enum TemperatureDisplayUnit
	{
		Celsius,
		Fahrenheit,
		Kelvin,
		Default
	}

	public enum DateFormat
	{
		DayMonthYear,
		MonthDayYear,
		YYYY_MM_DD,
		/// <summary>
		/// An alias, so DD_MM and DayMonthYear compare equal.
		/// </summary>
		DD_MM = DayMonthYear
	}

	public enum TimeFormat
	{
		TwelveHour,
		TwentyFourHour,
		AMPM = TwelveHour,
		Twelve = TwelveHour,
		TwentyFour = TwentyFourHour,
		Time24Hours = TwentyFourHour
	}

	public interface IDisplayFormat : INotifyPropertyChanged
	{
		DateFormat DateFormat { get; }
		TimeFormat TimeFormat { get; }
		TemperatureDisplayUnit UnitToDisplayTemperatureIn { get; }
		int DecimalPlaces { get; }
	}
}
