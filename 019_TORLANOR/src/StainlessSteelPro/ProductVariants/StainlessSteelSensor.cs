/*
 * Describes the stainless steel logger's temperature input to the shared interfaces: readings
 * shown to one decimal place, fixed error and alarm ranges in Celsius, a name of up to 32 bytes,
 * and a trim of up to ±3 °C.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.StainlessSteelPro.ProductVariants
{
    class StainlessSteelSensor : ILoggerTypeSensorInformation
    {
        public SensorReadsType SensorReads
        {
            get
            {
                return SensorReadsType.SensorsTemperature;
            }
        }

        public int MaxNoDecimalPlacesToShow
        {
            get
            {
                return 1; //0.0
            }
        }

        /// <summary>
        /// The error bounds of 125.5 and -40.5 °C lie 0.5 °C outside the alarm limits of 125.0 and
        /// -40.0 °C.
        /// </summary>
        public decimal MaximumReadingBeforeErrInC
        {
            get { return 125.5M; }
        }

        public decimal MinimumReadingBeforeErrInC
        {
            get { return -40.5M; }
        }

        public decimal MaximumAlarmLimitInC
        {
            get { return 125.0M; }
        }

        public decimal MinimumAlarmLimitInC
        {
            get { return -40.0M; }
        }

        /// <summary>
        /// The input cannot be switched off, but each of its alarms can.
        /// </summary>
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
            get { return true; }
        }

        public int MaximumNumberOfBytesInSensorName
        {
            get { return 32; }
        }

        public bool SupportsTrimmingInput
        {
            get { return true; }
        }

        /// <summary>
        /// Trim can be anywhere from -3 to +3 °C, a span of 6 °C.
        /// </summary>
        public decimal MaximumTrimAllowsInC
        {
            get { return 3M; }
        }

        public decimal MinimumTrimAllowsInC
        {
            get { return -3M; }
        }
    }
}
