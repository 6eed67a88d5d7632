/*
 * Checks the thermocouple logger's byte formats: ConfigPacket to and from its 191-byte block, BCD
 * date bytes, two-byte temperature words, one-byte trims and the 8-byte records of a
 * saved-readings block. Some tests build values, serialize them and inspect the bytes, while
 * others write bytes by hand and parse them. Together they fix offsets, scales and the values that
 * read as errors or nulls.
 */
using System;
using TORLANOR.ThermaDataLogger.Thermocouple;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P027
{
    /// <summary>
    /// The TC logger's 191-byte configuration block, its BCD dates, temperature words and trim bytes.
    /// </summary>
    public class ThermocouplePacketTests
    {
        private static IManualSerialization Temperature(decimal value, TCLoggerTemperatureUnits units = TCLoggerTemperatureUnits.DegreesC)
        {
            // The result is returned through IManualSerialization so the tests call ToBytes on
            // that interface; TypeK sets the allowed range.
            return TCLoggerTemperature.Create(value, units, ThermoCoupleInputType.TypeK);
        }

        [Fact]
        public void ConfigPacket_WritesEachSettingAtItsOffset_AndReadsItBack()
        {
            var packet = new ConfigPacket(TCLoggerTemperatureUnits.DegreesF)
            {
                DeviceName = "FREEZER 3",
                LogIntervalInSeconds = 300,
                Input1HighAlarmsEnabled = true,
                Input2LowAlarmsEnabled = true,
                ClockFormat = TCLoggerClockDisplayFormat.Format12Hour,
                DateFormat = TCLoggerDateDisplayFormat.DateInMDY,
                StartStopMode = TCLoggerStartStopModes.StartAt | TCLoggerStartStopModes.StopAfterXReadings,
                NumberOfReadingsToStopAfter = 1000,
                Input1HighAlarm = (TCLoggerTemperature)Temperature(212.0m, TCLoggerTemperatureUnits.DegreesF),
                TimeZoneOffset = TimeSpan.FromHours(-5),
                RealTimeClock = new DateTime(2024, 7, 15, 13, 45, 30),
                LoggerFirmwareVersion = new Version(1, 4, 8, 0),
                PCSoftwareVersion = new Version(1, 6, 6, 0),
                Status = TCLoggerStatus.Logging
            };

            // ToBytes takes the input type as well as the packet's own values.
            var bytes = packet.ToBytes(ThermoCoupleInputType.TypeK);

            // The serialized length is fixed at 191 bytes, which the byte-array constructor also
            // requires.
            Assert.Equal(191, bytes.Length);
            // Byte 0 is the letter of the packet's units, 'F' here.
            Assert.Equal((byte)'F', bytes[0]);
            // units F (bit 0), 12 h (bit 2), MDY (bit 3), input 1 high (bit 4), input 2 low (bit 7)
            Assert.Equal(0x01 | 0x04 | 0x08 | 0x10 | 0x80, bytes[32]);
            Assert.Equal(40, bytes[33]);
            Assert.Equal(0x84, bytes[34]);
            // RealTimeClock sits at offset 148 as six BCD bytes: month, day, two-digit year, hour,
            // minute, second (07 15 24 13 45 30).
            Assert.Equal(new byte[] { 0x07, 0x15, 0x24, 0x13, 0x45, 0x30 }, new ArraySegment<byte>(bytes, 148, 6));
            // Little-endian 16-bit words hold the log interval at offset 67 and the input 1 high
            // alarm at offset 69.
            Assert.Equal(300, BitConverter.ToUInt16(bytes, 67));
            // 212 °F as a temperature word is (212 + 500) × 20 = 14240.
            Assert.Equal(14240, BitConverter.ToUInt16(bytes, 69));
            Assert.Equal(0x10, bytes[0xB5]);

            var back = new ConfigPacket(bytes);
            Assert.Equal("FREEZER 3", back.DeviceName);
            Assert.Equal(TCLoggerTemperatureUnits.DegreesF, back.Units);
            Assert.Equal(TCLoggerClockDisplayFormat.Format12Hour, back.ClockFormat);
            Assert.Equal(TCLoggerDateDisplayFormat.DateInMDY, back.DateFormat);
            Assert.True(back.Input1HighAlarmsEnabled);
            Assert.False(back.Input1LowAlarmsEnabled);
            Assert.True(back.Input2LowAlarmsEnabled);
            Assert.Equal(212.0m, back.Input1HighAlarm.Value);
            Assert.Equal(TCLoggerTemperatureUnits.DegreesF, back.Input1HighAlarm.Units);
            Assert.Equal(TimeSpan.FromHours(-5), back.TimeZoneOffset);
            Assert.Equal(new DateTime(2024, 7, 15, 13, 45, 30), back.RealTimeClock);
            Assert.Equal(1000u, back.NumberOfReadingsToStopAfter);
            Assert.Equal(TCLoggerStartStopModes.StartAt | TCLoggerStartStopModes.StopAfterXReadings, back.StartStopMode);
            Assert.Equal(new Version(1, 4, 8, 0), back.LoggerFirmwareVersion);
            // LogStartTime was never set, so it reads back as null.
            Assert.Null(back.LogStartTime);
        }

        [Fact]
        public void ConfigPacket_RefusesABlockOfTheWrongLength()
        {
            // A block one byte short of 191 is refused.
            Assert.Throws<ArgumentException>(() => new ConfigPacket(new byte[190]));
        }

        [Fact]
        public void BcdDates_DecodeDigitsPerNibble_AndBlankOrInvalidDatesGiveNull()
        {
            // Each nibble holds one decimal digit, so 42 and 0x42 convert into each other.
            Assert.Equal(0x42, ((byte)42).ToBCD());
            Assert.Equal(42, ((byte)0x42).FromBCD());

            // A valid block made by ToBytes is then patched by hand below.
            var bytes = new ConfigPacket(TCLoggerTemperatureUnits.DegreesC) { PCSoftwareVersion = new Version(1, 0, 0, 0), LoggerFirmwareVersion = new Version(1, 0, 0, 0) }.ToBytes(ThermoCoupleInputType.TypeK);
            // automatic start: 31 Dec 2025 23:59:58
            new byte[] { 0x12, 0x31, 0x25, 0x23, 0x59, 0x58 }.CopyTo(bytes, 38);
            // clock: month 13 cannot be a date
            new byte[] { 0x13, 0x01, 0x24, 0x00, 0x00, 0x00 }.CopyTo(bytes, 148);

            var packet = new ConfigPacket(bytes);

            Assert.Equal(new DateTime(2025, 12, 31, 23, 59, 58), packet.LogStartsAutomaticallyAt);
            // The stop time was never set, so its bytes give no date and read as null.
            Assert.Null(packet.LogStopsAutomaticallyAt);
            // An impossible date reads as null instead of throwing.
            Assert.Null(packet.RealTimeClock);
        }

        [Fact]
        public void Temperature_IsTwentiethsOfADegreeAboveMinus500_AndFFFFIsAnError()
        {
            var bytes = new byte[4];
            // 25.0 °C gives (25.0 + 500) × 20 = 10500.
            Temperature(25.0m).ToBytes(ref bytes, 0);
            Assert.Equal(10500, BitConverter.ToUInt16(bytes, 0));

            Temperature(25.04m).ToBytes(ref bytes, 2);
            IManualSerialization read = new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK);
            // 25.04 gives 10500.8 twentieths. The fraction is dropped, so it reads back as 25.00
            // rather than 25.05.
            read.FromBytes(bytes, 2);
            Assert.Equal(25.00m, ((TCLoggerTemperature)read).Value);

            // 0xFFFF marks an error reading, and ToString then gives "ERROR".
            read.FromBytes(new byte[] { 0xFF, 0xFF }, 0);
            Assert.True(((TCLoggerTemperature)read).IsError);
            Assert.Equal("ERROR", read.ToString());

            // Values beyond a thermocouple type's range throw when created, and each type has its
            // own limits: 406 °C already fails for TypeT.
            Assert.Throws<ArgumentOutOfRangeException>(() => TCLoggerTemperature.Create(1378.0m, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK));
            Assert.Throws<ArgumentOutOfRangeException>(() => TCLoggerTemperature.Create(406.0m, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeT));
        }

        [Theory]
        [InlineData(TCLoggerTemperatureUnits.DegreesC, 75, true, 1.5)]
        [InlineData(TCLoggerTemperatureUnits.DegreesC, 95, false, 0.0)]
        [InlineData(TCLoggerTemperatureUnits.DegreesF, 95, true, 3.5)]
        [InlineData(TCLoggerTemperatureUnits.DegreesF, 0xFF, false, 0.0)]
        public void Trim_ByteIsTenthsAboveMinus6_WithinTheUnitsLimits(TCLoggerTemperatureUnits units, byte raw, bool valid, double value)
        {
            // WidestLimits is used here, so only the units' own trim limit decides validity.
            var trim = new TCLoggerTrim(units, ThermoCoupleInputType.WidestLimits);
            // The value is raw byte / 10 − 6, so 75 → 1.5 and 95 → 3.5. 3.5 °C exceeds the ±3 °C
            // limit, but 3.5 °F lies inside it (±5.4 °F). 0xFF is invalid, and an invalid trim
            // reads as 0.
            trim.FromBytes(new[] { raw }, 0);

            Assert.Equal(valid, trim.IsValid);
            Assert.Equal((decimal)value, trim.Value);
        }

        [Fact]
        public void Trim_IsClampedToPlusMinus3C_AndAnInvalidTrimIsWrittenAsFF()
        {
            // 4.2 °C is above the +3 °C limit and is clamped to 3.0.
            var trim = TCLoggerTrim.Create(4.2m, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits);
            var bytes = new byte[2];
            trim.ToBytes(ref bytes, 0);
            TCLoggerTrim.Invalid.ToBytes(ref bytes, 1);

            Assert.Equal(3.0m, trim.Value);
            // The clamped trim is written as (3.0 + 6) × 10 = 90.
            Assert.Equal(90, bytes[0]);
            Assert.Equal(0xFF, bytes[1]);
            // a 1.8 °F trim on a °C reading adds 1 °C
            var reading = TCLoggerTemperature.Create(25.0m, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK)
                + TCLoggerTrim.Create(1.8m, TCLoggerTemperatureUnits.DegreesF, ThermoCoupleInputType.WidestLimits);
            Assert.Equal(26.0m, reading.Value);
        }

        [Fact]
        public void SavedReadingsPacket_DecodesEachEightByteRecord()
        {
            // The block is 1023 bytes. Byte 0 is set to 2, and only records 0 and 1 are readable
            // below.
            var bytes = new byte[1023];
            bytes[0] = 2;
            // With this byte set, the readings decode as °F.
            bytes[3] = 0x01;
            // Record 1 starts at 4 + 8 = 12: six BCD date bytes, month first (9 Mar 2024
            // 08:30:00), then a temperature word at offset 18.
            new byte[] { 0x03, 0x09, 0x24, 0x08, 0x30, 0x00 }.CopyTo(bytes, 4 + 8);
            // 77.0 is stored as (77 + 500) × 20 = 11540.
            BitConverter.GetBytes((ushort)((77.0m + 500.0m) * 20.0m)).CopyTo(bytes, 4 + 8 + 6);

            var packet = new SavedReadingsPacket(bytes);

            Assert.Equal(new DateTime(2024, 3, 9, 8, 30, 0), packet.ReadingDate(1));
            Assert.Equal(77.0m, packet.ReadingValue(1).Value);
            Assert.Equal(TCLoggerTemperatureUnits.DegreesF, packet.ReadingValue(1).Units);
            // Index 2 lies past the two records and throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => packet.ReadingValue(2));
        }
    }
}
