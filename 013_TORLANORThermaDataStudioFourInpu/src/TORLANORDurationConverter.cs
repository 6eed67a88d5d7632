/*
 * WPF value converter that renders a TimeSpan as a short English phrase naming only its largest
 * non-zero unit, for one-way display; ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.IO.IsolatedStorage;
using Microsoft.Win32;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    class TORLANORDurationConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only string targets and TimeSpan values are accepted; any other type, including
            // null, throws.
            if (targetType != typeof(string))
                throw new ArgumentOutOfRangeException("targetType");

            if (!(value is TimeSpan))
                throw new ArgumentOutOfRangeException("value");

            TimeSpan theValue;


            theValue = (TimeSpan)value;

            if (theValue == TimeSpan.Zero)
            {
                return "immediately";
            }

            // Units are checked from days down to seconds and the first non-zero one wins, so
            // smaller parts are dropped: 1 day 5 hours gives "1 Day", and 90 minutes has Hours = 1
            // and gives "1 Hour".
            if (theValue.Days>1)
            {
                // The number is formatted with the invariant culture, so the digits do not vary
                // with the UI culture; 3 days gives "3 Days".
                return theValue.Days.ToString((IFormatProvider)CultureInfo.InvariantCulture) + " Days";
            }
            else if (theValue.Days== 1)
            {
                return "1 Day";
            }

            if (theValue.Hours > 1)
            {
                return theValue.Hours.ToString((IFormatProvider)CultureInfo.InvariantCulture) + " Hours";
            }
            else if (theValue.Hours== 1)
           {
               return "1 Hour";
           }


            if (theValue.Minutes > 1)
            {
                return theValue.Minutes.ToString((IFormatProvider)CultureInfo.InvariantCulture) + " Minutes";
            }
            else if (theValue.Minutes== 1)
           {
               return "1 Minute";
           }


            if (theValue.Seconds > 1)
            {

                return theValue.Seconds.ToString((IFormatProvider)CultureInfo.InvariantCulture) + " Seconds";
            }
            else if (theValue.Seconds== 1)
           {
               return "1 Second";
           }

           
            // Reached when every component from days to seconds is zero or negative, such as 500
            // milliseconds or any negative span, so those values display as an empty string.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
