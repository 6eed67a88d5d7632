/*
 * Describes the single internal sensor of the stainless variants in Celsius, with constant values
 * for the error thresholds, alarm limits, sensor-name size and trim range.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    internal class StainlessSteel_Sensor : ILoggerTypeSensorInformation
    {
        public SensorReadsType SensorReads => SensorReadsType.Internal;
        public int MaxNoDecimalPlacesToShow => 1;
        /// <summary>
        /// The error thresholds lie 0.5 °C beyond the alarm limits. Alarms can be set from -40.0 to
        /// +125.0, while the error thresholds are -40.5 and +125.5.
        /// </summary>
        public decimal MaximumReadingBeforeErrInC => +125.5m;
        public decimal MinimumReadingBeforeErrInC => -40.5m;
        public decimal MaximumAlarmLimitInC => +125.0m;
        public decimal MinimumAlarmLimitInC => -40.0m;
        public bool SensorCanBeDisabled => false;
        public bool HighAlarmCanBeDisabled => true;
        public bool LowAlarmCanBeDisabled => true;
        public bool SupportsSensorName => true;
        public int MaximumNumberOfBytesInSensorName => 32;
        public bool SupportsTrimmingInput => true;
        /// <summary>
        /// The trim range is symmetric and allows an offset of up to 3 °C in either direction.
        /// </summary>
        public decimal MaximumTrimAllowsInC => 3m;
        public decimal MinimumTrimAllowsInC => -3m;
    }
}
