/*
 * Supplies the factory sensor settings for the TORSAVIO variant, which
 * TORSAVIO_StainlessSteel_FactoryDefaults returns as its only sensor entry; its limits are given
 * in Fahrenheit.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;

namespace TORLANOR.StainlessSteelPro.ProductVariants
{
    /// <summary>
    /// TORSAVIO sensor defaults, the Fahrenheit equivalents of the TORLANOR ones: 257 °F is 125 °C
    /// and -4 °F is -20 °C.
    /// </summary>
    class TORSAVIO_StainlessSteel_FactoryDefault_SensorValues : ISensorSettings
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
                // 125 °C × 1.8 = 225, plus 32 gives 257 °F, the sensor's highest alarm limit.
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Fahrenheit, 257.0M); //By Value
            }
        }

        public ReadingValue LowLimit
        {
            get
            {
                // -20 °C × 1.8 = -36, plus 32 gives -4 °F, which is 20 °C above the sensor's
                // lowest alarm limit of -40 °C.
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Fahrenheit, -4.0M); //By Value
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
