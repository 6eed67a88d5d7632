using System;

using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using MSDataSource.AddInViews;

using DevExpress.XtraEditors;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
	static class ReadingTrimExtensionMethods
	{
		/// <summary>
		/// Fill the given combo box with the items of a trim drop down based on what the current temperature reported is.
		/// </summary>
		/// <remarks>
		/// The min and max supported range of the trim combo drop down box is -3 to 3 degrees C, this method will fit the trim inside that range.
		/// </remarks>
		/// <param name="cb">The combo box to fill</param>
		/// <param name="live">The live reading this combo box will set trim for</param>
		/// <param name="TrimInC">The current trim value</param>
		/// <param name="displayFormatter">The display formatter for the live reading</param>
		internal static void FillWithItems(this ComboBoxEdit cb,
										   TemperatureStorage live,
										   decimal TrimInC,
										   IMSReadingFormat2 displayFormatter)
		{
			// The try/finally makes sure EndUpdate always runs, so the list leaves update mode
			// even if building an item throws.
			cb.Properties.Items.BeginUpdate();
			try
			{
				cb.Properties.Items.Clear();

				// Decimal steps land exactly on 3, giving 61 items (-3.0, -2.9 … 3.0) at one
				// decimal place, or 7 items (-3 … 3) when the formatter shows no decimals.
				decimal increment = .1M;
				if (displayFormatter.NumberOfDecimalPlaces == 0)
				{
					increment = 1M;
				}

				if (displayFormatter.UnitsAsEnum == UnitsType.Fahrenheit)
				{
					for (decimal i = -3M; i <= 3M; i = i + increment)
					{
						// The reading in C minus the current trim is the untrimmed value, so each
						// item offers that base shifted by its own offset i.
						cb.Properties.Items.Add(new ReadingTrim.ReadingTrimComboDropDown(live.ToDegreesCForStudio() - TrimInC, i, displayFormatter));
					}
				}
				else
				{
					for (decimal i = -3M; i <= 3M; i = i + increment)
					{
						cb.Properties.Items.Add(new ReadingTrim.ReadingTrimComboDropDown(live.ToDegreesCForStudio() - TrimInC, i, displayFormatter));
					}
				}
			}
			finally
			{
				cb.Properties.Items.EndUpdate();
			}

			// This runs after EndUpdate, over the finished list. An item is selected when its Diff
			// from the current trim is under .01. If several match, the last one wins. If none
			// match (for example a trim outside -3..3 or off the step grid), SelectedItem is left
			// unchanged.
			foreach (var item in cb.Properties.Items)
			{
				var t = item as ReadingTrim.ReadingTrimComboDropDown;
				if (t != null)
				{
					if (ReadingTrim.Diff(t.TrimValue, TrimInC) < .01M)
					{
						cb.SelectedItem = item;
					}
				}
			}

		}
	}

	public static class ReadingValueExtensions
	{
		/// <summary>
		/// The reading keeps the unit the logger reported. NEG becomes 0.0 °C instead of throwing,
		/// and any other unit throws ArgumentOutOfRangeException.
		/// </summary>
		public static TemperatureStorage ToTemperatureStorage(this ReadingValue source)
		{
			if (source == null)
			{
			  throw new ArgumentNullException("source");
			}

			switch (source.Units)
			{
				case ReadingValueUnitsOrSpecialEnum.DegreesF:
				{
					return new TemperatureStorage(TemperatureReadingType.Fahrenheit, source.Reading);
				}
				case ReadingValueUnitsOrSpecialEnum.DegreesC:
				{
					return new TemperatureStorage(TemperatureReadingType.Celsius, source.Reading);
				}
				case ReadingValueUnitsOrSpecialEnum.NEG:
				{
					return new TemperatureStorage(TemperatureReadingType.Celsius, 0.0M);
				}
				default:
					throw new ArgumentOutOfRangeException("source");
			}
		}

		public static TemperatureStorage ToTemperatureStorageInC(this ReadingValue source)
		{
			if (source == null)
			{
			  throw new ArgumentNullException("source");
			}

			switch (source.Units)
			{
				case ReadingValueUnitsOrSpecialEnum.DegreesF:
				{
					// For example, 212 °F becomes (212 - 32) / 1.8 = 100 °C.
					return new TemperatureStorage(TemperatureReadingType.Celsius, (source.Reading - 32) / 1.8M);
				}
				case ReadingValueUnitsOrSpecialEnum.DegreesC:
				{
					return new TemperatureStorage(TemperatureReadingType.Celsius, source.Reading);
				}
				case ReadingValueUnitsOrSpecialEnum.NEG:
				{
					return new TemperatureStorage(TemperatureReadingType.Celsius, 0.0M);
				}
				default:
					throw new ArgumentOutOfRangeException("source");
			}
		}

		public static TemperatureStorage ToTemperatureStorageInF(this ReadingValue source)
		{
			if (source == null)
			{
			  throw new ArgumentNullException("source");
			}

			switch (source.Units)
			{
				case ReadingValueUnitsOrSpecialEnum.DegreesF:
				{
					return new TemperatureStorage(TemperatureReadingType.Fahrenheit, source.Reading);
				}
				case ReadingValueUnitsOrSpecialEnum.DegreesC:
				{
					// For example, 100 °C becomes 100 * 1.8 + 32 = 212 °F.
					return new TemperatureStorage(TemperatureReadingType.Fahrenheit, source.Reading * 1.8M + 32);
				}
				case ReadingValueUnitsOrSpecialEnum.NEG:
				{
					// NEG yields 0 in the requested unit, so this gives 0 °F, which is a different
					// temperature from the 0 °C the other two methods return.
					return new TemperatureStorage(TemperatureReadingType.Fahrenheit, 0.0M);
				}
				default:
					throw new ArgumentOutOfRangeException("source");
			}
		}

		/// <summary>
		/// Only ManualStart maps to a delayed start. Every other mode, including values not listed,
		/// starts immediately.
		/// </summary>
		public static StartOptionsEnum ToStartOptionsEnum(this StartModeEnum source)
		{
			switch (source)
			{
				case StartModeEnum.ManualStart:
					return StartOptionsEnum.DelayedStart;
				case StartModeEnum.RealTimeCapture:
					return StartOptionsEnum.ImmediateStart;
				case StartModeEnum.QuickStart:
					return StartOptionsEnum.ImmediateStart;
				default:
					return StartOptionsEnum.ImmediateStart;
			}
		}

		/// <summary>
		/// Realtime maps to EndOfBattery and Endless to FilledLogger. Unlisted values fall back to
		/// FilledLogger.
		/// </summary>
		public static StopOptionsEnum ToStopOptionsEnum(this StopModeEnum source)
		{
			switch (source)
			{
				case StopModeEnum.Realtime:
					return StopOptionsEnum.EndOfBattery;
				case StopModeEnum.TimeBased:
					return StopOptionsEnum.LogForTime;
				case StopModeEnum.SampleBased:
					return StopOptionsEnum.NumberOfReadingsBased;
				case StopModeEnum.Endless:
					return StopOptionsEnum.FilledLogger;
				case StopModeEnum.UntilTime:
					return StopOptionsEnum.UntilDateTime;
				default:
					return StopOptionsEnum.FilledLogger;
			}
		}
		///<summary>
		///Converts the given <paramref name="source"/> to <see cref="Nullable&lt;DateTime&gt;"/>
		///</summary>
		///<param name="source">The DateTimeOrNotSpecified we we will be converting into a System.Nullable&lt;DateTime&gt;. This cannot be <see langword="null" /></param> 
		///<exception cref="ArgumentNullException">If the <paramref name="source"/> is null an exception is thrown.</exception>
		///<returns>The converted <see cref="DateTimeOrNotSpecified"/> or null</returns>
		public static DateTime? ToNullableDateTime(this DateTimeOrNotSpecified source)
		{
			if (source == null) throw new ArgumentNullException("source");
		

			// Value is read only in the SpecifiedDateTime state.
			switch (source.State)
			{
				case DateTimeOrNotSpecifiedState.SpecifiedDateTime:
				{
					return source.Value;
				}
				default:
				{
					// In the defaul cause its fine to return the default value which in the case of a nullable is null.
					return default(DateTime?);
				}
			}
		}

	} // class ReadingValueExtensions
}
