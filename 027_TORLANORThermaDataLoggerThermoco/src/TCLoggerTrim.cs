/*
 * Represents a calibration trim: a small signed temperature offset in Celsius or Fahrenheit, with
 * a validity flag. The Value setter clamps it to ±3°C or ±5.4°F, the same span in each scale. A
 * trim is stored as one byte encoded as (value + 6) * 10, with 0xFF meaning there is no valid
 * trim. Operators compare trims as temperature differences across units, and TCLoggerTemperature
 * adds, subtracts and produces trims.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	[TypeConverter(typeof(TCLoggerTrimTypeConverter))]
	public class TCLoggerTrim: IManualSerialization, INotifyPropertyChanged
	{
		private bool isValid;

		/// <summary>
		/// Units must be set before Value, as here and in Create, since the clamp in Value depends
		/// on them.
		/// </summary>
		public TCLoggerTrim(TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
		{
			this.Units = units;
		}
			
		/// <summary>
		/// Each get builds a new 0°C trim through Create, which marks it valid, and then clears
		/// IsValid.
		/// </summary>
		public static TCLoggerTrim Invalid
		{
			get
			{
				TCLoggerTrim retVal = Create(0.0m, TCLoggerTemperatureUnits.DegreesC, 
					ThermoCoupleInputType.WidestLimits);
				retVal.IsValid = false;

				return retVal;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private TCLoggerTemperatureUnits units;

		/// <summary>
		/// Changing Units neither converts nor re-clamps Value.
		/// </summary>
		public TCLoggerTemperatureUnits Units
		{
			get
			{
				return this.units;
			}
			set
			{
				this.units = value;
				OnPropertyChanged("Units");
			}
		}
		private decimal value;

		/// <summary>
		/// Clamps rather than rejects: in Celsius, 4.2 becomes 3.0. Any units other than DegreesC,
		/// including Unknown, use the ±5.4 limit.
		/// </summary>
		public decimal Value
		{
			get
			{
				return this.value;
			}
			set
			{
				if (Units == TCLoggerTemperatureUnits.DegreesC) 
				{
					if (value > 3.0m) value = 3.0m;
					if (value < -3.0m) value = -3.0m;

					if (value > 3.0m || value < -3.0m) throw new ArgumentOutOfRangeException("Value", "Value must be between 3C and -3C");
				} else // value must be in F
				{
					if (value > 5.4m) value = 5.4m;
					if (value < -5.4m) value = -5.4m;

					if (value > 5.4m || value < -5.4m) throw new ArgumentOutOfRangeException("Value", "Value must be between 5.4F and -5.4F");
				}
				this.value = value;
				OnPropertyChanged("Value");
			}
		}


		/// <summary>
		/// Set to true by Create and by a successful FromBytes; the comparison operators ignore it.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return this.isValid;
			}
			set
			{
				this.isValid = value;
				OnPropertyChanged("IsValid");
			}
		}

		/// <summary>
		/// Decodes one byte as byte / 10 - 6 in the trim's current units, so Units must be set
		/// before calling. Celsius accepts bytes 30 to 90 (-3.0 to 3.0) and other units accept 6 to
		/// 114 (-5.4 to 5.4). 0xFF, or a byte outside the range, gives an invalid zero trim.
		/// Example: 45 gives -1.5.
		/// </summary>
		public void FromBytes(byte[] values, int offset)
		{
			byte tmp = values[offset];
			if (tmp == 0xff)
			{
				IsValid = false;
				Value = 0.0m;
				OnPropertyChanged("IsValid");
				OnPropertyChanged("Units");
				OnPropertyChanged("Value");
			}
			else if (Units == TCLoggerTemperatureUnits.DegreesC)
			{
				// byte -> T conversion:
				//  (V/10)-6

				if ((tmp > 90) || (tmp < 30))
				{
					IsValid = false;
					Value = 0.0m;
				}
				else
				{
					// Writes the field directly; the IsValid notification is raised below along
					// with the others.
					this.isValid = true;
					Value = (decimal)tmp / 10.0m - 6.0m;
				}

				// tidy out
				OnPropertyChanged("IsValid");
				OnPropertyChanged("Units");
				OnPropertyChanged("Value");

			}
			else // DegreesF
			{
				// byte -> T conversion:
				//  (V/10)-6

				if ((tmp > 114) || (tmp < 6))
				{
					IsValid = false;
					Value = 0.0m;
				}
				else
				{
					this.isValid = true;
					Value = (decimal)tmp / 10.0m - 6.0m;
				}

				// tidy out
				OnPropertyChanged("IsValid");
				OnPropertyChanged("Units");
				OnPropertyChanged("Value");

			}
		}

		/// <summary>
		/// Encodes the value as (value + 6) * 10, truncated to a byte: -1.5 gives 45 and 3.0 gives
		/// 90. An invalid trim writes 0xFF.
		/// </summary>
		public void ToBytes(ref byte[] values, int offset)
		{
			if (IsValid)
			{
				// T -> byte conversion:
				//  (V + 6) * 10

				byte result = (byte)((Value + 6.0m) * 10.0m);
				values[offset] = result;
			}
			else
			{
				values[offset] = (byte)0xff;
			}
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Matches the single byte that FromBytes and ToBytes use.
		/// </summary>
		public int GetByteLength()
		{
			return 1;
		}

		public string UnitsSuffix
		{
			get
			{
				switch (Units)
				{
					case TCLoggerTemperatureUnits.Unknown:
						return string.Empty;
					case TCLoggerTemperatureUnits.DegreesC:
						return "°C";
					case TCLoggerTemperatureUnits.DegreesF:
						return "°F";
					default:
						return string.Empty;
				}
			}
		}

		/// <summary>
		/// The constructor sets the units before the initializer sets Value, so the clamp uses the
		/// right scale; the new trim is marked valid.
		/// </summary>
		public static TCLoggerTrim Create(decimal p, TCLoggerTemperatureUnits tCLoggerTemperatureUnits, ThermoCoupleInputType it)
		{
			return new TCLoggerTrim(tCLoggerTemperatureUnits, it) { Value = p, IsValid = true };
		}

		/// <summary>
		/// Adds p in the trim's own units and clamps the result, so 2.5°C plus 1 gives 3.0°C.
		/// </summary>
		public TCLoggerTrim ChangeOffset(decimal p)
		{
			return Create(this.value + p, this.Units, ThermoCoupleInputType.WidestLimits);
		}


		/// <summary>
		/// Converts a temperature difference between one scale and another
		/// </summary>
		/// <param name="value">The value currently in a temperature scale</param>
		/// <param name="from">The current scale the temperature is in</param>
		/// <param name="to">The scale to convert to</param>
		/// <returns>The temperature in the specified scale</returns>
		private static decimal ConvertTemperature(decimal value, TCLoggerTemperatureUnits from, TCLoggerTemperatureUnits to)
		{
			// They are the same
			if (from == to)
				return value;
			// Converting from C to F
			//   T (in C) x 1.8
			if (from == TCLoggerTemperatureUnits.DegreesC)
				return value*1.8m;

			// Converting from F to C
			//   T (in F) / 1.8
			return value/1.8m;
		}

		/// <summary>
		/// Comparisons convert b into a's scale as a temperature difference, without the 32 offset.
		/// IsValid is ignored.
		/// </summary>
		public static bool operator >=(TCLoggerTrim a, TCLoggerTrim b)
		{
			if (a.Units == b.Units)
				return a.Value >= b.Value;

			return a.Value >= ConvertTemperature(b.Value, b.Units, a.Units);
		}

		public static bool operator <=(TCLoggerTrim a, TCLoggerTrim b)
		{
			if (a.Units == b.Units)
				return a.Value <= b.Value;

			return a.Value <= ConvertTemperature(b.Value, b.Units, a.Units);
		}

		public static bool operator >(TCLoggerTrim a, TCLoggerTrim b)
		{
			if (a.Units == b.Units)
				return a.Value > b.Value;

			return a.Value > ConvertTemperature(b.Value, b.Units, a.Units);
		}

		public static bool operator <(TCLoggerTrim a, TCLoggerTrim b)
		{
			if (a.Units == b.Units)
				return a.Value < b.Value;

			return a.Value < ConvertTemperature(b.Value, b.Units, a.Units);
		}

		/// <summary>
		/// Equality also converts b into a's units as a difference, so a 1°C trim equals a 1.8°F
		/// trim.
		/// </summary>
		public static bool operator ==(TCLoggerTrim a, TCLoggerTrim b)
		{
			if (a.Units == b.Units)
				return a.Value == b.Value;

			return a.Value == ConvertTemperature(b.Value, b.Units, a.Units);
		}

		public static bool operator !=(TCLoggerTrim a, TCLoggerTrim b)
		{
			if (a.Units == b.Units)
				return a.Value != b.Value;

			return a.Value != ConvertTemperature(b.Value, b.Units, a.Units);
		}
	}

	/// <summary>
	/// Shows a trim as value, a space, then the suffix, with invariant formatting (for example -1.5
	/// °C). Other conversions fall back to ExpandableObjectConverter.
	/// </summary>
	public class TCLoggerTrimTypeConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(TCLoggerTrim))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is TCLoggerTrim)
			{
				var c = value as TCLoggerTrim;
				// fixes a bug whereby the grid puts a comma instead of a dot when editing...
				return String.Format("{0} {1}", c.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), c.UnitsSuffix);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
