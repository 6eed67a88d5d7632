using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using MSDataSource.AddInViews.Standard;
using System.Diagnostics;

namespace TORLANOR.ThermaDataStudio
{
	public static class ExtensionMethods
	{
		public static IHistoricReading ToStandard(this HistoricReading value, int probeID)
		{
			return new StandardHistoricReadingWrapper(value, probeID);
		}

		private class StandardHistoricReadingWrapper : IHistoricReading
		{
			HistoricReading value;
			public StandardHistoricReadingWrapper(HistoricReading value, int probeID)
			{
				this.value = value;
				this.probeID = probeID;
			}

			public int probeID
			{
				get; set;
			}

			/// <summary>
			/// Disabled becomes -6666.66, which IsPendingValue matches, and Fahrenheit is converted
			/// to Celsius. Peak and unknown types become -5555.55, which IsErrorValue matches.
			/// </summary>
			public decimal reading
			{
				get
				{
					switch (value.Reading.ReadingType)
					{
						case ReadingType.Disabled:
							return (decimal)(-6666.66);
						case ReadingType.TDSData:
							return value.Reading.Value;
						case ReadingType.TDSDataCentigrade:
							{
								return value.Reading.Value;
							}
						case ReadingType.TDSDataFahrenheit:
							{
								return (value.Reading.Value - (decimal)32.0) / (decimal)1.8;
							}
						case ReadingType.Peak:
							return (decimal)(-5555.55);
						default:
							if (Debugger.IsAttached)
							{
								System.Diagnostics.Debugger.Break();
							}
							return (decimal)(-5555.55);
					}
				}
				set
				{
					throw new System.NotSupportedException();
				}
			}

			public System.DateTime timeOfReading
			{
				get
				{
					return value.DateTimeOffset.UtcDateTime;
				}
				set
				{
					throw new System.NotSupportedException();
				}
			}
		}


		/// <summary>
		/// The ranges -280 to -270 and 2789.7 to 2789.9 also count as error values. These same
		/// ranges are shared with IsPendingValue.
		/// </summary>
		public static bool IsErrorValue(this decimal reading)
		{
			// no more 55555 -55C implies error/offline. Checking for -55C is misleading
			//               -55C is a genuine reading.
			return (reading > (decimal)(-5555.56)) && (reading < (decimal)(-5555.54))
				|| (reading > ((decimal)(-280.0))) && (reading < ((decimal)(-270.0)))
				|| (reading > (decimal)(2789.7)) && (reading < ((decimal)(2789.9)));
		}

		public static bool IsAuditValue(this decimal reading)
		{
			return (reading > (decimal)(-7778.0)) && (reading < (decimal)(-7776.0));
		}

		public static bool IsPendingValue(this decimal reading)
		{
			return (reading < (decimal)(-6666.64)) && (reading > (decimal)(-6666.67))
				|| (reading > ((decimal)(-280.0))) && (reading < ((decimal)(-270.0)))
				|| (reading > (decimal)(2789.7)) && (reading < ((decimal)(2789.9)));
		}

		public static bool IsDisabledValue(this decimal reading)
		{
			// Exactly -250 counts as disabled; a stored code of 0 would convert to -250 but is
			// returned as null.
			return reading < (decimal)(-1000.0) && reading > (decimal)(-3000.0) || reading > (decimal)(1373.0) && reading < (decimal)(3000.0) || reading == (decimal)(-250.0);

		}

		/// <summary>
		/// Rounds half up at the next unit down, e.g. 10:29:30 rounded to the minute gives
		/// 10:30:00. Kind is not carried over; an unknown RoundTo gives DateTime.MinValue.
		/// </summary>
		public static System.DateTime Round(this System.DateTime d, RoundTo rt)
		{
			System.DateTime toRet = new System.DateTime();
			switch (rt)
			{
				case RoundTo.Second:
					toRet = new System.DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
					if (d.Millisecond >= 500)
					{
						toRet = toRet.AddSeconds(1);
					}
					break;
				case RoundTo.Minute:
					toRet = new System.DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0);
					if (d.Second >= 30)
					{
						toRet = toRet.AddMinutes(1);
					}
					break;
				case RoundTo.Hour:
					toRet = new System.DateTime(d.Year, d.Month, d.Day, d.Hour, 0, 0);
					if (d.Minute >= 30)
					{
						toRet = toRet.AddHours(1);
					}
					break;
				case RoundTo.Day:
					toRet = new System.DateTime(d.Year, d.Month, d.Day, 0, 0, 0);
					if (d.Hour >= 12)
					{
						toRet = toRet.AddDays(1);
					}
					break;
			}
			return toRet;
		}

		public enum RoundTo
		{
			Second = 0,
			Minute = 1,
			Hour = 2,
			Day = 3
		}

		/// <summary>
		/// In ascending keys, the index of the first key at or after value (the count when none is);
		/// the entries from a start to an end are those between the two indexes.
		/// </summary>
		public static int FindFirstIndexGreaterThanOrEqualTo(this System.Collections.Generic.IList<long> sortedKeys, long value)
		{
			int low = 0;
			int high = sortedKeys.Count;
			while (low < high)
			{
				int middle = low + (high - low) / 2;
				if (sortedKeys[middle] < value)
					low = middle + 1;
				else
					high = middle;
			}
			return low;
		}

		/// <summary>
		/// The index one past the last key before value, which for distinct ascending keys is the
		/// first at or after it.
		/// </summary>
		public static int FindLastIndexGreaterThanOrEqualTo(this System.Collections.Generic.IList<long> sortedKeys, long value)
		{
			return FindFirstIndexGreaterThanOrEqualTo(sortedKeys, value);
		}
	}
}
