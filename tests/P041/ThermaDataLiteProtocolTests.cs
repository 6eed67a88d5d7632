/*
 * These tests drive the Lite logger protocol class end to end against a simulated USB logger. Each
 * test gets a fresh simulated device, plugged into the registry, and a protocol object opened on
 * its path over the Simulation transport. The test then sends packets or requests and checks the
 * replies the class raises through its events. Await turns those event-driven replies into
 * synchronous results: it subscribes, sends the request and blocks until a matching packet
 * arrives. The last few tests use the packet and value types directly to pin byte layouts and
 * parsing rules.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SimulatedUsbLoggers;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P041
{
    /// <summary>041's public calls on the Simulation transport against the simulated Lite logger.</summary>
    public class ThermaDataLiteProtocolTests : IDisposable
    {
        private readonly SimulatedThermaDataLiteLogger sim;
        private readonly TORLANOR_ThermaDataLite lite;

        public ThermaDataLiteProtocolTests()
        {
            // xUnit builds a new class instance for every test, so the GUID gives each test its
            // own device path in the shared registry.
            sim = new SimulatedThermaDataLiteLogger("sim-p041-" + Guid.NewGuid(), "D24150007");
            SimulatedUsbLoggerRegistry.Plug(sim);
            lite = new TORLANOR_ThermaDataLite(sim.DevicePath, null, DeviceTransport.Simulation);
        }

        /// <summary>
        /// Runs after every test: the protocol object is closed before its device is taken out of
        /// the registry.
        /// </summary>
        public void Dispose()
        {
            lite.Dispose();
            SimulatedUsbLoggerRegistry.Unplug(sim);
        }

        /// <summary>Sends a request and waits for the first packet the handler accepts.</summary>
        private T Await<T>(Action<EventHandler<T>> add, Func<bool> request, Func<T, bool> accept = null) where T : class
        {
            T got = null;
            var done = new ManualResetEventSlim();
            // The handler is attached before the request is sent, so a quick reply cannot be
            // missed. When accept is given, it sees every packet, which lets a caller collect a
            // reply that spans several packets and return true only once it is complete. got then
            // holds the packet that finished it.
            add((s, p) => { if (accept == null || accept(p)) { got = p; done.Set(); } });
            Assert.True(request());
            // The five-second cap turns a missing reply into a failed assertion instead of a hung
            // test run.
            Assert.True(done.Wait(5000), "no reply from the simulated logger");
            return got;
        }

        /// <summary>
        /// Asks the logger for its current configuration and returns the first configuration packet
        /// it sends back.
        /// </summary>
        private InstrumentConfigurationPacket Configuration() => Await<InstrumentConfigurationPacket>(h => lite.InstrumentConfigurationPacketReceived += h, lite.RequestNewConfigurationFromInstrument);

        [Fact]
        public void OpenReadsIdentityAndConfigurationMatchesIt()
        {
            Assert.Equal("TORLANOR", lite.Manufacturer);
            Assert.Equal("D24150007", lite.SerialNumber);
            Assert.Equal(new Version(1, 0, 3, 0), lite.FirmwareVersion);
            var c = Configuration();
            Assert.Equal(new SerialNumber(lite.SerialNumber), c.SerialNumber);
            Assert.Equal(new TORLANORProductCode("293-010"), c.ProductCode);
            Assert.Equal(InstrumentManufacturerEnum.TORLANOR, c.Manufacturer);
            // The simulated logger reports a full battery.
            Assert.Equal(100m, c.BatteryLevelPercentage);
        }

        [Fact]
        public void WrittenNameLoggerSensorAndPasswordAreReadBack()
        {
            // Each written value is checked later through a fresh request. This proves the logger
            // stored it, not just that the send succeeded.
            Assert.True(lite.SendPacket(new InstrumentConfigurationPacket(7, UtcDateTimeOrNotSpecified.NotSpecified, "Fridge 3")));
            var li = new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(5)) { StartThreshold = new Temperature { Reading = 4.5m }, Start_Mode = StartModeEnum.StartAtTime, TimeZoneOffset = TimeZoneHelper.Current, StartAtTime = new UtcDateTimeOrNotSpecified { State = DateTimeOrNotSpecifiedState.ValidDateTime, Value = new DateTime(2030, 1, 2, 3, 4, 6, DateTimeKind.Utc) } };
            Assert.True(lite.SendPacket(li));
            var trim = new ThermaDataLiteTrim { Reading = -1.5m };
            Assert.True(lite.SendPacket(new SensorInformationPacket(SensorInformationPacket.SensorConfig.HighAlarmEnabled, new Temperature { Reading = 8m }, new Temperature { Reading = 2m }, TimeSpan.Zero, trim, UtcDateTimeOrNotSpecified.NotSpecified)));
            Assert.True(lite.SendPacket(new InstrumentCalibrationPacket { TrimPassword = "s3cret" }));

            Assert.Equal("Fridge 3", Configuration().InstrumentName);
            var rli = Await<InstrumentLoggerInformationPacket>(h => lite.InstrumentLoggerInformaionReceived += h, lite.RequestNewLoggerInformationFromInstrument);
            Assert.Equal(TimeSpan.FromMinutes(5), rli.RecordingInterval);
            Assert.Equal(StartModeEnum.StartAtTime, rli.Start_Mode);
            Assert.Equal(4.5m, rli.StartThreshold.Reading);
            // DateTime equality compares ticks only, so this passes whatever Kind the read-back
            // value carries.
            Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 6), rli.StartAtTime.Value);
            var s = Await<SensorInformationPacket>(h => lite.InstrumentSensorInformationReceived += h, lite.RequestNewSensorInformationFromInstrument);
            Assert.Equal(SensorInformationPacket.SensorConfig.HighAlarmEnabled, s.SensorConfiguration);
            Assert.Equal(8m, s.SensorHighLimit.Reading);
            Assert.Equal(2m, s.SensorLowLimit.Reading);
            // The negative trim set above must survive the round trip with its sign.
            Assert.Equal(-1.5m, s.SensorTrim.Reading);
            var cal = Await<InstrumentCalibrationPacket>(h => lite.InstrumentCalibrationPacketReceived += h, lite.RequestNewCalibrationInformationFromInstrument);
            Assert.Equal("s3cret", cal.TrimPassword);
        }

        [Fact]
        public void DownloadSendsTenReadingsPerPacketAndFactoryDefaultsEraseThem()
        {
            var start = new DateTime(2025, 6, 1, 12, 0, 0);
            // Thirteen readings, one per minute, valued 20 to 32.
            for (int i = 0; i < 13; i++)
                sim.LogReading(start.AddMinutes(i), 20m + i);
            var packets = new List<DownloadedDataPacket>();
            // At ten readings per packet the download takes two packets, so collecting stops at
            // the second. The first packet starts at memory location 0 with 10 entries; the second
            // starts at 10 with 3. Its third slot holds the 13th reading, 20 + 12 = 32.
            Await<DownloadedDataPacket>(h => lite.InstrumentDownloadDataReceived += h, lite.RequestDownloadedDataFromInstrument, p => { packets.Add(p); return packets.Count == 2; });
            Assert.Equal(new ushort[] { 0, 10 }, new[] { packets[0].MemoryLocation, packets[1].MemoryLocation });
            Assert.Equal(10, packets[0].NumberOfValidEntries);
            Assert.Equal(3, packets[1].NumberOfValidEntries);
            Assert.Equal(32m, packets[1].SavedReading_InPigeonHole03.Reading);
            // The fourth slot of the second packet held no logged reading. It must carry the
            // not-used flag and the value -5555.5.
            Assert.True(packets[1].SavedReading_InPigeonHole04.WasSerialisedFromBytesAndHasNotUsedPattern);
            Assert.Equal(-5555.5m, packets[1].SavedReading_InPigeonHole04.Reading);

            Assert.True(lite.SetInstrumentToFactoryDefaults());
            // A fresh configuration request after the reset shows the logged readings are gone.
            Assert.Equal(0u, Configuration().NumberOfReadingsInMemory);
        }

        [Fact]
        public void InstructionTextComesAsSevenLinesAndBootloaderRequestReachesTheLogger()
        {
            Assert.True(lite.SendPacket(new InstructionTextPacket { LineNumber = 6, InstructionLine = "Call 555" }));
            var lines = new Dictionary<int, string>();
            // The reply is seven packets, one per line. The dictionary is keyed by line number, so
            // a repeated line cannot reach the count of seven early.
            Await<InstructionTextPacket>(h => lite.InstrumentInstructionsReceived += h, lite.RequestNewInstructionTextFromInstrument, p => { lines[p.LineNumber] = p.InstructionLine; return lines.Count == 7; });
            Assert.Equal("Call 555", lines[6].TrimEnd('\0'));
            Assert.Equal(string.Empty, lines[0].TrimEnd('\0'));

            Assert.True(lite.RequestEnterBootloader());
            // Gives the simulated logger time to handle the request before its flag is checked.
            Thread.Sleep(50);
            Assert.True(sim.BootloaderRequested);
        }

        [Fact]
        public void SendPacketFailsOnceTheLoggerIsUnplugged()
        {
            SimulatedUsbLoggerRegistry.Unplug(sim);
            // Once the device is gone, a request reports failure by returning false.
            Assert.False(lite.RequestLiveReading());
        }

        [Fact]
        public void PacketsRejectTheWrongPacketNumber()
        {
            var bytes = new byte[64];
            // The first byte carries the packet number; 2 is rejected by both constructors below.
            bytes[0] = 2;
            Assert.Throws<ArgumentOutOfRangeException>(() => new InstrumentConfigurationPacket(bytes, 0, TimeSpan.Zero));
            Assert.Throws<ArgumentOutOfRangeException>(() => new SensorInformationPacket(bytes, 0, TimeSpan.Zero));
            // A request packet is the 0x5E byte followed by the number it was built with.
            Assert.Equal(new byte[] { 0x5E, 7 }, new RequestInformationPacket(7).GetBytes());
        }

        [Fact]
        public void TrimTemperatureAndTimeZoneEncodings()
        {
            // These pairs fix the trim, temperature and time-zone encodings; a trim byte of 0xFF
            // reads as zero.
            Assert.Equal(new byte[] { 70 }, new ThermaDataLiteTrim { Reading = 9m }.ToBytes());
            Assert.Equal(0m, new ThermaDataLiteTrim(new byte[] { 0xFF }, 0).Reading);
            Assert.Equal(20m, new Temperature(BitConverter.GetBytes((ushort)6500), 0).Reading);
            Assert.Equal(new byte[] { 0, 0 }, new Temperature { Reading = -50m }.ToBytes());
            Assert.Equal(TimeSpan.FromHours(1), ThermaDataLiteTimeZoneRepresentation.FromByte(0x38));
            Assert.Equal(0x34, ThermaDataLiteTimeZoneRepresentation.FromTimeSpan(TimeSpan.Zero));
        }

        [Fact]
        public void SerialNumbersParseWithOrWithoutPrefix()
        {
            // The D prefix is optional, and equality ignores it.
            Assert.True(new SerialNumber("D01010101") == new SerialNumber("01010101"));
            Assert.Equal("D23150007", new SerialNumber("23150007").ToStringWithPrefix());
            // Too few digits throws instead of giving a partial serial.
            Assert.Throws<ArgumentOutOfRangeException>(() => new SerialNumber("D2315"));
        }
    }
}
