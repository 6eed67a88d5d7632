using System;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger
{
    /// <summary>
    /// Enable flags are separate from the limit values, so a limit can be held while its alarm is
    /// off.
    /// </summary>
    public interface ISensorSettings : INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets a value indicating whether [alarm is latching].
        /// </summary>
        bool AlarmIsLatching { get; }

        bool HighAlarmEnabled { get; }

        /// <summary>
        ///     Gets the high limit.
        /// </summary>
        Reading HighLimit { get; }

        bool InputEnabled { get; }

        bool LowAlarmEnabled { get; }

        /// <summary>
        ///     Gets the low limit.
        /// </summary>
        Reading LowLimit { get; }

        /// <summary>
        ///     Gets the name of the sensor.
        /// </summary>
        /// <value>
        ///     The name of the sensor.
        /// </value>
        string SensorName { get; }

        TimeSpan ThisLogAlarmDelay { get; }

        TimeSpan ThisTimeAlarmDelay { get; }

        /// <summary>
        ///     Gets the sensor reads in.
        /// </summary>
        SensorReadsType SensorReadsIn { get; }
    }
}
