/*
 * Writes a new trim to a connected MK1 logger on a BackgroundWorker thread. The constructor only
 * stores its arguments, and all device traffic happens in DoWork. DoWork opens the instrument and
 * writes a sensor information packet carrying the new trim. It then writes a calibration packet
 * holding the trim password, and disposes the instrument in every case.
 */
namespace TORLANOR.ThermaDataLite.Comms_State_Machines
{
    using System;
    using Controls;
    using System.ComponentModel;
    using System.Threading;
    using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
    using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
    using Stateless;

    internal class SetTrimSupportObject : ICommsStateMachine, IDisposable
    {
        private enum SetTrimSupportObjectState
        {
            Unknown,
            Begin,
            RequestedSensorInformation,
            ReceivedSensorInformation,
            SettingNewSensorInformation,
            SettingCalibrationPacket,
            Done
        }

        private enum SetTrimSupportObjectTriggers
        {
            Unknown,
            MovingOn,
            ReceivedPacket,
            SentPacket
        }

        private readonly ConnectedMK1Logger instrument;
        private readonly SensorInformationPacket source;
        private readonly ThermaDataLiteTrim trimToSet;
        private readonly DateTime utcNow;
        private readonly string trimPassword;

        private BackgroundWorker bw;
        private bool disposedValue;

        public SetTrimSupportObject(
            ConnectedMK1Logger instrument, 
            SensorInformationPacket source, 
            ThermaDataLiteTrim trimToSet, 
            DateTime utcNow, 
            string trimPassword)
        {
            this.instrument = instrument;
            this.source = source;
            this.trimToSet = trimToSet;
            this.utcNow = utcNow;
            this.trimPassword = trimPassword;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public void DoWork(object sender, DoWorkEventArgs e)
        {
            bw = (sender as BackgroundWorker);
            try
            {
                instrument.Open();

                Thread.Sleep(100);

                // Configuration and the high and low limits are copied from the previously read
                // packet, so only the trim changes. The TimeSpan argument is sent as zero and the
                // timestamp is taken at send time.
                instrument.WritePacket(new SensorInformationPacket(source.SensorConfiguration,
                        source.SensorHighLimit,
                        source.SensorLowLimit,
                        TimeSpan.Zero,
                        this.trimToSet,
                        UtcDateTimeOrNotSpecified.UtcNow));

                Thread.Sleep(100);

                instrument.WritePacket(new InstrumentCalibrationPacket { TrimPassword = this.trimPassword });

                Thread.Sleep(100);
            }
            finally
            {
                // Runs even if Open or a write throws. The exception then reaches the
                // BackgroundWorker, and the result and 100% progress below are skipped.
                this.instrument.Dispose();
            }

            // Reached only when Open and both writes completed without throwing.
            e.Result = true;
            bw.ReportProgress(100);
        }

        /// <summary>
        /// Only sets the flag and releases nothing, since the instrument is already disposed at the
        /// end of DoWork.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public string OverrideTitleAs
        {
            get { return "Setting Trim on " + instrument.DisplayName; }
        }
    }
}
