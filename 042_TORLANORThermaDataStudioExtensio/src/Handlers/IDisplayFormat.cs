using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.Extension.Handlers
{
	public enum TemperatureDisplayUnit
	{
		Celsius,
		Fahrenheit,
		Kelvin
	}

	public enum DateFormat
	{
		DayMonthYear,
		MonthDayYear
	}

	public enum TimeFormat
	{
		TwelveHour,
		TwentyFourHour
	}

	/// <summary>
	/// User display preferences; PropertyChanged fires when any of them changes.
	/// </summary>
	public interface IDisplayFormat : INotifyPropertyChanged
	{
		DateFormat DateFormat { get; }
		TimeFormat TimeFormat { get; }
		TemperatureDisplayUnit UnitToDisplayTemperatureIn { get; }
		int DecimalPlaces { get; }
	}
}
