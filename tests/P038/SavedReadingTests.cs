/*
 * Round-trips SavedReading and TemperatureStorage through their byte forms. The tests check how
 * bad times, log numbers, error values and the no-reading marker decode.
 */
using System;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P038
{
    public class SavedReadingTests
    {
        /// <summary>
        /// A fixed set of inputs in both units plus one error, so each test varies only the time
        /// and the log number.
        /// </summary>
        private static SavedReading Reading(DateTime? time, int logNumber) => new SavedReading
        {
            Input1Reading = new TemperatureStorage(TemperatureReadingType.DegreesC, -18.3m),
            Input2Reading = new TemperatureStorage(TemperatureReadingType.DegreesF, 98.6m),
            Input3Reading = TemperatureStorage.Error,
            Input4Reading = new TemperatureStorage(TemperatureReadingType.DegreesC, 0m),
            ReadingTime = time,
            LogNumber = logNumber,
        };

        [Fact]
        public void RecordRoundTripsThroughItsThirteenBytes()
        {
            var bytes = Reading(new DateTime(2026, 12, 13, 7, 45, 30), 63).GetBytes();
            var back = new SavedReading(bytes, 0);

            Assert.Equal(SavedReading.SavedReadingSize, bytes.Length);
            Assert.Equal(new DateTime(2026, 12, 13, 7, 45, 30), back.ReadingTime);
            Assert.Equal(63, back.LogNumber);
            Assert.Equal(-18.3m, back.Input1Reading.Reading);
            Assert.Equal(TemperatureReadingType.DegreesF, back.Input2Reading.Units);
            Assert.True(back.Input3Reading.IsError);
        }

        [Theory]
        [InlineData(null)]
        [InlineData(2018)]
        public void MissingOrTooEarlyTimeDecodesAsNoTime(int? year)
        {
            var bytes = Reading(year.HasValue ? new DateTime(year.Value, 6, 1) : (DateTime?)null, 1).GetBytes();

            // A year of 2018 decodes the same as having no time at all.
            Assert.Null(new SavedReading(bytes, 0).ReadingTime);
        }

        [Fact]
        public void ImpossibleDateDecodesAsNoTimeAndLogNumberKeepsSixBits()
        {
            var bytes = Reading(new DateTime(2024, 3, 30), 1).GetBytes();
            // The packed time is the 32-bit value at offset 8; clearing bits 23-26 and writing 2
            // sets February while day 30 stays, which makes an impossible date.
            var packed = (BitConverter.ToInt32(bytes, 8) & ~(15 << 23)) | (2 << 23); // month field (bits 23-26) to February, day 30 kept
            Array.Copy(BitConverter.GetBytes(packed), 0, bytes, 8, 4);
            // 0xC5 is 1100 0101; only the low six bits count, so the log number reads as 5.
            bytes[12] = 0xC5;

            var back = new SavedReading(bytes, 0);

            Assert.Null(back.ReadingTime);
            Assert.Equal(5, back.LogNumber);
        }

        [Fact]
        public void TemperatureBytesAreTenthsOffsetByFiveHundredWithUnitBit()
        {
            // Read low byte first, 0x1482 is 5250; 5250 tenths is 525.0, and less 500 that gives
            // 25.0.
            var c = new TemperatureStorage(new byte[] { 0x82, 0x14 }, 0); // 5250
            // The same value with the top bit 0x8000 set is read as °F.
            var f = new TemperatureStorage(new byte[] { 0x82, 0x94 }, 0);

            Assert.Equal(25.0m, c.Reading);
            Assert.Equal(TemperatureReadingType.DegreesC, c.Units);
            Assert.Equal(TemperatureReadingType.DegreesF, f.Units);
            // 0x7FFF is taken as the error value.
            Assert.True(new TemperatureStorage(new byte[] { 0xFF, 0x7F }, 0).IsError);
        }

        [Fact]
        public void NoReadingDecodesAsNoReadingRatherThanAValue()
        {
            var bytes = new TemperatureStorage(TemperatureReadingType.DegreesC, TemperatureStorage.TemperatureStorageConstructorValue.NoReading).GetBytes();

            Assert.True(new TemperatureStorage(bytes, 0).IsNoValidReading);
        }
    }
}
