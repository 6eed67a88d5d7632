using System;
using DataViewerPipelineCommon;
using DataViewerPipelineCommon.TimeServices;
using Microsoft.Win32;
using MSDataSource.AddInViews;

namespace ThermaDataLoggerAddIn
{
    /// <summary>
    /// Wrap an IReadingFormat object, so that we can add additional functionality
    /// which will persist in all of the meter add-ins.
    /// </summary>
    public class ReadingFormat
    {
        private readonly IMSReadingFormat _hostReadingFormat;
        #region Public Constants
        public static readonly decimal ErrorValue = -555.5m;

        #endregion
        private TimeChoices _timeFormat;

        public ReadingFormat(IMSReadingFormat2 hostReadingFormat)
        {
            _hostReadingFormat = hostReadingFormat;
            // CreateSubKey creates the key when it is absent. A missing TimeFormat value therefore
            // falls back to DayMonthYear.
            using (var openSubKey = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio"))
            {
                if (openSubKey != null)
                {
                    // The stored integer is cast straight to TimeChoices. A value outside the enum
                    // makes ConvertDateTime return an empty string.
                    _timeFormat = (TimeChoices)openSubKey.GetValue("TimeFormat", (int)TimeChoices.DayMonthYear);
                }
            }

        }

        /// <summary>
        /// Get the display units
        /// </summary>
        public string Units
        {
            get { return _hostReadingFormat.Units; }
        }

        public MSDataSource.AddInViews.UnitsType UnitsAsEnum
        {
            get { return _hostReadingFormat.UnitsAsEnum; }
        }


        // Apparently you can't add methods to an interface
        #region ReadingFormat Services

        public TimeChoices TimeFormat
        {
            get { return _timeFormat; }
        }

        /// <summary>
        /// Convert a time into a string
        /// e.g. DayMonthYear will format the string as Dd/Mm/Yyyy
        /// </summary>
        public string ConvertDateTime(DateTime value, string separator)
        {
            // The separator becomes part of a custom format string. For example, DayMonthYear with
            // "-" gives "dd-MM-yyyy". A "/" separator is replaced by the current culture's date
            // separator, and letters may be read as format specifiers.
            switch (_timeFormat)
            {
                case TimeChoices.DayMonthYear:
                    return value.ToString("dd" + separator + "MM" + separator + "yyyy");
                case TimeChoices.MonthDayYear:
                    return value.ToString("MM" + separator + "dd" + separator + "yyyy");
                case TimeChoices.YearMonthDay:
                    return value.ToString("yyyy" + separator + "MM" + separator + "dd");
                default:
                    return string.Empty;
            }
        }

        #endregion

    }
}
