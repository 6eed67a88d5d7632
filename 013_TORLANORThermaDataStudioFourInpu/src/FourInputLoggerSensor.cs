/*
 * Describes the range and capabilities of one temperature input. FourInputLoggerType repeats this
 * description for each of its four channels.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Humanizer;
using System.Diagnostics.CodeAnalysis;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    [ExcludeFromCodeCoverage]
    class FourInputLoggerSensor : ILoggerTypeSensorInformation
    {
        public SensorReadsType SensorReads { get { return SensorReadsType.Temperature; } }
        public int MaxNoDecimalPlacesToShow
        {
            get { return 1; }
        }

        /// <summary>
        /// Readings are treated as errors 1 °C beyond the alarm-limit range. Values above 1373 °C
        /// or below -101 °C are errors, while alarm limits may be set from -100 °C to 1372 °C.
        /// </summary>
        public decimal MaximumReadingBeforeErrInC { get { return 1373.0M; } }
        public decimal MinimumReadingBeforeErrInC { get { return -101.0M; } }
        public decimal MaximumAlarmLimitInC { get { return 1372.0M; } }
        public decimal MinimumAlarmLimitInC { get { return -100.0M; } }

        public bool SensorCanBeDisabled { get { return true; } }
        public bool HighAlarmCanBeDisabled { get { return true; } }
        public bool LowAlarmCanBeDisabled { get { return true; } }

        public bool SupportsSensorName { get { return true; } }
        /// <summary>
        /// This is one byte fewer than the 32-character instrument name limit in
        /// FourInputLoggerType.
        /// </summary>
        public int MaximumNumberOfBytesInSensorName { get { return 31; } }

        public bool SupportsTrimmingInput
        {
            get { return true; }
        }

        /// <summary>
        /// Trim offsets are bounded to ±3 °C on each input.
        /// </summary>
        public decimal MaximumTrimAllowsInC
        {
            get { return +3.0M; }
        }

        public decimal MinimumTrimAllowsInC
        {
            get { return -3.0M; }
        }
    }
}
