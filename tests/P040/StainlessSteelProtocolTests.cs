/*
 * Exercises TORLANOR_StainlessSteelMK2 over its Simulation transport against a
 * SimulatedStainlessSteelProLogger plugged into SimulatedUsbLoggerRegistry. xUnit builds a new
 * instance for each test, so each test gets its own simulated logger and connection. Dispose
 * closes the connection before unplugging the logger. Requests go out through the ssp methods and
 * replies come back as events. Await subscribes first, then sends, then blocks until the reply
 * arrives. The tests cover identity, the start and stop states, disabled limits, writing settings,
 * downloading readings and the factory calls.
 */
using System;
using System.Threading;
using SimulatedUsbLoggers;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P040
{
    /// <summary>040's public calls on its Simulation transport against the simulated Stainless Steel Pro.</summary>
    public class StainlessSteelProtocolTests : IDisposable
    {
        /// <summary>
        /// The simulated logger answers the requests sent through ssp, and tests can also change
        /// its contents directly, as LogReading does.
        /// </summary>
        private readonly SimulatedStainlessSteelProLogger sim;
        private readonly TORLANOR_StainlessSteelMK2 ssp;

        public StainlessSteelProtocolTests()
        {
            // A GUID in the name keeps this logger's registry entry apart from those of other
            // tests; D24150008 is its serial number.
            sim = new SimulatedStainlessSteelProLogger("sim-p040-" + Guid.NewGuid(), "D24150008");
            SimulatedUsbLoggerRegistry.Plug(sim);
            // Connects by the simulated device path, which Plug has just registered.
            ssp = new TORLANOR_StainlessSteelMK2(sim.DevicePath, null, DeviceTransport.Simulation);
        }

        public void Dispose()
        {
            ssp.Dispose();
            SimulatedUsbLoggerRegistry.Unplug(sim);
        }

        /// <summary>
        /// The handler is added before request runs, so a quick reply is not missed. request must
        /// return true and a reply must arrive within 5 seconds. The last packet delivered is
        /// returned.
        /// </summary>
        private T Await<T>(Action<EventHandler<T>> add, Func<bool> request) where T : class
        {
            T got = null;
            var done = new ManualResetEventSlim();
            add((s, p) => { got = p; done.Set(); });
            Assert.True(request());
            Assert.True(done.Wait(5000), "no reply from the simulated logger");
            return got;
        }

        /// <summary>
        /// Each call adds a handler and sends a fresh request, so every call reads the logger's
        /// current configuration.
        /// </summary>
        private InstrumentConfigurationPacket Configuration() => Await<InstrumentConfigurationPacket>(h => ssp.InstrumentConfigurationPacketReceived += h, ssp.RequestNewConfigurationFromInstrument);

        private SensorInformationPacket Sensor() => Await<SensorInformationPacket>(h => ssp.InstrumentSensorInformationReceived += h, ssp.RequestNewSensorInformationFromInstrument);

        [Fact]
        public void OpenReadsIdentityAndConfiguration()
        {
            Assert.Equal("Stainless Steel Pro", ssp.ProductDescription);
            Assert.Equal("D24150008", ssp.SerialNumber);
            var c = Configuration();
            Assert.Equal(new SerialNumber(ssp.SerialNumber), c.SerialNumber);
            Assert.Equal(new TORLANORProductCode("294-900"), c.ProductCode);
            Assert.Equal(InstrumentLoggingStatus.ReadyManuallyStartable, c.LoggingStatus);
        }

        [Fact]
        public void StartAndStopChangeTheReportedStatus()
        {
            ssp.SendStartCommand();
            Assert.Equal(InstrumentLoggingStatus.Logging, Configuration().LoggingStatus);
            // A second start while the logger is logging changes nothing.
            ssp.SendStartCommand();
            Assert.Equal(InstrumentLoggingStatus.Logging, Configuration().LoggingStatus);
            ssp.SendStopCommand();
            var c = Configuration();
            Assert.Equal(InstrumentLoggingStatus.Stopped, c.LoggingStatus);
            // After one start and one stop, memory holds one reading.
            Assert.Equal(1u, c.NumberOfReadingsInMemory);
            // A stopped logger only starts again once its settings are written.
            ssp.SendStartCommand();
            Assert.Equal(InstrumentLoggingStatus.Stopped, Configuration().LoggingStatus);
        }

        [Fact]
        public void DisabledLimitIsWrittenAsEFEFAndReadBackDisabled()
        {
            var s = Sensor();
            // The simulated logger begins with a high limit of 85 and a disabled low limit.
            Assert.False(s.SensorHighLimit.RepresentsDisabledLimit);
            Assert.Equal(85m, s.SensorHighLimit.Reading);
            Assert.True(s.SensorLowLimit.RepresentsDisabledLimit);

            // RepresentsDisabledLimit takes precedence over the Reading of 30: bytes 2 and 3 are
            // written as 0xEF, 0xEF, and only the low alarm is enabled.
            var written = new SensorInformationPacket(SensorConfig.LowAlarmEnabled, new LimitTemperature { RepresentsDisabledLimit = true, Reading = 30m },
                new LimitTemperature { Reading = -2.5m }, TimeSpan.Zero, s.SensorTrim, s.TrimSetAt);
            Assert.Equal(new byte[] { 0xEF, 0xEF }, new[] { written.GetBytes()[2], written.GetBytes()[3] });
            Assert.True(ssp.SendPacket(written));
            // Reading back after SendPacket shows that the logger stored the disabled high limit
            // and the low limit of -2.5.
            s = Sensor();
            Assert.Equal(SensorConfig.LowAlarmEnabled, s.SensorConfiguration);
            Assert.True(s.SensorHighLimit.RepresentsDisabledLimit);
            Assert.False(s.SensorLowLimit.RepresentsDisabledLimit);
            Assert.Equal(-2.5m, s.SensorLowLimit.Reading);
        }

        [Fact]
        public void WrittenSettingsAreReadBackAndArmTheLogger()
        {
            // Start followed by stop leaves the logger Stopped, and from there writing settings
            // brings it back to ReadyManuallyStartable.
            ssp.SendStartCommand();
            ssp.SendStopCommand();
            // Only the interval, start threshold and time zone are set here; the stop mode and the
            // count of 50 read back below are not set by this test.
            var li = new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(5)) { StartThreshold = new Temperature(), TimeZoneOffset = TimeZoneHelperOffset() };
            Assert.True(ssp.SendPacket(li));
            Assert.True(ssp.SendPacket(new InstrumentConfigurationPacket(6, UtcDateTimeOrNotSpecified.NotSpecified, "Walk-in chiller")));
            var back = Await<InstrumentLoggerInformationPacket>(h => ssp.InstrumentLoggerInformaionReceived += h, ssp.RequestNewLoggerInformationFromInstrument);
            Assert.Equal(TimeSpan.FromMinutes(5), back.RecordingInterval);
            Assert.Equal(StopModeEnum.StopAtXReadings, back.Stop_Mode);
            Assert.Equal(50u, back.StopAtNumberOfReadings);
            var c = Configuration();
            Assert.Equal("Walk-in chiller", c.InstrumentName);
            Assert.Equal(InstrumentLoggingStatus.ReadyManuallyStartable, c.LoggingStatus);
        }

        [Fact]
        public void DownloadStreamsTheStoredReadingsTenAPacket()
        {
            var first = DateTime.Now.AddHours(-1);
            // Drops the sub-second ticks so that every expected reading time is a whole second.
            first = first.AddTicks(-(first.Ticks % TimeSpan.TicksPerSecond));
            for (int i = 0; i < 12; i++)
                sim.LogReading(first.AddMinutes(i), 3m + i);
            var packets = new System.Collections.Generic.List<DownloadedDataPacket>();
            var done = new ManualResetEventSlim();
            // The event is set on the second packet; at ten readings a packet, twelve readings
            // fill one packet and two entries of the next.
            ssp.InstrumentDownloadDataReceived += (s, p) => { packets.Add(p); if (packets.Count == 2) done.Set(); };
            Assert.True(ssp.RequestDownloadedDataFromInstrument());
            Assert.True(done.Wait(5000));
            // Memory locations count readings, so the second packet starts at 10.
            Assert.Equal(new ushort[] { 0, 10 }, new[] { packets[0].MemoryLocation, packets[1].MemoryLocation });
            Assert.Equal(10, packets[0].NumberOfValidEntries);
            Assert.Equal(2, packets[1].NumberOfValidEntries);
            // Reading 11 is the second entry of the second packet, in pigeonhole 02. Its value is
            // 3 + 11 = 14, and its time is the first time plus 11 minutes, compared in UTC.
            Assert.Equal(14m, packets[1].SavedReading_InPigeonHole02.Reading);
            Assert.Equal(first.AddMinutes(11).ToUniversalTime(), packets[1].SavedReading_InPigeonHole02.IndicatedDateTime.Value);
        }

        [Fact]
        public void FactoryCallsSetTheIdentityAndClearTheMemory()
        {
            sim.LogReading(DateTime.Now.AddMinutes(-1), 4m);
            // SetFactorySettings changes the manufacturer, product code and serial number but
            // keeps the stored reading.
            Assert.True(ssp.SetFactorySettings(InstrumentManufacturerEnum.TORSAVIO, new TORLANORProductCode("294-931"), new SerialNumber("D24170011")));
            var c = Configuration();
            Assert.Equal(InstrumentManufacturerEnum.TORSAVIO, c.Manufacturer);
            Assert.Equal(new TORLANORProductCode("294-931"), c.ProductCode);
            Assert.Equal(new SerialNumber("D24170011"), c.SerialNumber);
            Assert.Equal(1u, c.NumberOfReadingsInMemory);

            // Factory defaults clear memory and leave the logger needing configuration.
            Assert.True(ssp.SetInstrumentToFactoryDefaults());
            c = Configuration();
            Assert.Equal(0u, c.NumberOfReadingsInMemory);
            Assert.Equal(InstrumentLoggingStatus.NeedsConfiguring, c.LoggingStatus);
        }

        /// <summary>
        /// The offset for the logger information packet comes from the MK1 protocol's
        /// TimeZoneHelper.
        /// </summary>
        private static TimeSpan TimeZoneHelperOffset() => TORLANOR.ThermaDataLoggerMK1.Protocol.TimeZoneHelper.Current;
    }
}
