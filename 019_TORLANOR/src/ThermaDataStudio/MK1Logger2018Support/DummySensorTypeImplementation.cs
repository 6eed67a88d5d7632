/*
 * Supplies fixed sensor capabilities: temperature readings with one decimal place, alarm limits
 * from -20.0 to 125.0 °C, reading bounds half a degree wider at -20.5 and 125.5, trim of ±5 °C, no
 * sensor name, and a sensor that cannot be disabled while both alarms can.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.MK1Logger2018Support
{
    class DummySensorTypeImplementation : ILoggerTypeSensorInformation
    {
        public int MaxNoDecimalPlacesToShow => 1;
        public decimal MaximumReadingBeforeErrInC => 125.5m;
        public decimal MinimumReadingBeforeErrInC => -20.5m;
        public decimal MaximumAlarmLimitInC => 125.0m;
        public decimal MinimumAlarmLimitInC => -20.0m;
        public bool SensorCanBeDisabled => false;
        public bool HighAlarmCanBeDisabled => true;
        public bool LowAlarmCanBeDisabled => true;
        public bool SupportsSensorName => false;
        public int MaximumNumberOfBytesInSensorName => 0;
        public bool SupportsTrimmingInput => true;
        public decimal MaximumTrimAllowsInC => 5.0m;
        public decimal MinimumTrimAllowsInC => -5.0m;
        public SensorReadsType SensorReads =>  SensorReadsType.Temperature;

    }
}
