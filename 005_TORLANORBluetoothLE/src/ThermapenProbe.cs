namespace TORLANOR.BluetoothLE
{
    using System;
    using System.ComponentModel;

    using TORLANOR.BluetoothLEProducts;

    using MSDataSource.AddInViews;

    /// <summary>
    /// Class to represent a thermapen probe.
    /// </summary>
    public class ThermapenProbe : IDisposable
    {
        /// <summary>
        /// Instrument this represents.
        /// </summary>
        internal ThermaPenBlueInstrument Instrument;
        /// <summary>
        /// ID on the MS system for the first probe.
        /// </summary>
        internal int Probe1Id;
        /// <summary>
        /// ID on the MS system for the second probe.
        /// </summary>
        internal int Probe2Id;

        /// <summary>
        /// Create this class as a wrapper for a thermapen instrument
        /// I does not take ownership of the instrument it merely wraps
        /// it
        /// </summary>
        /// <param name="i">the instrument to wrap</param>
        /// <param name="id1">ID of the first probe in Thermadata studio. -1 if unsure.</param>
        /// <param name="id2">ID of the second probe in Thermadata studio. -1 if unsure or not connected.</param>
        internal ThermapenProbe(ThermaPenBlueInstrument i, int id1, int id2)
        {
            // -1 is the lowest accepted ID and stands for "unsure" or "not connected".
            if (id1 < -1)
            {
                throw new ArgumentOutOfRangeException("id1");
            }

            if (id2 < -1)
            {
                throw new ArgumentOutOfRangeException("id2");
            }

            // The IDs are checked before the instrument, so a bad ID with a null instrument raises
            // the ID error.
            if (i == null)
            {
                throw new ArgumentNullException("i");
            }

            // Only the reference is kept. This class does not own the instrument, and Dispose
            // leaves it alone.
            this.Instrument = i;
            this.Probe1Id = id1;
            this.Probe2Id = id2;
        }

        /// <summary>
        /// Get the name of the instrument
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Instrument is a writable internal field and can be null after construction.
            if (this.Instrument == null)
            {
                return string.Empty;
            }

            return this.Instrument.DeviceName;
        }

        /// <summary>
        /// Don't call this, BluetoothLEProducts.dll we wrap don't implement IDisposable,
        /// This exists for .NET apps using our model.
        /// Calling this does nothing
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Update host with the column ID information for this instrument
        /// </summary>
        /// <param name="host">Host to update</param>
        public void UpdateHost(TORLANOR.ThermaDataStudio.CommonInterfaces2.IMSDataSourceHost8 host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            host.UpdateProbeInformation(this.Probe1Id, GetSensorLimit(this.Instrument.Sensor1HighLimit.IsDisabled, this.Instrument.Sensor1HighLimit.Limit),
                                                        GetSensorLimit(this.Instrument.Sensor1LowLimit.IsDisabled, this.Instrument.Sensor1LowLimit.Limit),
                                                        GetSensorTrim(this.Instrument.Sensor1Trim),
                                                        this.Instrument.Sensor1TrimDate);

            // -1 means no second probe, so only the first probe is updated. The first probe is
            // always updated, even when its ID is -1.
            if (this.Probe2Id != -1)
            {
                host.UpdateProbeInformation(this.Probe2Id, GetSensorLimit(this.Instrument.Sensor2HighLimit.IsDisabled, this.Instrument.Sensor2HighLimit.Limit),
                                                        GetSensorLimit(this.Instrument.Sensor2LowLimit.IsDisabled, this.Instrument.Sensor2LowLimit.Limit),
                                                        GetSensorTrim(this.Instrument.Sensor2Trim),
                                                        this.Instrument.Sensor2TrimDate);
            }
        }

        #region Static Methods

        /// <summary>
        /// Helper method to return the value of SensorLimit or decimal marker (-6666.6) if <paramref name="isSensorLimitDisabled"/> is set.
        /// </summary>
        /// <param name="isSensorLimitDisabled"><c>true</c> if the Sensor Limit is disabled.</param>
        /// <param name="sensorLimit">The sensor limit.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static decimal GetSensorLimit(bool isSensorLimitDisabled, decimal sensorLimit)
        {
            // A disabled limit is sent as the fixed marker -6666.6 instead of its Limit, so a
            // disabled limit of 100 is reported as -6666.6 while an enabled one is reported as
            // 100.
            return isSensorLimitDisabled ? -6666.6m : sensorLimit;
        }

        /// <summary>
        /// Helper method to return the value of specified TemperatureReading or return 0 if instance is null.
        /// </summary>
        /// <param name="trim"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static decimal GetSensorTrim(TemperatureReading trim)
        {
            // A missing trim is reported as a zero offset, which the host receives the same as a
            // real zero offset.
            return trim == null ? 0m : trim.Reading;
        }

        #endregion
    }
}
