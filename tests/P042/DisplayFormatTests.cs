/*
 * Shows that the display-format extension methods take their date order and clock style only from
 * an IDisplayFormat's settings. TestDisplayFormat is a bare settings holder that never raises
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P042
{
    internal class TestDisplayFormat : IDisplayFormat
    {
        public DateFormat DateFormat { get; set; }
        public TimeFormat TimeFormat { get; set; }
        public TemperatureDisplayUnit UnitToDisplayTemperatureIn { get; set; }
        public int DecimalPlaces { get; set; } = 1;
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class DisplayFormatTests
    {
        [Fact]
        public void FormatsFollowDateOrderAndClock()
        {
            var usTwelveHour = new TestDisplayFormat { DateFormat = DateFormat.MonthDayYear, TimeFormat = TimeFormat.TwelveHour };
            var ukTwentyFour = new TestDisplayFormat { DateFormat = DateFormat.DayMonthYear, TimeFormat = TimeFormat.TwentyFourHour };
            // Worked case: 3 December 2026, 14:05:09 local time.
            var time = new DateTimeOffset(new DateTime(2026, 12, 3, 14, 5, 9, DateTimeKind.Local));

            Assert.Equal("MM-dd-yyyy h:mm:ss tt", usTwelveHour.GetTimeDescriptionForDateTime());
            Assert.Equal("dd-MM-yyyy HH:mm:ss", ukTwentyFour.GetTimeDescriptionForDateTime());
            Assert.Equal("m-d-y", usTwelveHour.GetTimeDescriptionForInAppPresentation());
            // Day-first order with a 24-hour clock gives 03-12-2026 14:05:09.
            Assert.Equal("03-12-2026 14:05:09", ukTwentyFour.FormatDateTime(time));
            // The file-name form drops seconds and uses @ and a dot. It keeps the 24-hour 14.05
            // even under the twelve-hour setting, and ends with a tag showing the date order.
            Assert.Equal("(12-03-2026@14.05(m-d-y))", usTwelveHour.FormatDateTimeForFileName(time));
            Assert.Equal("(03-12-2026@14.05(d-m-y))", ukTwentyFour.FormatDateTimeForFileName(time));
        }
    }
}
