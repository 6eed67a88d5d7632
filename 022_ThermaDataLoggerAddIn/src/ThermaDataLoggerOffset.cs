namespace ThermaDataLoggerAddIn
{
	/// <summary>
	/// A trim (a difference between two readings) with its units: between °C and °F it scales by 1.8 with no zero
	/// shift, so 1 °C is 1.8 °F.
	/// </summary>
	public class ThermaDataLoggerOffset
	{
		public ThermaDataLoggerOffset(decimal value, TemperatureIsIn units)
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
			if (Units == units || !Units.IsTemperature() || !units.IsTemperature())
			{
				return Value;
			}
			return units == TemperatureIsIn.DegreesF ? Value * 1.8M : Value / 1.8M;
		}

		/// <summary>
		/// This offset less the other, in this offset's units.
		/// </summary>
		public decimal GetDifference(ThermaDataLoggerOffset other)
		{
			return Value - other.GetValueAs(Units);
		}
	}
}
