/*
 * Checks Reading and ReadingOffset: parsing text with units, comparing and adding across
 * temperature scales, and formatting through a display format. Further tests cover
 * culture-independent parsing, rejecting mixed kinds, and hashing equal readings. Temperatures in
 * different scales count as equal when they are the same temperature, so 68 °F equals 20 °C.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P042
{
    public class ReadingTests
    {
        /// <summary>
        /// One shared display format, Fahrenheit with one decimal place, is used by every ToString
        /// check.
        /// </summary>
        private static readonly TestDisplayFormat Fahrenheit = new TestDisplayFormat { UnitToDisplayTemperatureIn = TemperatureDisplayUnit.Fahrenheit, DecimalPlaces = 1 };

        [Fact]
        public void ParseConvertCompareAddAndFormat()
        {
            // A decimal comma and a space before the unit are both accepted.
            var reading = new Reading("21,5 °C");
            Assert.Equal(21.5m, reading.Value);
            Assert.Equal(ReadingType.Celsius, reading.ReadingType);

            Assert.True(new Reading("70°F") < reading);
            Assert.True(new Reading("68°F") == new Reading(20m, ReadingType.Celsius));
            // An offset of 1.8 °F is 1 °C, so 20 + 1 = 21. Below, 1 K is also 1 °C, giving 19.
            Assert.Equal(21m, (new Reading(20m, ReadingType.Celsius) + new ReadingOffset("1.8°F")).Value);
            Assert.Equal(19m, (new Reading(20m, ReadingType.Celsius) - new ReadingOffset("1K")).Value);

            Assert.Equal("68.0°F", new Reading(20m, ReadingType.Celsius).ToString(Fahrenheit, CultureInfo.InvariantCulture));
            // Offsets convert by scale only: 1 °C as an offset is 1.8 °F, with no +32.
            Assert.Equal("1.8°F", new ReadingOffset(1m, ReadingType.Celsius).ToString(Fahrenheit, CultureInfo.InvariantCulture));
            // Humidity is not converted by the temperature unit and keeps its %RH suffix.
            Assert.Equal("45.0%RH", new Reading(45m, ReadingType.Humidity).ToString(Fahrenheit, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void BelowZeroAndDecimalCommaReadingsParseInAnyCulture()
        {
            Assert.Equal(-18.5m, new Reading("-18.5°C").Value);
            Assert.Equal(20.5m, (new Reading(20m, ReadingType.Celsius) - new ReadingOffset(-0.5m, ReadingType.Celsius)).Value);
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under de-DE, where the comma is the decimal separator, '21.5' must still parse
                // as 21.5.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(21.5m, new Reading("21.5°C").Value);
                Assert.Equal(19.5m, (new Reading(20m, ReadingType.Celsius) - new ReadingOffset(0.5m, ReadingType.Celsius)).Value);
            }
            finally
            {
                // The culture is restored in finally so later tests on this thread are not
                // affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TextAroundTheReadingAndMixedKindsAreRejected()
        {
            Assert.False(Reading.TryParse("about 21.5°C", out var parsed));
            Assert.Null(parsed);
            Assert.Throws<ArgumentException>(() => new Reading(45m, ReadingType.Humidity).CompareTo(new Reading(20m, ReadingType.Celsius)));
            // Adding a Celsius offset to a humidity reading throws a plain Exception, which
            // Assert.Throws matches by exact type.
            Assert.Throws<Exception>(() => new Reading(45m, ReadingType.Humidity) + new ReadingOffset(1m, ReadingType.Celsius));
            // Error readings compare equal whatever value they carry.
            Assert.True(Reading.Error == new Reading(5m, ReadingType.Error));
        }

        [Fact]
        public void TwoReadingsOfTheSameNonTemperatureUnitCompareByValue()
        {
            Assert.True(new Reading(4m, ReadingType.Current) < new Reading(20m, ReadingType.Current));
            Assert.True(new ReadingOffset(4m, ReadingType.Current).CompareTo(new ReadingOffset(20m, ReadingType.Current)) < 0);
        }

        [Fact]
        public void EqualReadingsAreFoundAsSetKeys()
        {
            var set = new HashSet<Reading> { new Reading(20m, ReadingType.Celsius), Reading.Disabled };
            // 68 °F must hash like 20 °C to be found, and a Disabled reading of 5 matches
            // Reading.Disabled whatever its value.
            Assert.True(set.Contains(new Reading(68m, ReadingType.Fahrenheit)));
            Assert.True(set.Contains(new Reading(5m, ReadingType.Disabled)));
        }
    }
}
