/*
 * Represents one logger temperature reading, with its units, its thermocouple input type and an
 * error state. The Value setter range-checks against limits that depend on the input type and the
 * units, so both must be set first, which the constructor and Create do. When units differ, the
 * arithmetic and comparison operators convert between Celsius and Fahrenheit, and subtracting two
 * readings yields a TCLoggerTrim. The IManualSerialization members map a reading to a two-byte
 * code in steps of 0.05 degrees, with 0xFFFF meaning error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	[TypeConverter(typeof(TCLoggerTemperatureUnitsTypeConverter))]
	public class TCLoggerTemperature : IManualSerialization, INotifyPropertyChanged,
		IConvertible, IComparable<TCLoggerTemperature>, IComparer<TCLoggerTemperature>
	{
		public TCLoggerTemperature(TCLoggerTemperatureUnits units, ThermoCoupleInputType inputType)
		{
			_units = units;
			_inputType = inputType;
		}

		/// <summary>
		/// An invalid trim leaves the reading unchanged, and an error reading gives a new Error. A
		/// trim in the other units is scaled by 1.8 only, as a difference: 20°C minus a 1.8°F trim
		/// gives 19°C. The result goes through Create, so it throws if it falls outside the input
		/// type's range.
		/// </summary>
		public static TCLoggerTemperature operator -(TCLoggerTemperature source, TCLoggerTrim offset)
		{
			if (!offset.IsValid) return source;
			if (source.IsError || !offset.IsValid) return TCLoggerTemperature.Error;
			if (source.Units == offset.Units)
				return TCLoggerTemperature.Create(source.Value - offset.Value, source.Units, source._inputType);

			decimal conv = (source.Units == TCLoggerTemperatureUnits.DegreesC) ? offset.Value / 1.8m : offset.Value * 1.8m;
			return TCLoggerTemperature.Create(source.Value - conv, source.Units, source._inputType);
		}

		/// <summary>
		/// Same steps as subtraction, but adding: 50°F plus a 1°C trim gives 51.8°F.
		/// </summary>
		public static TCLoggerTemperature operator +(TCLoggerTemperature source, TCLoggerTrim offset)
		{
			if (!offset.IsValid) return source;
			if (source.IsError || !offset.IsValid) return Error;
			if (source.Units == offset.Units)
				return TCLoggerTemperature.Create(source.Value + offset.Value, source.Units, source._inputType);

			decimal conv = (source.Units == TCLoggerTemperatureUnits.DegreesC) ? offset.Value / 1.8m : offset.Value * 1.8m;
			return TCLoggerTemperature.Create(source.Value + conv, source.Units, source._inputType);
		}

		/// <summary>
		/// The second reading is scaled by 1.8 without the 32 offset, so it is treated as a
		/// difference: 20°C plus 9°F gives 25°C. The result keeps the first operand's units and
		/// input type.
		/// </summary>
		public static TCLoggerTemperature operator +(TCLoggerTemperature source, TCLoggerTemperature value)
		{
			if (source.IsError || value.IsError) return Error;
			if (source.Units == value.Units)
				return TCLoggerTemperature.Create(source.Value + value.Value, source.Units, source._inputType);

			decimal conv = (source.Units == TCLoggerTemperatureUnits.DegreesC) ? value.Value / 1.8m : value.Value * 1.8m;
			return TCLoggerTemperature.Create(source.Value + conv, source.Units, source._inputType);
		}

		/// <summary>
		/// Converts the second reading as an absolute temperature, using the 32 offset: 25°C minus
		/// 77°F gives 0. TCLoggerTrim.Create clamps the result, so 30°C minus 20°C gives a 3.0°C
		/// trim, not 10.
		/// </summary>
		public static TCLoggerTrim operator -(TCLoggerTemperature source, TCLoggerTemperature value)
		{
			if (source.IsError || value.IsError) return TCLoggerTrim.Invalid;
			if (source.Units == value.Units)
				return TCLoggerTrim.Create(source.Value - value.Value, source.Units, source._inputType);

			decimal conv = (source.Units == TCLoggerTemperatureUnits.DegreesC) ? (value.Value - 32.0m) / 1.8m : value.Value * 1.8m + 32.0m;
			return TCLoggerTrim.Create(source.Value - conv, source.Units, source._inputType);
		}

		/// <summary>
		/// Each get builds a new instance with Unknown units and input type, so any later Value
		/// falls under the default limits.
		/// </summary>
		protected static TCLoggerTemperature Error
		{
			get
			{
				TCLoggerTemperature t =
					new TCLoggerTemperature(TCLoggerTemperatureUnits.Unknown, ThermoCoupleInputType.Unknown);
				t.IsError = true;
				return t;
			}
		}

		private bool isError;

		public bool IsError
		{
			get { return isError; }
			set
			{
				isError = value;
				OnPropertyChanged("IsError");
			}
		}

		private decimal _value;

		/// <summary>
		/// Limits for TypeK are -205 to 1377 in Celsius and -335 to 2508.6 in Fahrenheit; other
		/// types apart from TypeT use -275 to 1377 and -462 to 2508.6. Any units other than
		/// DegreesC, including Unknown, get the Fahrenheit limits. An out-of-range value throws
		/// ArgumentOutOfRangeException and leaves the stored value unchanged.
		/// </summary>
		public decimal Value
		{
			get { return _value; }
			set
			{
				switch (_inputType)
				{
					case ThermoCoupleInputType.TypeK:
						{
							if (Units == TCLoggerTemperatureUnits.DegreesC)
							{
								if ((value > 1377.0m) || (value < -205.0m))
									throw new ArgumentOutOfRangeException("Value");
							}
							else if ((value > 2508.6m) || (value < -335.0m))
								throw new ArgumentOutOfRangeException("Value");
							break;
						}

					case ThermoCoupleInputType.TypeT:
						{
							//  Per the manual
							//	Cobratherm T type
							//  Range: -454°F to 754°F -270°C to 405°C
							//  Data logger range values extended to support Type T special requirement

							if (Units == TCLoggerTemperatureUnits.DegreesC)
							{
								if ((value > 405.0m) || (value < -275.0m))
									throw new ArgumentOutOfRangeException("Value");
							}
							else if ((value > 758.0m) || (value < -460.0m))
								throw new ArgumentOutOfRangeException("Value");
							break;
						}

					default:
						if (Units == TCLoggerTemperatureUnits.DegreesC)
						{
							if ((value > 1377.0m) || (value < -275.0m))
								throw new ArgumentOutOfRangeException("Value");
						}
						else if ((value > 2508.6m) || (value < -462.0m))
							throw new ArgumentOutOfRangeException("Value");
						break;
				}
				_value = value;
				OnPropertyChanged("Value");
			}
		}


		private TCLoggerTemperatureUnits _units;

		/// <summary>
		/// Setting Units relabels the reading without converting Value.
		/// </summary>
		public TCLoggerTemperatureUnits Units
		{
			get { return _units; }
			set
			{
				_units = value;
				OnPropertyChanged("Units");
			}
		}

		private ThermoCoupleInputType _inputType;

		/// <summary>
		/// Read-only. It is fixed by the constructor and carried into the results of the operators,
		/// Create and ChangeOffset.
		/// </summary>
		public ThermoCoupleInputType InputType
		{
			get { return _inputType; }
		}

		#region IManualSerialization Members

		/// <summary>
		/// Decodes a two-byte code as code / 20 - 500, read in the machine's byte order; for
		/// example 10500 gives 25.00. 0xFFFF marks an error and keeps the old value. The fields are
		/// written directly, so the Value range checks are skipped, and the change notifications
		/// are raised here instead. Units are not taken from the bytes.
		/// </summary>
		void IManualSerialization.FromBytes(byte[] values, int offset)
		{
			UInt16 val = BitConverter.ToUInt16(values, offset);
			if (val == 0xffff)
			{
				isError = true;
			}
			else
			{
				decimal temp = val;

				temp /= 20.0m;
				temp -= 500.0m;

				_value = temp;
				isError = false;
			}
			OnPropertyChanged("Units");
			OnPropertyChanged("Value");
			OnPropertyChanged("IsError");
		}

		/// <summary>
		/// Encodes the value as (value + 500) * 20, truncated to an unsigned 16-bit code: 25.03
		/// gives 10500.6, which is stored as 10500. An error writes 0xFF into both bytes.
		/// </summary>
		void IManualSerialization.ToBytes(ref byte[] values, int offset)
		{

			if (isError)
			{
				values[offset] = 0xff;
				values[offset + 1] = 0xff;
			}
			else
			{
				UInt16 conversion = (UInt16)((_value + 500.0m) * 20.0m);
				Array.Copy(BitConverter.GetBytes(conversion), 0, values, offset, 2);
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));

			}
		}

		#endregion

		/// <summary>
		/// Matches the two bytes that FromBytes and ToBytes use.
		/// </summary>
		public int GetByteLength()
		{
			return 2;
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
		/// Equality goes through CompareTo, so readings in different units can be equal (0°C equals
		/// 32°F), and any two error readings are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var z = obj as TCLoggerTemperature;
			return z != null && CompareTo(z) == 0;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}


		#region IConvertible Members

		TypeCode IConvertible.GetTypeCode()
		{
			return TypeCode.Object;
		}

		Boolean IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		Byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		Char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		Decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			return Value;
		}

		Double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		Int16 IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		Int32 IConvertible.ToInt32(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		Int64 IConvertible.ToInt64(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		SByte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		Single IConvertible.ToSingle(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		/// <summary>
		/// Unlike ToString(IFormatProvider), this does not check IsError and always prints Value
		/// with the suffix.
		/// </summary>
		String IConvertible.ToString(IFormatProvider provider)
		{
			return Value.ToString(provider) + UnitsSuffix;
		}

		/// <summary>
		/// Only string and decimal conversions are supported; any other type throws
		/// InvalidCastException, as do the other To methods.
		/// </summary>
		Object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			if (conversionType == typeof(String))
				return ((IConvertible)this).ToString(provider);
			if (conversionType == typeof(Decimal))
				return ((IConvertible)this).ToDecimal(provider);

			throw new InvalidCastException();
		}

		UInt16 IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		UInt32 IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		UInt64 IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}
		#endregion

		/// <summary>
		/// When the units differ, the Celsius side is converted to Fahrenheit: 100°C becomes 212
		/// and compares equal to 212°F.
		/// </summary>
		public int CompareTo(TCLoggerTemperature other)
		{
			if (other.IsError && IsError)
				return 0;

			// if the units are the same, just compare the values
			// no conversion needed in this instance
			if (other.Units == Units)
				return Value.CompareTo(other.Value);

			decimal z;

			if (Units == TCLoggerTemperatureUnits.DegreesC)
			{
				// our value is in C, so we need to convert it to F for comparison
				// (T * 9/5) + 32
				z = Value * 1.8m + 32.0m;
				return z.CompareTo(other.Value);
			}

			// our value is not in C, so convert the other value to F for comparison
			// (T * 9/5) + 32
			z = other.Value * 1.8m + 32.0m;
			return Value.CompareTo(z);
		}

		/// <summary>
		/// Uses the invariant culture, so decimals print with a dot, for example 25.5°C; an error
		/// reading prints ERROR.
		/// </summary>
		public override string ToString()
		{
			return ToString(CultureInfo.InvariantCulture);
		}

		public string ToString(IFormatProvider fp)
		{
			if (IsError) return "ERROR";
			return _value.ToString(fp) + UnitsSuffix;
		}

		/// <summary>
		/// Delegates to x.CompareTo(y), so x is dereferenced.
		/// </summary>
		public int Compare(TCLoggerTemperature x, TCLoggerTemperature y)
		{
			return x.CompareTo(y);
		}

		/// <summary>
		/// The object initializer sets Value after the constructor has set units and input type, so
		/// the range check uses them; an out-of-range p throws.
		/// </summary>
		public static TCLoggerTemperature Create(decimal p, TCLoggerTemperatureUnits tCLoggerTemperatureUnits, ThermoCoupleInputType it)
		{
			return new TCLoggerTemperature(tCLoggerTemperatureUnits, it) { Value = p };
		}

		/// <summary>
		/// The comparison operators ignore IsError and convert t2 into t1's units when they differ.
		/// Example: for 20°C &lt;= 68°F, the 68°F becomes 20, so the result is true.
		/// </summary>
		public static bool operator <=(TCLoggerTemperature t1, TCLoggerTemperature t2)
		{
			if (t1.Units == t2.Units)
				return t1.Value <= t2.Value;

			if (t1.Units == TCLoggerTemperatureUnits.DegreesC)
				// (T-32) *5/9
				return t1.Value <= (t2.Value - 32) / 1.8m;

			// (T*9/5)+32
			return t1.Value <= t2.Value * 1.8m + 32;
		}

		public static bool operator >=(TCLoggerTemperature t1, TCLoggerTemperature t2)
		{
			if (t1.Units == t2.Units)
				return t1.Value >= t2.Value;

			if (t1.Units == TCLoggerTemperatureUnits.DegreesC)
				// (T-32) *5/9
				return t1.Value >= (t2.Value - 32) / 1.8m;

			// (T*9/5)+32
			return t1.Value >= t2.Value * 1.8m + 32;
		}

		public static bool operator <(TCLoggerTemperature t1, TCLoggerTemperature t2)
		{
			if (t1.Units == t2.Units)
				return t1.Value < t2.Value;

			if (t1.Units == TCLoggerTemperatureUnits.DegreesC)
				// (T-32) *5/9
				return t1.Value < (t2.Value - 32) / 1.8m;

			// (T*9/5)+32
			return t1.Value < t2.Value * 1.8m + 32;
		}

		public static bool operator >(TCLoggerTemperature t1, TCLoggerTemperature t2)
		{
			if (t1.Units == t2.Units)
				return t1.Value > t2.Value;

			if (t1.Units == TCLoggerTemperatureUnits.DegreesC)
				// (T-32) *5/9
				return t1.Value > (t2.Value - 32) / 1.8m;

			// (T*9/5)+32
			return t1.Value > t2.Value * 1.8m + 32;
		}

		/// <summary>
		/// Adds p in the reading's own units and range-checks the result through Create.
		/// </summary>
		public TCLoggerTemperature ChangeOffset(decimal p)
		{
			return Create(Value + p, Units, _inputType);
		}
	}

	/// <summary>
	/// Shows a reading as value, a space, then the suffix, with invariant formatting (for example
	/// 25.5 °C). Other conversions fall back to ExpandableObjectConverter, which lets the reading
	/// expand into its properties.
	/// </summary>
	public class TCLoggerTemperatureUnitsTypeConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(TCLoggerTemperatureUnits))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is TCLoggerTemperature)
			{
				var c = value as TCLoggerTemperature;
				// fixes a bug whereby the grid puts a comma instead of a dot when editing...
				return String.Format("{0} {1}", c.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), c.UnitsSuffix);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
