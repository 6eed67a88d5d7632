using System;
using System.ComponentModel;
using System.Data.Common;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;
using System.Runtime.CompilerServices;

namespace FileSupport.AutoArchive
{
    public class AAReturing : ISensorSettings, INotifyPropertyChanged
    {   
        /// <summary>
        /// Reads by ordinal: 1 high limit, 2 low limit, 3 and 4 alarm flags, 5 read type, 6 sensor
        /// name. Column 0 is not read.
        /// </summary>
        public AAReturing(DbDataRecord record)
        {
            SensorReadsIn = SensorReadsType.Counts;
            // Column 5 is read only when the row has more than five fields, and only the value 5
            // selects counts per second. Any other value keeps raw counts.
            if ( record.FieldCount > 5 && record.GetInt64(5) == 5L )
            {
                SensorReadsIn = SensorReadsType.CountsPerSecond;
            }

            InputEnabled = true;
            SensorName = record.GetString(6);
            // Columns 3 and 4 are inverted: true in the row means the alarm is disabled.
            HighAlarmEnabled = !record.GetBoolean(3);
            LowAlarmEnabled = !record.GetBoolean(4);
            // Both limits always share the unit chosen from column 5, so they stay comparable with
            // each other.
            if ( SensorReadsIn == SensorReadsType.CountsPerSecond )
            {
                HighLimit = new Reading(record.GetDecimal(1), ReadingType.CountPerSecond);
                LowLimit = new Reading(record.GetDecimal(2), ReadingType.CountPerSecond);
            }
            else
            {
                HighLimit = new Reading(record.GetDecimal(1), ReadingType.Count);
                LowLimit = new Reading(record.GetDecimal(2), ReadingType.Count);
            }
            // These do not come from the row, so every instance has no latching and no delays.
            AlarmIsLatching = false;
            ThisLogAlarmDelay = TimeSpan.Zero;
            ThisTimeAlarmDelay = TimeSpan.Zero;
        }
        public bool InputEnabled { get; }

        /// <summary>
        /// Name of the sensor which the real-time alarm settings apply to.
        /// </summary>
        public string SensorName { get; }

        /// <summary>
        /// If true, high-alarm settings are enabled for this sensor.
        /// </summary>
        public bool HighAlarmEnabled { get; }

        /// <summary>
        /// If true, low-alarm settings are enabled for this sensor.
        /// </summary>
        public bool LowAlarmEnabled { get; }

        /// <summary>
        /// The high-limit setting for this sensor, defining the upper threshold
        /// at which an alarm is raised.
        /// </summary>
        public Reading HighLimit { get; }

        /// <summary>
        /// The low-limit setting for this sensor, defining the lower threshold
        /// at which an alarm is raised.
        /// </summary>
        public Reading LowLimit { get; }

        /// <summary>
        /// Indicates whether alarms should remain active after their conditions
        /// are no longer met.
        /// </summary>
        public bool AlarmIsLatching { get; }

        /// <summary>
        /// A delay period that must elapse before an alarm is logged.
        /// </summary>
        public TimeSpan ThisLogAlarmDelay { get; }

        /// <summary>
        /// A delay period that must elapse before an alarm is activated.
        /// This helps to suppress transient alarm conditions.
        /// </summary>
        public TimeSpan ThisTimeAlarmDelay { get; }

        /// <summary>
        /// Specifies how the sensor interprets readings - either as raw counts,
        /// or as counts per second.
        /// </summary>
        public SensorReadsType SensorReadsIn { get; }



        /// <summary>
        /// Event that will be fired if Property changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


    }
}
