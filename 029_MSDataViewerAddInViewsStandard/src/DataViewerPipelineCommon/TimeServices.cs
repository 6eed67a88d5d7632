using System;
using Microsoft.Win32;

namespace DataViewerPipelineCommon
{
    /// <summary>
    /// The studio's date and time display choices, as the host writes them to the registry
    /// (Software\TORLANOR Ltd\ThermaData Studio: TimeFormat 1 day first, 2 month first;
    /// TimeDisplayFormat 1 twelve hour, 2 twenty-four hour).
    /// </summary>
    public static class TimeServices
    {
        private const string StudioKey = @"Software\TORLANOR Ltd\ThermaData Studio";

        /// <summary>
        /// Order of the date parts.
        /// </summary>
        public enum TimeChoices
        {
            GMT = 0,
            UK = 1,
            US = 2,
            KeepGMT = GMT,
            Local = GMT,
            TimeFormatOff = GMT,
            iso = GMT,
            YearMonthDay = GMT,
            DateDayMonthYearHours = GMT,
            UK_DMY = UK,
            uk = UK,
            DayMonthYear = UK,
            DateDayMonthYear = UK,
            ISO8601 = UK,
            UKStyleDateFormat = UK,
            TwentyFourHourTime = UK,
            Time24H = UK,
            US_MDY = US,
            us = US,
            MonthDayYear = US,
            DateMonthDayYear = US,
            UnitedStates = US,
            USStyleDateFormat = US,
            USADateTimeFormat = US,
            June30th2015_2359 = US,
            TwelveHour = US
        }

        /// <summary>
        /// Twelve or twenty-four hour clock.
        /// </summary>
        public enum TimeDisplayFormat
        {
            TwelveHour = 1,
            TwentyFourHour = 2,
            TimeInLocalTimeZone = TwelveHour,
            Date_Long = TwelveHour,
            TimeInUTC = TwentyFourHour,
            Date_Short = TwentyFourHour
        }

        /// <summary>
        /// The date order chosen in the studio; day first when nothing is stored.
        /// </summary>
        public static TimeChoices GetTimeFormat()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(StudioKey))
            {
                return (TimeChoices)Convert.ToInt32(key?.GetValue("TimeFormat", (int)TimeChoices.UK) ?? (int)TimeChoices.UK);
            }
        }

        /// <summary>
        /// The clock chosen in the studio; twenty-four hour when nothing is stored.
        /// </summary>
        public static TimeDisplayFormat GetTimeDisplayFormat()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(StudioKey))
            {
                return (TimeDisplayFormat)Convert.ToInt32(key?.GetValue("TimeDisplayFormat", (int)TimeDisplayFormat.TwentyFourHour) ?? (int)TimeDisplayFormat.TwentyFourHour);
            }
        }

        /// <summary>
        /// Date and time in the studio's chosen order and clock, e.g. "25/12/2023 14:05:00" or
        /// "12/25/2023 02:05:00 PM".
        /// </summary>
        public static string FormatDateTime(DateTime value)
        {
            string date = GetTimeFormat() == TimeChoices.US ? "MM/dd/yyyy" : "dd/MM/yyyy";
            string time = GetTimeDisplayFormat() == TimeDisplayFormat.TwelveHour ? "hh:mm:ss tt" : "HH:mm:ss";
            return value.ToString(date + " " + time, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
