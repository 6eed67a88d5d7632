/*
 * Presents one saved logger reading as an IHistoricReading, with the value in Celsius checked
 * against the sensor's limits and the time in local time. The getters compute their result on each
 * read, and the setters discard their input.
 */
using System;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using MSDataSource.AddInViews;

namespace TORLANOR.ThermaDataLite
{
    internal class HistoricReading : IHistoricReading
    {
        private SavedReading p;
        private readonly ILoggerTypeSensorInformation sensorInformation;

        public HistoricReading(SavedReading p, ILoggerTypeSensorInformation SensorInformation)
        {
            this.p = p;
            sensorInformation = SensorInformation;
        }

        /// <summary>
        /// The getter always returns 0, whatever is assigned.
        /// </summary>
        public int probeID
        {
            get { return 0; }

            set { }
        }

        public decimal reading
        {
            get
            {
                decimal result;
                // Any unit other than DegC is converted as Fahrenheit. For example, 212 gives (212
                // - 32) / 1.8 = 100.
                if (p.Units == SavedReading.UnitsEnum.DegC)
                {
                    result = p.Reading;
                }
                else
                {
                    result = (p.Reading - 32.0m) / 1.8m;
                }

                // Both limits are inclusive. A converted value outside them returns -5555.5m
                // instead of the reading.
                return (result <= sensorInformation.MaximumReadingBeforeErrInC) && (result >= sensorInformation.MinimumReadingBeforeErrInC) ? result : -5555.5m;
            }

            set { }
        }

        public DateTime timeOfReading
        {
            get
            {
                // A reading with no timestamp throws instead of returning a default DateTime.
                if (p.IndicatedDateTime == null)
                {
                    throw new ArgumentOutOfRangeException(nameof(timeOfReading));
                }

                return p.IndicatedDateTime.Value.ToLocalTime();
            }

            set { }
        }
    }
}
