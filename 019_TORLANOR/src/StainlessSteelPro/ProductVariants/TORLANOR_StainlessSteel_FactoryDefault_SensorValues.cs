/*
 * Supplies the factory sensor settings for the TORLANOR variant, which
 * TORLANOR_StainlessSteel_FactoryDefaults returns as its only sensor entry.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;

namespace TORLANOR.StainlessSteelPro.ProductVariants
{
    /// <summary>
    /// TORLANOR sensor defaults: input on, both alarms on, high 125.0 °C and low -20.0 °C, no alarm
    /// delays, not latching.
    /// </summary>
    class TORLANOR_StainlessSteel_FactoryDefault_SensorValues : ISensorSettings
    {

        public bool InputEnabled
        {
            get
            {
                return true; //default to enabled
            }
        }

        public string SensorName
        {
            get
            {
                // Six characters, well inside the sensor's 32-byte name limit.
                return "SENSOR";
            }
        }

        public bool HighAlarmEnabled
        {
            get
            {
                return true; 
            }
        }

        public bool LowAlarmEnabled
        {
            get
            {
                return true; 
            }
        }

        public ReadingValue HighLimit
        {
            get
            {
                // 125.0 °C is the same value as StainlessSteelSensor's MaximumAlarmLimitInC, the
                // highest alarm limit it accepts.
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Celsius, 125.0M); //By Value
            }
        }

        public ReadingValue LowLimit
        {
            get
            {
                // -20.0 °C lies 20 °C above the sensor's lowest alarm limit of -40.0 °C.
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Celsius, -20.0M); //By Value
            }
        }

        public bool AlarmIsLatching
        {
            get { return false; }
        }

        public TimeSpan ThisLogAlarmDelay
        {
            get { return TimeSpan.Zero; } //0 secs
        }

        public TimeSpan ThisTimeAlarmDelay
        {
            get { return TimeSpan.Zero; } //0 secs
        }
    }
}
