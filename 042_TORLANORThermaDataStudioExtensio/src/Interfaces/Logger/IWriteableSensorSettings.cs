using System;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger
{
    /// <summary>
    ///     Settings for a sensor
    /// </summary>
    public interface IWriteableSensorSettings : ISensorSettings
    {
        /// <summary>
        /// Each member hides its ISensorSettings counterpart with new and adds a setter; change
        /// notification comes from the inherited PropertyChanged. Through an ISensorSettings
        /// reference only the getters show.
        /// </summary>
        new bool AlarmIsLatching { get; set; }

        new bool HighAlarmEnabled { get; set; }

        /// <summary>
        ///     Gets the high limit.
        /// </summary>
        new Reading HighLimit { get; set; }

        new bool InputEnabled { get; set; }

        new bool LowAlarmEnabled { get; set; }

        /// <summary>
        ///     Gets the low limit.
        /// </summary>
        new Reading LowLimit { get; set; }

        /// <summary>
        ///     Gets the name of the sensor.
        /// </summary>
        /// <value>
        ///     The name of the sensor.
        /// </value>
        new string SensorName { get; set; }

        new TimeSpan ThisLogAlarmDelay { get; set; }

        new TimeSpan ThisTimeAlarmDelay { get; set; }

        new SensorReadsType SensorReadsIn { get; set; }
    }
}
