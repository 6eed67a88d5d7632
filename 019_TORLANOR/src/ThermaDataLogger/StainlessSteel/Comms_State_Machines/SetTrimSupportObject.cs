/*
 * Replaces the trim of one connected logger from a BackgroundWorker. DoWork opens the instrument
 * and writes a sensor information packet that keeps the existing configuration and limits but
 * carries the new trim. It then writes a calibration packet holding the trim password. Fixed 100
 * ms pauses separate the open and each write. The instrument is disposed whether or not these
 * steps succeed.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.StainlessSteelPro;
using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines
{
    /// <summary>
    /// This state machine is to replace the trim in a single instrument
    ///
    /// Takes user entered trim.
    ///
    /// Due to USB command-response handshake delays,
    /// the steps are separated with Thread.Sleep's
    /// </summary>
    internal class SetTrimSupportObject : ICommsStateMachine, IDisposable
    {
        #region Properties
        #region Override Right hand Buttons
        public bool ShowCancelButton
        {
            get { return true; }
        }
        #endregion
        #endregion

        /// <summary>
        /// DoWork both opens and disposes this logger.
        /// </summary>
        private readonly ConnectedStainlessSteelProLogger instrument;
        /// <summary>
        /// Its configuration and high and low limits are copied unchanged into the packet carrying
        /// the new trim.
        /// </summary>
        private readonly SensorInformationPacket source;
        private readonly ThermaDataLiteTrim trimToSet;
        private readonly DateTime utcNow;
        private readonly string trimPassword;
        private BackgroundWorker bw;
        private bool disposedValue;

        public SetTrimSupportObject(ConnectedStainlessSteelProLogger instrument,
            SensorInformationPacket source, ThermaDataLiteTrim trimToSet, DateTime utcNow, string trimPassword)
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
            // If sender is not a BackgroundWorker, bw is null and the final ReportProgress call
            // throws a NullReferenceException.
            bw = sender as BackgroundWorker;

            try
            {
                instrument.Open();
                System.Threading.Thread.Sleep(100);
                instrument.WritePacket(
                    new SensorInformationPacket(source.SensorConfiguration, source.SensorHighLimit, source.SensorLowLimit
                        , TimeSpan.Zero, trimToSet, UtcDateTimeOrNotSpecified.UtcNow));

                System.Threading.Thread.Sleep(100);
                // Sent after the new sensor information, carrying the trim password.
                instrument.WritePacket(new InstrumentCalibrationPacket() { TrimPassword = trimPassword });
                System.Threading.Thread.Sleep(100);
            }
            finally
            {
                // Runs even if Open or a write throws; the exception then propagates, and the
                // result and progress lines are skipped.
                instrument.Dispose();
            }
            // Reached only when every write returned normally; progress 100 marks completion for
            // the worker's listeners.
            e.Result = true;
            bw.ReportProgress(100);
        }

        public void Dispose(bool disposing)
        {
            // Only sets the flag; no resources are released here, since DoWork disposes the
            // instrument itself.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public string OverrideTitleAs
        {
            get { return "Setting Trim on " + instrument.DisplayName; }
        }

        private enum SetTrimSupportObjectState
        {
            Unknown = 0,
            Begin,
            RequestedSensorInformation,
            ReceivedSensorInformation,
            SettingNewSensorInformation,
            SettingCalibrationPacket,
            Done
        }

        private enum SetTrimSupportObjectTriggers
        {
            Unknown = 0,
            MovingOn,
            ReceivedPacket,
            SentPacket
        }
    }
}
