/*
 * Wraps a stored device reading as an IHistoricReading. The reading is converted to Celsius,
 * checked against the sensor's limits, and its time is returned as local time. Every setter
 * discards its value.
 */
using System;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using MSDataSource.AddInViews;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// A concrete implementation of <see cref="IHistoricReading"/>.
    /// </summary>
    internal class HistoricReading : IHistoricReading
    {
        readonly SavedReading p;
        private readonly ILoggerTypeSensorInformation sensorInformation;

        public HistoricReading(SavedReading p, ILoggerTypeSensorInformation SensorInformation)
        {
            this.p = p;
            sensorInformation = SensorInformation;
        }

        #region IReading Members

        /// <summary>
        /// Always 0; the setter discards its value.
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
                decimal dec;

                // Any unit other than Celsius is treated as Fahrenheit, so 212 gives (212 - 32) /
                // 1.8 = 100.
                if (p.Units == SavedReading.UnitsEnum.Celsius)
                {
                    dec = (p.Reading);
                }
                else
                {
                    dec = (p.Reading - (decimal)32.0) / (decimal)1.8;
                }

                // The limits are inclusive and in Celsius. A converted value outside them returns
                // -5555.5 in place of the reading.
                if (dec <= sensorInformation.MaximumReadingBeforeErrInC && dec >= sensorInformation.MinimumReadingBeforeErrInC)
                {
                    return dec;
                }
                else
                {
                    return (decimal)-5555.5;
                }
            }
            set { }
        }

        public DateTime timeOfReading
        {
            get
            {
                // A reading with no stored time throws instead of returning a default date.
                if (p.IndicatedDateTime == null)
                {
                    throw new ArgumentOutOfRangeException("timeOfReading");
                }
                // ToLocalTime leaves a Local value unchanged and treats an Unspecified one as UTC.
                return p.IndicatedDateTime.Value.ToLocalTime();
            }
            set { }
        }

        #endregion
    }
}
