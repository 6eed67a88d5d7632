/*
 * Checks how ReadingValue turns into display text and how DateTimeOrNotSpecified's static values
 * are made. Show gets the converter the way a property grid does. It converts to string under the
 * invariant culture unless another culture is passed, so each assertion sees the exact text the
 * converter produces.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P024
{
    public class ReadingValueTests
    {
        private static string Show(ReadingValue value, CultureInfo culture = null)
        {
            // The converter is found through the [TypeConverter] attribute, as a property grid finds it.
            return (string)TypeDescriptor.GetConverter(value).ConvertTo(null, culture ?? CultureInfo.InvariantCulture, value, typeof(string));
        }

        [Fact]
        public void CelsiusReadingShowsWithUnit()
        {
            Assert.Equal("21.5 °C", Show(ReadingValue.DegC(21.5m)));
        }

        [Fact]
        public void FactoriesOnlyFixTheUnits()
        {
            Assert.Equal("70.1 °F", Show(ReadingValue.DegF(70.1m)));
            // The factories differ only in their unit: °F and %RH are shown the same way °C is.
            Assert.Equal("45 %RH", Show(ReadingValue.RH(45m)));
        }

        [Theory]
        [InlineData(ReadingValueUnitsOrSpecialEnum.Disabled, "Disabled")]
        [InlineData(ReadingValueUnitsOrSpecialEnum.Error, "Error")]
        [InlineData(ReadingValueUnitsOrSpecialEnum.RepresentsAudit, "Audit")]
        [InlineData(ReadingValueUnitsOrSpecialEnum.Unknown, "Unknown")]
        [InlineData((ReadingValueUnitsOrSpecialEnum)99, "Unknown")]
        public void SpecialValuesHideTheNumber(ReadingValueUnitsOrSpecialEnum units, string expected)
        {
            // The -5555.5 stored with a special unit never appears; the undefined enum value 99
            // also shows as "Unknown".
            Assert.Equal(expected, Show(new ReadingValue(units, -5555.5m)));
        }

        [Fact]
        public void DecimalPointDoesNotFollowTheCulture()
        {
            // Under de-DE the decimal comma is not used, and the text keeps the point.
            Assert.Equal("-3.25 °C", Show(ReadingValue.DegC(-3.25m), new CultureInfo("de-DE")));
        }

        [Fact]
        public void ConverterReportsConversionToReadingValue()
        {
            // CanConvertTo must report true when the target type is ReadingValue itself.
            Assert.True(TypeDescriptor.GetConverter(typeof(ReadingValue)).CanConvertTo(typeof(ReadingValue)));
        }

        [Fact]
        public void NotSpecifiedIsMarkedInvalidAndFreshEachTime()
        {
            var first = DateTimeOrNotSpecified.NotSpecified;
            // Changing the first value's State must not show up in a second read of NotSpecified.
            first.State = DateTimeOrNotSpecifiedState.ValidDateTime;

            var second = DateTimeOrNotSpecified.NotSpecified;
            Assert.Equal(DateTimeOrNotSpecifiedState.RepresentsInvalidValue, second.State);
            Assert.Equal(DateTime.MinValue, second.Value);
        }

        [Fact]
        public void UtcNowIsValidUniversalTime()
        {
            var before = DateTime.UtcNow;
            var now = DateTimeOrNotSpecified.UtcNow;

            Assert.Equal(DateTimeOrNotSpecifiedState.ValidDateTime, now.State);
            Assert.Equal(DateTimeKind.Utc, now.Value.Kind);
            // The value must fall between two DateTime.UtcNow reads taken around it.
            Assert.InRange(now.Value, before, DateTime.UtcNow);
        }
    }
}
