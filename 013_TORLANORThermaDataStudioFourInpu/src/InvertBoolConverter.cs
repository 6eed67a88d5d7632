/*
 * WPF value converter that maps a bool to its negation for one-way bindings; ConvertBack is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    class InvertBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only bool targets and bool values are accepted; anything else, including null,
            // throws instead of being passed through.
            if (targetType != typeof(bool))
                throw new ArgumentOutOfRangeException("targetType");

            if (!(value is bool))
                throw new ArgumentOutOfRangeException("value");

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
