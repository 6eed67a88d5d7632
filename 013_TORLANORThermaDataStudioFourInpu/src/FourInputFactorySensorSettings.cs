/*
 * Supplies fixed factory defaults for one logger channel. Every property returns a constant except
 * SensorName, which is built from the channel number given to the constructor.
 */
using System;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    [ExcludeFromCodeCoverage]
    class FourInputFactorySensorSettings : ISensorSettings
    {
        private readonly int sensorNo;

        public FourInputFactorySensorSettings(int sensorNo)
        {
            this.sensorNo = sensorNo;
        }

        public bool InputEnabled { get { return true; } }
        /// <summary>
        /// The invariant culture keeps the digits the same on any machine locale, so channel 3
        /// always gives "SENSOR 3".
        /// </summary>
        public string SensorName { get { return "SENSOR " + sensorNo.ToString(CultureInfo.InvariantCulture); } }
        public bool HighAlarmEnabled { get { return true; } }
        public bool LowAlarmEnabled { get { return true; } }
        /// <summary>
        /// The defaults put the high alarm at 125 °C and the low alarm at -40 °C. Both alarms are
        /// enabled and latching, with no delay on either.
        /// </summary>
        public ReadingValue HighLimit { get { return ReadingValue.DegC(125.0M); } }
        public ReadingValue LowLimit { get { return ReadingValue.DegC(-40.0M); } }
        public bool AlarmIsLatching { get { return true; } }
        public System.TimeSpan ThisLogAlarmDelay { get { return TimeSpan.Zero; } }
        public System.TimeSpan ThisTimeAlarmDelay { get { return TimeSpan.Zero; } }
    }
}
