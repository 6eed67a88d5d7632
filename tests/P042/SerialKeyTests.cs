/*
 * Covers how SerialKey reads text of the form letter, two-digit year, two-digit week, four-digit
 * code, a colon and a sensor number. It also turns a key into an int and into packed bytes and
 * back, compares keys, and rejects badly formed text through TryParse.
 */
using TORLANOR.ThermaDataStudio.Extension;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P042
{
    public class SerialKeyTests
    {
        [Fact]
        public void ParsePackCompareAndPrint()
        {
            var key = new SerialKey("A16501234:0");
            Assert.Equal(SerialLetter.A, key.SerialLetter);
            // A year of 16 becomes 2016.
            Assert.Equal(2016, key.Year);
            Assert.Equal(50, key.Week);
            Assert.Equal(1234, key.Code);

            Assert.Equal(key, new SerialKey(key.ToInt()));
            var bytes = new byte[4];
            key.CopyToByteArray(bytes, 0);
            // Each pair of digits packs into one byte: 16, 50, 12, 34 become 0x16, 0x50, 0x12,
            // 0x34. The letter and sensor are not stored, so the constructor below must be given
            // them again.
            Assert.Equal(new byte[] { 0x16, 0x50, 0x12, 0x34 }, bytes);
            Assert.Equal(key, new SerialKey(bytes, SerialLetter.A, SensorNumber.S0));

            var second = new SerialKey("A16501234:1");
            // The two keys differ only in sensor number, so < orders them by sensor while
            // CompareSerial reports them equal.
            Assert.True(key < second);
            Assert.Equal(0, key.CompareSerial(second));
            Assert.Equal("A16501234:1", second.ToString());
            Assert.Equal("D1852123", new SerialKey("D1852123", SensorNumber.S0).ToSerialNumberString());
        }

        [Theory]
        [InlineData("a16501234:0")]
        [InlineData("X16501234:0")]
        [InlineData("A16541234:0")]
        [InlineData("A64501234:0")]
        [InlineData("A16501234:9")]
        [InlineData("A16501234")]
        [InlineData("A165012345:0")]
        public void MalformedSerialsFail(string text)
        {
            // Each case breaks one part of the format: a lowercase or unknown letter, week 54,
            // year 64, sensor 9, a missing sensor, or an extra digit. A failed parse leaves the
            // key null.
            Assert.False(SerialKey.TryParse(text, out var key));
            Assert.Null(key);
        }
    }
}
