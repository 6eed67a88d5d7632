/*
 * Sends a set of logger settings to a connected StainlessSteelPro logger as a sequence of packets
 * written from a BackgroundWorker. One constructor takes the packets and seven instruction lines
 * already built; the other builds them from an ILoggerSettings, a sensor trim and its timestamp.
 * DoWork then writes the sensor, configuration and logger packets and seven instruction-text
 * packets in that order, reporting progress and honouring cancellation between writes. Finally it
 * deletes PDF files from a matching removable drive. OverrideTitleAs and every write go through
 * the shared cl logger.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.MK1Logger2018Support;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace TORLANOR.StainlessSteelPro
{

    /// <summary>
    /// Support object for the SetSettings state machine
    /// </summary>

    class SetSettingsSupportObject : ICommsStateMachine
    {

        #region ICommsStateMachine Members

        /// <summary>
        /// Logger that every packet is written to and whose DisplayName forms the dialog title;
        /// both constructors set it.
        /// </summary>
        public ConnectedStainlessSteelProLogger cl;

        public bool ShowCancelButton { get { return true; } }
        public string OverrideTitleAs { get { return "Sending settings to " + cl.DisplayName; } }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            
        }

        #endregion

        /// <summary>
        /// Packets built once and sent by DoWork; the fields are readonly but the objects are not,
        /// so DoWork updates the logger packet's clock just before sending.
        /// </summary>
        private readonly InstrumentConfigurationPacket ssoConfigurationInformation;
        private readonly InstrumentLoggerInformationPacket ssoLoggerInformation;
        private readonly SensorInformationPacket ssoSensorInformation;
        /// <summary>
        /// Seven instruction lines sent as LineNumber 0 to 6; unused lines hold empty strings when
        /// built from settings.
        /// </summary>
        private readonly string ssoInstructionsLine1;
        private readonly string ssoInstructionsLine2;
        private readonly string ssoInstructionsLine3;
        private readonly string ssoInstructionsLine4;
        private readonly string ssoInstructionsLine5;
        private readonly string ssoInstructionsLine6;
        private readonly string ssoInstructionsLine7;

        public SetSettingsSupportObject(ConnectedStainlessSteelProLogger cl, InstrumentConfigurationPacket ssoConfigurationInformation, InstrumentLoggerInformationPacket ssoLoggerInformation, SensorInformationPacket ssoSensorInformation,
            string ssoInstructionsLine1, string ssoInstructionsLine2, string ssoInstructionsLine3, string ssoInstructionsLine4, string ssoInstructionsLine5, string ssoInstructionsLine6, string ssoInstructionsLine7)
        {
            this.cl = cl;
            this.ssoConfigurationInformation = ssoConfigurationInformation;
            this.ssoLoggerInformation = ssoLoggerInformation;
            this.ssoSensorInformation = ssoSensorInformation;
            this.ssoInstructionsLine1 = ssoInstructionsLine1;
            this.ssoInstructionsLine2 = ssoInstructionsLine2;
            this.ssoInstructionsLine3 = ssoInstructionsLine3;
            this.ssoInstructionsLine4 = ssoInstructionsLine4;
            this.ssoInstructionsLine5 = ssoInstructionsLine5;
            this.ssoInstructionsLine6 = ssoInstructionsLine6;
            this.ssoInstructionsLine7 = ssoInstructionsLine7;
        }

        /// <summary>
        /// Builds every packet from settings. instrumentShouldBeInF selects Fahrenheit for the
        /// limit and start-threshold conversions, and also switches the caller's settings to
        /// Fahrenheit display when they are writeable. Only Sensors[0] is read, so settings must
        /// contain at least one sensor.
        /// </summary>
        public SetSettingsSupportObject(ILoggerSettings settings, ThermaDataLiteTrim trim, UtcDateTimeOrNotSpecified trimSetAt, bool instrumentShouldBeInF, ConnectedStainlessSteelProLogger configurationInformation)
        {
            string instructionsLine1 = string.Empty;
            string instructionsLine2 = string.Empty;
            string instructionsLine3 = string.Empty;
            string instructionsLine4 = string.Empty;
            string instructionsLine5 = string.Empty;
            string instructionsLine6 = string.Empty;
            string instructionsLine7 = string.Empty;
            
            // This must run before MakeSensorConfig below, which reads DisplayUnitsForTemperature
            // to set the DegreesF flag; settings that are not IWriteableLoggerSettings keep their
            // own units.
            if(instrumentShouldBeInF)
            {
                if (settings is IWriteableLoggerSettings wlooger)
                    wlooger.DisplayUnitsForTemperature = ReadingValueUnitsOrSpecialEnum.Fahrenheit;
            }

            var thisConfigFromLogger = new InstrumentConfigurationPacket(0, UtcDateTimeOrNotSpecified.UtcNow, settings.InstrumentName);
            var thisInstrumentLoggerInformation = new InstrumentLoggerInformationPacket(settings.IntervalBetweenReadings);
            var thisSensorInformation = new SensorInformationPacket(MakeSensorConfig(settings), settings.Sensors[0].HighLimit.ToMK1LimitTemperature(instrumentShouldBeInF), settings.Sensors[0].LowLimit.ToMK1LimitTemperature(instrumentShouldBeInF), TimeSpan.Zero, trim, trimSetAt);

            for (int i = 0; i < settings.InstructionText.Count; i++)
            {
                if (i == 0)
                    instructionsLine1 = settings.InstructionText[i];
                if (i == 1)
                    instructionsLine2 = settings.InstructionText[i];
                if (i == 2)
                    instructionsLine3 = settings.InstructionText[i];
                if (i == 3)
                    instructionsLine4 = settings.InstructionText[i];
                if (i == 4)
                    instructionsLine5 = settings.InstructionText[i];
                if (i == 5)
                    instructionsLine6 = settings.InstructionText[i];
                if (i == 6)
                    instructionsLine7 = settings.InstructionText[i];
            }

            // The packets created above are then filled in field by field, including the sensor
            // values also passed to the SensorInformationPacket constructor; the clock set here is
            // refreshed again in DoWork before sending.
            thisInstrumentLoggerInformation.RealTimeClock = UtcDateTimeOrNotSpecified.UtcNow;
            thisInstrumentLoggerInformation.RecordingInterval = settings.IntervalBetweenReadings;
            thisInstrumentLoggerInformation.Delay = settings.StartDelay;
            // Start and stop times are converted to UTC, and the start and stop modes are mapped
            // to the instrument's enum through EnumMapper.
            thisInstrumentLoggerInformation.StartAtTime = settings.LogStartsAutomaticallyAt.ToUTC();
            thisInstrumentLoggerInformation.StartThreshold = settings.StartWhenPassingLimit.ToMK1Temperature(instrumentShouldBeInF);
            thisInstrumentLoggerInformation.Start_Mode = EnumMapper.MapStartToThermaDataLite(settings.StartMode);
            thisInstrumentLoggerInformation.StopAtNumberOfReadings = (uint)settings.StopAfterXReadings;
            thisInstrumentLoggerInformation.StopAtTime = settings.LogStopsAutomaticallyAt.ToUTC();
            thisInstrumentLoggerInformation.Stop_Mode = EnumMapper.MapStopToThermaDataLite(settings.StopMode);
            thisInstrumentLoggerInformation.TimeZoneOffset = TimeZoneHelper.Current;
            // Alarm counts written to the instrument are zero.
            thisSensorInformation.HighAlarmCount = 0;
            thisSensorInformation.LowAlarmCount = 0;
            thisSensorInformation.SensorConfiguration = MakeSensorConfig(settings);
            thisSensorInformation.SensorHighLimit = settings.Sensors[0].HighLimit.ToMK1LimitTemperature(instrumentShouldBeInF);
            thisSensorInformation.SensorLowLimit = settings.Sensors[0].LowLimit.ToMK1LimitTemperature(instrumentShouldBeInF);
            thisSensorInformation.SensorTrim = trim;
            thisSensorInformation.TrimSetAt = trimSetAt;

            cl = configurationInformation;

            ssoConfigurationInformation = thisConfigFromLogger;
            ssoLoggerInformation = thisInstrumentLoggerInformation;
            ssoSensorInformation = thisSensorInformation;
            ssoInstructionsLine1 = instructionsLine1;
            ssoInstructionsLine2 = instructionsLine2;
            ssoInstructionsLine3 = instructionsLine3;
            ssoInstructionsLine4 = instructionsLine4;
            ssoInstructionsLine5 = instructionsLine5;
            ssoInstructionsLine6 = instructionsLine6;
            ssoInstructionsLine7 = instructionsLine7;
        }

        /// <summary>
        /// Combines flags from the settings: Fahrenheit units add DegreesF and each enabled alarm
        /// on Sensors[0] adds its own flag. Example: Fahrenheit with only the high alarm enabled
        /// gives DegreesF | HighAlarmEnabled; Celsius with no alarms gives the zero value from new
        /// SensorConfig().
        /// </summary>
        private static SensorConfig MakeSensorConfig(ILoggerSettings settings)
        {
            var ret = new SensorConfig();
            if (settings.DisplayUnitsForTemperature == ReadingValueUnitsOrSpecialEnum.Fahrenheit)
                ret |= SensorConfig.DegreesF;
            if (settings.Sensors[0].HighAlarmEnabled)
                ret |= SensorConfig.HighAlarmEnabled;
            if (settings.Sensors[0].LowAlarmEnabled)
                ret |= SensorConfig.LowAlarmEnabled;
            return ret;
        }

        #region ICommsStateMachine Members

        /// <summary>
        /// Runs as a BackgroundWorker DoWork handler; the sender must be the worker, since progress
        /// and cancellation go through it. Between writes it reports progress from 10 to 95, mostly
        /// pauses 50 ms, and checks for cancellation. On cancel it sets e.Cancel and returns
        /// without sending the rest, so packets already written remain on the logger.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            var s = sender as BackgroundWorker;
            try
            {

                // Refreshes the clock so the logger receives the time of sending rather than of
                // construction; this packet is written only after the sensor and configuration
                // packets.
                ssoLoggerInformation.RealTimeClock = UtcDateTimeOrNotSpecified.UtcNow;
                cl.WritePacket(ssoSensorInformation);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                s.ReportProgress(10);
                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                cl.WritePacket(ssoConfigurationInformation);
                s.ReportProgress(20);
                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                cl.WritePacket(ssoLoggerInformation);

                s.ReportProgress(30);
                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // All seven instruction packets are sent, empty lines included, each tagged with
                // its zero-based LineNumber.
                cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine1, LineNumber = 0 });
                s.ReportProgress(40);
                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine2, LineNumber = 1 });
                s.ReportProgress(50);
                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine3, LineNumber = 2 });
                s.ReportProgress(60);
                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine4, LineNumber = 3 });
                s.ReportProgress(70);
                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine5, LineNumber = 4 });
                s.ReportProgress(80);
                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine6, LineNumber = 5 });
                s.ReportProgress(90);

                Thread.Sleep(50);
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine7, LineNumber = 6 });
                s.ReportProgress(95);

                // Last cancellation check: once past it, the PDF cleanup runs and cannot be
                // cancelled.
                if (s.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // Runs only after every packet was written; an exception it lets through ends in
                // the catch below, like a failed write.
                TryDeletePDF();

                s.ReportProgress(100);
                Thread.Sleep(50);
                return;
            }
            catch (Exception)
            { //Should never really happen so just make sure it cleans up and ends
                // Any exception skips the remaining writes. It is rethrown so the worker
                // completes with the error set.
                s.ReportProgress(100);
                throw;
            }
        }

        /// <summary>
        /// Deletes top-level PDF files from each ready, FAT-formatted removable drive exactly 81408
        /// bytes in size whose volume label contains the configured serial number with its prefix.
        /// Failure to delete a single file is ignored and the loop goes on; errors from GetDrives
        /// or GetFiles are not caught here.
        /// </summary>
        private void TryDeletePDF()
        {
            var drives = DriveInfo.GetDrives();
            foreach (var dr in drives)
            {
                // IsReady is tested first so the short-circuit skips DriveFormat, TotalSize and
                // VolumeLabel, which throw on a drive that is not ready; a null serial number also
                // skips every drive.
                if (dr.IsReady == true && dr.DriveFormat.Contains("FAT") && dr.DriveType == DriveType.Removable && dr.TotalSize == 81408 && ssoConfigurationInformation.SerialNumber != null && dr.VolumeLabel.Contains(ssoConfigurationInformation.SerialNumber.ToStringWithPrefix()))
                {
                    var files = Directory.GetFiles(dr.Name, "*.pdf");
                    foreach(var f in files)
                    {
                        try
                        {
                            File.Delete(f);
                        }
                        catch
                        {
                            //ignore & continue
                        }
                    }
                }
            }
        }
        #endregion
    }
}
