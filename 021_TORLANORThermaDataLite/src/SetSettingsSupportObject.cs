/*
 * Prepares and sends a full settings set to a connected MK1 logger. One constructor stores
 * ready-made packets and seven instruction lines, and the other builds them from an
 * ILoggerSettings, a trim and a Fahrenheit choice. DoWork runs as a BackgroundWorker handler. It
 * writes the sensor, configuration and logger-information packets, then seven instruction-text
 * packets numbered 0 to 6. Progress is reported in steps of 10 up to 100, with a 50 ms pause after
 * each write.
 */
using System;
using System.ComponentModel;
using System.Threading;
using TORLANOR.ThermaDataLite.Comms_State_Machines;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets.Responses;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces1;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.MK1Logger2018Support;

namespace TORLANOR.ThermaDataLite
{
    class SetSettingsSupportObject : ICommsStateMachine
    {
        /// <summary>
        /// The logger that DoWork writes every packet to. Its DisplayName also forms
        /// OverrideTitleAs.
        /// </summary>
        public ConnectedMK1Logger cl;
        /// <summary>
        /// The field references are fixed after construction, but DoWork still sets RealTimeClock
        /// on the packet held in ssoLoggerInformation.
        /// </summary>
        private readonly InstrumentConfigurationPacket ssoConfigurationInformation;
        private readonly InstrumentLoggerInformationPacket ssoLoggerInformation;
        private readonly SensorInformationPacket ssoSensorInformation;
        /// <summary>
        /// Each of the seven lines is sent as its own InstructionTextPacket. The second constructor
        /// leaves a line as String.Empty when the settings hold fewer lines.
        /// </summary>
        private readonly string ssoInstructionsLine1;
        private readonly string ssoInstructionsLine2;
        private readonly string ssoInstructionsLine3;
        private readonly string ssoInstructionsLine4;
        private readonly string ssoInstructionsLine5;
        private readonly string ssoInstructionsLine6;
        private readonly string ssoInstructionsLine7;

        public string OverrideTitleAs
        {
            // Reads cl on each call, so the title follows the logger's current DisplayName.
            get { return "Setting settings to " + cl.DisplayName; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Stores every argument as given, with no checks, for a caller that has already built the
        /// packets.
        /// </summary>
        public SetSettingsSupportObject(ConnectedMK1Logger cl, InstrumentConfigurationPacket ssoConfigurationInformation, InstrumentLoggerInformationPacket ssoLoggerInformation, SensorInformationPacket ssoSensorInformation, string ssoInstructionsLine1, string ssoInstructionsLine2, string ssoInstructionsLine3, string ssoInstructionsLine4, string ssoInstructionsLine5, string ssoInstructionsLine6, string ssoInstructionsLine7)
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
        /// Derives the three packets and seven instruction lines from the settings, then stores
        /// them together with the logger.
        /// </summary>
        public SetSettingsSupportObject(ILoggerSettings settings, ThermaDataLiteTrim trim, UtcDateTimeOrNotSpecified trimSetAt, bool instrumentShouldBeInF, ConnectedMK1Logger configurationInformation)
        {
                            string instructionsLine1 = String.Empty;

                            string instructionsLine2 = String.Empty;
                            string instructionsLine3 = String.Empty;
                            string instructionsLine4 = String.Empty;
                            string instructionsLine5 = String.Empty;
                            string instructionsLine6 = String.Empty;
                            string instructionsLine7 = String.Empty;

                            InstrumentConfigurationPacket iconfiginfo;
                            InstrumentLoggerInformationPacket iloggerinfo;
                            SensorInformationPacket sensinfo;

                // The caller's settings object is switched to Fahrenheit before MakeSensorConfig
                // reads its units. If the settings are not writeable, the Fahrenheit flag follows
                // the settings' own units, while the limits are still converted using
                // instrumentShouldBeInF.
                if (instrumentShouldBeInF)
                {
                    var writeableSettings = settings as ILoggerSettings as IWriteableLoggerSettings;
                    if (writeableSettings != null)
                        writeableSettings.DisplayUnitsForTemperature = ReadingValueUnitsOrSpecialEnum.FahrenheitF;
                }



                // The packet receives 0, the current UTC time and the instrument name from the
                // settings.
                iconfiginfo = new InstrumentConfigurationPacket(0, UtcDateTimeOrNotSpecified.UtcNow, settings.InstrumentName);

                // Built with the reading interval only. The remaining logger fields are assigned
                // further down.
                iloggerinfo = new InstrumentLoggerInformationPacket(settings.IntervalBetweenReadings);

                // Only Sensors[0] is read, here and below, so the settings must hold at least one
                // sensor or the indexing fails.
                sensinfo = new SensorInformationPacket(MakeSensorConfig(settings), 
                    settings.Sensors[0].HighLimit.ToMK1Temperature(instrumentShouldBeInF), settings.Sensors[0].LowLimit.ToMK1Temperature(instrumentShouldBeInF),
                    TimeSpan.Zero, trim, trimSetAt);


                //get instructions into variables
                for (var a = 0; a < settings.InstructionText.Count; a++)
                {
                    if (a == 0) instructionsLine1 = settings.InstructionText[a];
                    if (a == 1) instructionsLine2 = settings.InstructionText[a];
                    if (a == 2) instructionsLine3 = settings.InstructionText[a];
                    if (a == 3) instructionsLine4 = settings.InstructionText[a];
                    if (a == 4) instructionsLine5 = settings.InstructionText[a];
                    if (a == 5) instructionsLine6 = settings.InstructionText[a];
                    if (a == 6) instructionsLine7 = settings.InstructionText[a];
                }


           // DoWork sets this clock again just before sending, so the value sent is the time of
           // the write.
           iloggerinfo.RealTimeClock = UtcDateTimeOrNotSpecified.UtcNow;

           // Start and stop times are converted with ToUTC, and the start threshold uses the same
           // unit choice as the sensor limits.
           iloggerinfo.RecordingInterval = settings.IntervalBetweenReadings;
           iloggerinfo.Delay = settings.StartDelay;
           iloggerinfo.StartAtTime = settings.LogStartsAutomaticallyAt.ToUTC();
           iloggerinfo.StartThreshold = settings.StartWhenPassingLimit.ToMK1Temperature(instrumentShouldBeInF);
           // Start and stop modes from the settings are mapped by EnumMapper to the values this
           // packet takes.
           iloggerinfo.Start_Mode = EnumMapper.MapStartToThermaDataLite(settings.StartMode);
           iloggerinfo.StopAtNumberOfReadings = (uint)settings.StopAfterXReadings;
           iloggerinfo.StopAtTime = settings.LogStopsAutomaticallyAt.ToUTC();
           iloggerinfo.Stop_Mode = EnumMapper.MapStopToThermaDataLite(settings.StopMode);
           // The offset is read when this object is built, not when DoWork sends it.
           iloggerinfo.TimeZoneOffset =TimeZoneHelper.Current;


                // Both alarm counts are sent as zero.
                sensinfo.HighAlarmCount = 0;
                    sensinfo.LowAlarmCount = 0;

                    // These assignments set the same values already passed to the
                    // SensorInformationPacket constructor.
                    sensinfo.SensorConfiguration = MakeSensorConfig(settings);
                sensinfo.SensorHighLimit = settings.Sensors[0].HighLimit.ToMK1Temperature(instrumentShouldBeInF);
                sensinfo.SensorLowLimit = settings.Sensors[0].LowLimit.ToMK1Temperature(instrumentShouldBeInF);
                    sensinfo.SensorTrim = trim;
                    sensinfo.TrimSetAt = trimSetAt;

//store these in fields
                cl = configurationInformation;
                ssoConfigurationInformation = iconfiginfo; 
                ssoLoggerInformation = iloggerinfo; 
                ssoSensorInformation = sensinfo;
                ssoInstructionsLine1 = instructionsLine1; 
                ssoInstructionsLine2 = instructionsLine2; 
                ssoInstructionsLine3 = instructionsLine3; 
                ssoInstructionsLine4 = instructionsLine4;
                ssoInstructionsLine5 = instructionsLine5; 
                ssoInstructionsLine6 = instructionsLine6; 
                ssoInstructionsLine7 = instructionsLine7;
        }

        /// <summary>
        /// Starts from no flags and ORs in one flag per condition. For example, Fahrenheit units
        /// with only the high alarm enabled give Instrumentinfahrenheit | Highlimitalarmactive.
        /// </summary>
        private static SensorInformationPacket.SensorConfig MakeSensorConfig(ILoggerSettings settings)
        {
            SensorInformationPacket.SensorConfig sensconfig = 0;
            if (settings.DisplayUnitsForTemperature == ReadingValueUnitsOrSpecialEnum.FahrenheitF)
                sensconfig |= SensorInformationPacket.SensorConfig.Instrumentinfahrenheit;
            if (settings.Sensors[0].HighAlarmEnabled)
                sensconfig |= SensorInformationPacket.SensorConfig.Highlimitalarmactive;
            if (settings.Sensors[0].LowAlarmEnabled)
                sensconfig |= SensorInformationPacket.SensorConfig.Lowlimitalarmactive;
            return sensconfig;
        }

        public void DoWork(object sender, DoWorkEventArgs e)
        {
                // The sender must be a BackgroundWorker with WorkerReportsProgress enabled,
                // because ReportProgress is called after every write and also in the catch block.
                var sendingWorker = sender as BackgroundWorker;

                try
                {
                    // The clock is refreshed right before sending, so a worker started long after
                    // construction still sends the current time.
                    ssoLoggerInformation.RealTimeClock = UtcDateTimeOrNotSpecified.UtcNow;
                    cl.WritePacket(ssoSensorInformation);
                    sendingWorker.ReportProgress(10);
                    // Each write is followed by a 50 ms pause, so ten writes add about half a
                    // second of sleeping.
                    Thread.Sleep(50);
                    cl.WritePacket(ssoConfigurationInformation);
                    sendingWorker.ReportProgress(20);
                    Thread.Sleep(50);
                    cl.WritePacket(ssoLoggerInformation);
                    sendingWorker.ReportProgress(30);
                    Thread.Sleep(50);
                    cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine1, LineNumber = 0 });
                    sendingWorker.ReportProgress(40);
                    Thread.Sleep(50);
                    cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine2, LineNumber = 1 });
                    sendingWorker.ReportProgress(50);
                    Thread.Sleep(50);
                    cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine3, LineNumber = 2 });
                    sendingWorker.ReportProgress(60);
                    Thread.Sleep(50);
                    cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine4, LineNumber = 3 });
                    sendingWorker.ReportProgress(70);
                    Thread.Sleep(50);
                    cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine5, LineNumber = 4 });
                    sendingWorker.ReportProgress(80);
                    Thread.Sleep(50);
                    cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine6, LineNumber = 5 });
                    sendingWorker.ReportProgress(90);
                    Thread.Sleep(50);
                    cl.WritePacket(new InstructionTextPacket { InstructionLine = ssoInstructionsLine7, LineNumber = 6 });
                    sendingWorker.ReportProgress(100);
                    Thread.Sleep(50);
                }
                catch (Exception)
                {
                    // Any exception stops the remaining writes, reports 100 and is rethrown,
                    // so RunWorkerCompleted sees it as Error. Earlier writes are not undone here.
                    sendingWorker.ReportProgress(100);
                    throw;
                }

        }
    }
}
