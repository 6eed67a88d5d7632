/*
 * Extension methods that map an IDisplayFormat's date and time choices to .NET date format strings
 * and formatted text. GetTimeDescriptionForDateTime holds the core mapping, which FormatDateTime
 * and GetTimeDescriptionForPrinting build on. Values are always converted to local time before
 * formatting.
 */
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using System;

namespace TORLANOR.ThermaDataStudio.Extension.Utils
{
    /// <summary>
    /// Utility class to format dates and times according to the display format.
    /// </summary>
    public static class DisplayFormatExtensions
    {
        public static string FormatDateTime(this IDisplayFormat format, DateTimeOffset value)
        {
            // LocalDateTime converts to the machine's time zone, and the pattern has no offset
            // field, so the original offset is not shown.
            return value.LocalDateTime.ToString(GetTimeDescriptionForDateTime(format));
        }

        public static string GetTimeDescriptionForDateTime(this IDisplayFormat format)
        {
            switch (format.DateFormat)
            {
                // Every DateFormat other than MonthDayYear takes the day-month-year default
                // branch.
                case DateFormat.MonthDayYear:
                    switch (format.TimeFormat)
                    {
                        case TimeFormat.AMPM:
                            return "MM-dd-yyyy h:mm:ss tt";
                        default:
                            return "MM-dd-yyyy HH:mm:ss";
                    }
                default:
                    switch (format.TimeFormat)
                    {
                        case TimeFormat.AMPM:
                            return "dd-MM-yyyy h:mm:ss tt";
                        default:
                            return "dd-MM-yyyy HH:mm:ss";
                    }
            }
        }
        /// <summary>
        /// For example, "MM-dd-yyyy h:mm:ss tt" becomes "MM-dd-yyyy HH:mm:ss"; 24-hour patterns
        /// contain neither substring and pass through unchanged.
        /// </summary>
        public static string GetTimeDescriptionForPrinting(this IDisplayFormat format)
        {
            // This removes the AM/PM marker and prints the hour on the 24-hour clock instead.
            return GetTimeDescriptionForDateTime(format).Replace(" tt", string.Empty).Replace(" h:", " HH:");
        }

        public static string GetTimeDescriptionForInAppPresentation(this IDisplayFormat format)
        {
            // Returns only a field-order label, not a pattern meant for ToString.
            switch (format.DateFormat)
            {
                case DateFormat.MonthDayYear:
                    return "m-d-y";
                default:
                    return "d-m-y";
            }
        }

        public static string FormatDateTimeForFileName(this IDisplayFormat format, DateTimeOffset value)
        {
            var dta = value.LocalDateTime;
            switch (format.DateFormat)
            {
                case DateFormat.MonthDayYear:
                    return dta.ToString("(MM-dd-yyyy@HH.mm") + "(m-d-y))";
                default:
                    return dta.ToString("(dd-MM-yyyy@HH.mm") + "(d-m-y))";
            }
        }

    }
}
