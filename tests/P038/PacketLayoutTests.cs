/*
 * Builds and parses four-channel logger packets and checks their byte layout. The tests cover
 * fixed lengths, field offsets, multi-byte numbers stored low byte first, and round trips through
 * the parsing constructors. They also check that another packet's bytes and a too-short buffer are
 * refused, and how a data transfer packet splits into reading slots.
 */
using System;
using System.Linq;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P038
{
    public class PacketLayoutTests
    {
        [Fact]
        public void ActionPacketCarriesMarkerActionAndUnitsByte()
        {
            var bytes = new ActionPacket(ActionPacketActionsEnum.FactoryReset, TemperatureReadingType.DegreesF).GetBytes();

            Assert.Equal(12, bytes.Length);
            // Byte 5 carries the units: 1 here for °F, and 0 for Celsius in the next line.
            Assert.Equal(new byte[] { 6, (byte)'E', (byte)'T', (byte)'I', 3, 1 }, bytes.Take(6).ToArray());
            Assert.Equal(0, new ActionPacket(ActionPacketActionsEnum.StartSession, TemperatureReadingType.Celcius).GetBytes()[5]);
        }

        [Fact]
        public void RequestInformationPacketRoundTrips()
        {
            var bytes = new RequestInformationPacket { PacketRequested = 5, NumberOfFirstItem = 300, NumberOfItemsRequested = 19 }.GetBytes();
            var back = new RequestInformationPacket(bytes, 0);

            // 300 is 1 × 256 + 44, so NumberOfFirstItem is stored low byte first as 44, 1; the
            // count 19 follows as 19, 0.
            Assert.Equal(new byte[] { 1, 5, 44, 1, 19, 0 }, bytes);
            Assert.Equal(300u, back.NumberOfFirstItem);
            Assert.Equal(19u, back.NumberOfItemsRequested);
        }

        [Fact]
        public void ConfigurationPacketFieldsSitAtTheirOffsets()
        {
            var packet = new InstrumentConfigurationPacket
            {
                InstrumentName = "Freezer",
                InstrumentConfiguration = InstrumentConfigEnums.Input1Enabled | InstrumentConfigEnums.MultipleLogs,
                LogInterval = TimeSpan.FromSeconds(90),
                TimeZoneOffset = -5,
                StartMode = StartOptionsEnum.StartAtSpecifiedTime,
                StopMode = StopOptionsEnum.StopWhenFull,
            };
            var bytes = packet.GetBytes();
            var back = new InstrumentConfigurationPacket(bytes, 0);

            Assert.Equal(63, bytes.Length);
            // Traced offsets: the 90 s log interval lands at byte 52 as 90, and the offset of -5
            // lands at byte 62 as 0xFB, which is 256 - 5 in two's complement.
            Assert.Equal(18, bytes[33]);
            Assert.Equal(90, bytes[52]);
            Assert.Equal(0xFB, bytes[62]);
            Assert.Equal("Freezer", back.InstrumentName);
            Assert.Equal(-5, back.TimeZoneOffset);
            Assert.Equal(StartOptionsEnum.StartAtSpecifiedTime, back.StartMode);
            Assert.Equal(StopOptionsEnum.StopWhenFull, back.StopMode);
        }

        [Fact]
        public void PacketWithWrongNumberOrTooShortIsRejected()
        {
            var bytes = new AlarmSettingsPacket().GetBytes();

            // The configuration parser refuses the bytes of an alarm settings packet, and the
            // alarm parser refuses its own packet cut to 20 bytes.
            Assert.Throws<ArgumentOutOfRangeException>(() => new InstrumentConfigurationPacket(bytes, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new AlarmSettingsPacket(bytes.Take(20).ToArray(), 0));
        }

        [Fact]
        public void DataTransferSlotsAreThirteenBytesAndEmptySlotsAreDropped()
        {
            // A 251-byte buffer of 0xFF; bytes 1 and 2 give the first reading index as 38, 0, and
            // any slot after the 3-byte header left as 0xFF is dropped.
            var packet = Enumerable.Repeat((byte)0xFF, 251).ToArray();
            packet[0] = 5;
            packet[1] = 38;
            packet[2] = 0;
            var reading = new SavedReading { Input1Reading = new TemperatureStorage(TemperatureReadingType.DegreesC, 4.5m), Input2Reading = TemperatureStorage.Error, Input3Reading = TemperatureStorage.Error, Input4Reading = TemperatureStorage.Error, ReadingTime = new DateTime(2024, 2, 29, 23, 59, 58), LogNumber = 2 };
            Array.Copy(reading.GetBytes(), 0, packet, 3, 13);
            // Slot 18 starts at 3 + 18 × 13 = 237 and ends at byte 249, inside the buffer; only
            // slots 0 and 18 hold data, so two readings come back and Readings[1] is slot 18.
            Array.Copy(reading.GetBytes(), 0, packet, 3 + 18 * SavedReading.SavedReadingSize, 13);

            var parsed = new DataTransferPacket(packet, 0);

            Assert.Equal(38, parsed.IndexOfFirstReading);
            Assert.Equal(2, parsed.Readings.Count);
            Assert.Equal(4.5m, parsed.Readings[1].Input1Reading.Reading);
            Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 58), parsed.Readings[1].ReadingTime);
        }
    }
}
