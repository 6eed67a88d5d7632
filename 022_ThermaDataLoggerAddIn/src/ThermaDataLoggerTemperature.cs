using System;

namespace ThermaDataLoggerAddIn
{
	/// <summary>
	/// A reading or limit together with the units it is held in. Temperatures convert between °C and °F; relative
	/// humidity and unknown values are returned as held. ReadingFormat.ErrorValue marks a reading in error.
	/// </summary>
	public class ThermaDataLoggerTemperature
	{
		public ThermaDataLoggerTemperature(decimal value, TemperatureIsIn units)
		{
			SetValue(value, units);
		}

		public decimal Value { get; private set; }

		public TemperatureIsIn Units { get; private set; }

		public void SetValue(decimal value, TemperatureIsIn units)
		{
			Value = value;
			Units = units;
		}

		public decimal GetValueAs(TemperatureIsIn units)
		{
			if (IsErrorValue() || Units == units || !Units.IsTemperature() || !units.IsTemperature())
			{
				return Value;
			}
			// 25 °C is 77 °F.
			return units == TemperatureIsIn.DegreesF ? (Value * 1.8M) + 32.0M : (Value - 32.0M) / 1.8M;
		}

		public bool IsErrorValue()
		{
			return Value == ReadingFormat.ErrorValue;
		}

		/// <summary>
		/// This value less the other, in this value's units.
		/// </summary>
		public decimal GetDifference(ThermaDataLoggerTemperature other)
		{
			return Value - other.GetValueAs(Units);
		}

		public override bool Equals(object obj)
		{
			var other = obj as ThermaDataLoggerTemperature;
			return other != null && GetDifference(other) == 0;
		}

		public override int GetHashCode()
		{
			return GetValueAs(TemperatureIsIn.DegreesC).GetHashCode();
		}

		public override string ToString()
		{
			return Value.ToString("0.0") + " " + Units;
		}

		/// <summary>
		/// A trim added to a reading, keeping the reading's units.
		/// </summary>
		public static ThermaDataLoggerTemperature operator +(ThermaDataLoggerTemperature value, ThermaDataLoggerOffset offset)
		{
			if (value.IsErrorValue() || offset == null)
			{
				return value;
			}
			return new ThermaDataLoggerTemperature(value.Value + offset.GetValueAs(value.Units), value.Units);
		}

		public static ThermaDataLoggerTemperature operator -(ThermaDataLoggerTemperature value, ThermaDataLoggerOffset offset)
		{
			if (value.IsErrorValue() || offset == null)
			{
				return value;
			}
			return new ThermaDataLoggerTemperature(value.Value - offset.GetValueAs(value.Units), value.Units);
		}

		public static bool operator >=(ThermaDataLoggerTemperature left, ThermaDataLoggerTemperature right)
		{
			return left.GetDifference(right) >= 0;
		}

		public static bool operator <=(ThermaDataLoggerTemperature left, ThermaDataLoggerTemperature right)
		{
			return left.GetDifference(right) <= 0;
		}

		public static bool operator >(ThermaDataLoggerTemperature left, ThermaDataLoggerTemperature right)
		{
			return left.GetDifference(right) > 0;
		}

		public static bool operator <(ThermaDataLoggerTemperature left, ThermaDataLoggerTemperature right)
		{
			return left.GetDifference(right) < 0;
		}
	}

	public static class TemperatureIsInExtensions
	{
		public static bool IsTemperature(this TemperatureIsIn units)
		{
			return units == TemperatureIsIn.DegreesC || units == TemperatureIsIn.DegreesF;
		}
	}
}
