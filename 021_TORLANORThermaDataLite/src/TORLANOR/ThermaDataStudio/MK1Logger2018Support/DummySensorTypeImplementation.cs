/*
 * Fixed description of a temperature sensor in which every property returns a constant. It allows
 * one decimal place, alarm limits from -40.0 to 125.0 C, optional high and low alarms, trimming,
 * and no sensor name.
 */
namespace TORLANOR.ThermaDataStudio.MK1Logger2018Support
{
	using TORLANOR.ThermaDataLoggerMK1.Protocol;
	using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
	using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
	using TORLANOR.ThermaDataStudio.CommonInterfaces2;

	internal class DummySensorTypeImplementation : ILoggerTypeSensorInformation
	{
		public int MaxNoDecimalPlacesToShow
		{
			get { return 1; }
		}

		/// <summary>
		/// Reading limits sit 0.5 C outside the alarm limits: 125.5 against 125.0 C here, and -40.5
		/// against -40.0 C below.
		/// </summary>
		public decimal MaximumReadingBeforeErrInC
		{
			get { return 125.5m; }
		}

		public decimal MinimumReadingBeforeErrInC
		{
			get { return -40.5m; }
		}

		public decimal MaximumAlarmLimitInC
		{
			get { return 125.0m; }
		}

		public decimal MinimumAlarmLimitInC
		{
			get { return -40.0m; }
		}

		public bool SensorCanBeDisabled
		{
			get { return false; }
		}

		public bool HighAlarmCanBeDisabled
		{
			get { return true; }
		}

		public bool LowAlarmCanBeDisabled
		{
			get { return true; }
		}

		public bool SupportsSensorName
		{
			get { return false; }
		}

		/// <summary>
		/// Zero, consistent with SupportsSensorName returning false.
		/// </summary>
		public int MaximumNumberOfBytesInSensorName
		{
			get { return 0; }
		}

		public bool SupportsTrimmingInput
		{
			get { return true; }
		}

		/// <summary>
		/// Trim range is symmetric, from -5.0 to +5.0 C.
		/// </summary>
		public decimal MaximumTrimAllowsInC
		{
			get { return 5.0m; }
		}

		public decimal MinimumTrimAllowsInC
		{
			get { return -5.0m; }
		}

		public SensorReadsType SensorReads
		{
			get { return SensorReadsType.Temperature; }
		}
	}
}
