using System;

using MSDataSource.AddInViews;

using static DataViewerPipelineCommon.TimeServices;

using Microsoft.Win32;

namespace ThermaDataLoggerAddIn
{
	#region Class

	/// <summary>
	/// A class for dealing with the number formatting, time formatting, unit formatting and unit conversion.
	/// </summary>
	public class ReadingFormat
	{
		/// <summary>
		/// The value the MSReadingFormat uses to indicate an error in a reading or offset value.
		/// </summary>
		public static readonly decimal ErrorValue = -555.5M;

		#region Member Data

		private readonly IMSReadingFormat _hostReadingFormat;
		private TimeChoices _timeFormat;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor that takes a connection to the host's <see cref="IMSReadingFormat"/> object.
		/// </summary>
		/// <param name="hostReadingFormat">
		/// A reference to the host's <see cref="IMSReadingFormat"/> instance that is about to be visualized.
		/// </param>
		public ReadingFormat(IMSReadingFormat2 hostReadingFormat)
		{
			_hostReadingFormat = hostReadingFormat;

			// Fetch the time format choice.
			using (RegistryKey localRegistry = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio"))
			{
				if (localRegistry != null)
				{
					// The key is created if absent. A stored DWORD unboxes to the enum, but a
					// string value would make this cast throw. If the key is null, the enum's
					// default value is kept.
					_timeFormat = (TimeChoices)localRegistry.GetValue("TimeFormat", TimeChoices.ISO8601);
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the units string.
		/// </summary>
		public string Units
		{
			get
			{
				return _hostReadingFormat.Units;
			}
		}

		/// <summary>
		/// Gets the time formatting choice.
		/// </summary>
		public TimeChoices TimeFormat
		{
			get
			{
				return _timeFormat;
			}
		}

		/// <summary>
		/// Gets the units as an enumeration.
		/// </summary>
		public UnitsType UnitsAsEnum
		{
			get
			{
				return _hostReadingFormat.UnitsAsEnum;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Converts the specified date-time into the current date-time format using the specified separator string.
		/// </summary>
		/// <param name="value">The date-time value to convert to the current format.</param>
		/// <param name="separator">The separator string to apply for its date-time parts.</param>
		public string ConvertDateTime(DateTime value, string separator)
		{
			switch (_timeFormat)
			{
				case TimeChoices.ISO8601:
					// The separator is inserted between the parts, so "/" gives for example
					// 25/12/2023.
					return value.ToString("dd" + separator + "MM" + separator + "yyyy");

				case TimeChoices.UnitedStates:
					return value.ToString("MM" + separator + "dd" + separator + "yyyy");

				case TimeChoices.TimeFormatOff:
					return value.ToString("dd" + separator + "MM" + separator + "yyyy");

				// An unrecognised time choice produces an empty string rather than a date.
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Converts the specified input value in its native sensor units into the current data-logger units format.
		/// </summary>
		/// <param name="inputType">The input type which describes the underlying input sensor type.</param>
		/// <param name="value">The input reading in native sensor units.</param>
		public decimal ConvertReading(InputType inputType, decimal value)
		{
			// This needs a host reading format; unlike the Format methods, it does not return an
			// empty string when the host is null.
			return _hostReadingFormat.ConvertReading(InputTypeToProbeTypeClass(inputType), value, true);
		}

		/// <summary>
		/// Converts the specified offset value in native sensor units into the current data-logger units format.
		/// </summary>
		/// <param name="inputType">The input type which describes the underlying input sensor type.</param>
		/// <param name="offsetValue">The offset to convert from the native sensor unit format.</param>
		public decimal ConvertOffset(InputType inputType, decimal offsetValue)
		{
			// Subtracting the converted zero keeps only the scale change, not the zero shift. For
			// example, if the host converts Celsius to Fahrenheit, an offset of 2 becomes 35.6 -
			// 32 = 3.6.
			decimal convertedZeroValue = _hostReadingFormat.ConvertReading(InputTypeToProbeTypeClass(inputType), 0M, true);

			return _hostReadingFormat.ConvertReading(InputTypeToProbeTypeClass(inputType), offsetValue, true) - convertedZeroValue;
		}

		/// <summary>
		/// Formats the specified native reading value into a string with the appropriate decimal places and correct data-logger units.
		/// </summary>
		/// <param name="inputType">The input type which describes the underlying sensor type of the given reading value.</param>
		/// <param name="value">The reading value in native sensor format.</param>
		public string FormatReading(InputType inputType, decimal value)
		{
			if (_hostReadingFormat == null)
				return string.Empty;

			// The error marker is checked on the native value before conversion, which would
			// otherwise turn it into an ordinary-looking number.
			if (value == ErrorValue)
				return "Err";

			// Get value in the current units/format.
			decimal numericValue = _hostReadingFormat.ConvertReading(InputTypeToProbeTypeClass(inputType), value, true);

			// The unit text is appended with no separator. Humidity and voltage strings carry
			// their own leading space, and temperature uses the host's units string as it is.
			return FormatToDecimalPlaces(numericValue, _hostReadingFormat.NumberOfDecimalPlaces) + InputTypeToToUnits(inputType);
		}

		/// <summary>
		/// Formats the specified native offset value into a string with the appropriate decimal places and correct data-logger units.
		/// </summary>
		/// <param name="inputType">The input type which describes the underlying sensor type of the given reading value.</param>
		/// <param name="offsetValue">The offset value in native sensor format.</param>
		public string FormatOffset(InputType inputType, decimal offsetValue)
		{
			if (_hostReadingFormat == null)
				return string.Empty;

			// Get the zero point reference value.
			decimal numericZeroValue = _hostReadingFormat.ConvertReading(InputTypeToProbeTypeClass(inputType), decimal.Zero, true);

			// Get value in the current units/format.
			decimal numericValue = _hostReadingFormat.ConvertReading(InputTypeToProbeTypeClass(inputType), offsetValue, true);

			// This applies the same zero-point subtraction as ConvertOffset, so a difference is
			// scaled but not shifted.
			numericValue -= numericZeroValue;

			return FormatToDecimalPlaces(numericValue, _hostReadingFormat.NumberOfDecimalPlaces) + InputTypeToToUnits(inputType);
		}

		/// <summary>
		/// Formats the specified native offset value into a string with the appropriate decimal places.
		/// <para>
		/// This version of the method does not convert the offset value, giving a relative difference value measured in the native sensor units.
		/// </para>
		/// </summary>
		/// <param name="inputType">The input type which describes the underlying sensor type of the given reading value.</param>
		/// <param name="offsetValue">The offset value in native sensor format.</param>
		public string FormatOffsetNative(InputType inputType, decimal offsetValue)
		{
			if (_hostReadingFormat == null)
				return string.Empty;

			// The value stays in native units, so no zero-point subtraction is needed. Only the
			// decimal places come from the host.
			return FormatToDecimalPlaces(offsetValue, _hostReadingFormat.NumberOfDecimalPlaces) + InputTypeToToUnits(inputType);
		}

		/// <summary>
		/// Converts the specified input type into the equivalent MSDataSource <see cref="ProbeTypeClass"/>.
		/// </summary>
		/// <param name="inputType">The input type which describes the underlying input sensor type.</param>
		public ProbeTypeClass InputTypeToProbeTypeClass(InputType inputType)
		{
			// Just a few types are considered to be Temperature Sensors. ie NTC10k, and internal thermistor.
			switch (inputType)
			{
				// Logger input counts as a temperature probe, so it converts with the host's
				// temperature units.
				case InputType.ThermaDataLoggerInput:	// The ThermaData Logger only supports Celsius internal units.
				case InputType.Temperature:
				case InputType.RemoteTemperature:
				case InputType.HumidityTemperature:
				case InputType.MetalTemperature:
					return ProbeTypeClass.Temperature;

				case InputType.Humidity:
					return ProbeTypeClass.RelativeHumidity;

				case InputType.Voltage:
					return ProbeTypeClass.Volts;

				// Any type not listed here maps to Unknown.
				default:
					return ProbeTypeClass.Unknown;
			}
		}

		/// <summary>
		/// Converts the specified input type into the equivalent data-logger units.
		/// </summary>
		/// <param name="inputType">The input type which describes the underlying input sensor type.</param>
		public string InputTypeToToUnits(InputType inputType)
		{
			// Just a few types are considered to be Temperature Sensors. ie NTC10k, and internal thermistor.
			switch (inputType)
			{
				case InputType.ThermaDataLoggerInput:	// The ThermaData Logger only supports Celsius internal units.
				case InputType.Temperature:
				case InputType.RemoteTemperature:
				case InputType.HumidityTemperature:
				case InputType.MetalTemperature:
				{
					// Only this branch reads the host, because the others return fixed strings.
					if (_hostReadingFormat == null)
						return string.Empty;

					return _hostReadingFormat.Units;
				}

				case InputType.Humidity:
					return " %rh";

				case InputType.Voltage:
					return " V";

				default:
					return string.Empty;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Converts the specified value to a string with the specified number of decimal places.
		/// </summary>
		/// <param name="value">The decimal value to format.</param>
		/// <param name="decimalPlaces">The number of decimal places to generate.</param>
		private static string FormatToDecimalPlaces(decimal value, int decimalPlaces)
		{
			// Only 0, 1 or 2 places are supported; any other count falls back to one place. The
			// "###0" pattern always keeps a digit before the point, so 0.5 with one place shows
			// "0.5", not ".5".
			switch (decimalPlaces)
			{
				case 0:
					return value.ToString("###0");

				case 1:
					return value.ToString("###0.0");

				case 2:
					return value.ToString("###0.00");

				default:
					return value.ToString("###0.0");
			}
		}

		#endregion
	}

	#endregion
}
