/*
 * Exposes date format, time format, temperature unit and decimal places as properties that read
 * and write an IConfiguration under fixed "DisplayFormat:" keys, holding no copy of its own. Each
 * getter reads the store on every call, so a change made straight to the configuration shows up on
 * the next read. Each setter writes first and then notifies: date and time changes raise their own
 * event and then PropertyChanged, while unit and decimal changes raise only PropertyChanged.
 */
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using Microsoft.Extensions.Configuration;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio
{
    public class DisplayFormatBackedOnConfiguration : IDisplayFormat, INotifyPropertyChanged
    {
        /// <summary>
        /// Colon-separated keys follow the configuration section convention, so each entry sits in
        /// a DisplayFormat section.
        /// </summary>
        public static string DateFormatEntry = @"DisplayFormat:TimeDisplayFormat";
        public static string NumberOfDecimalPlacesEntry = @"DisplayFormat:NumberOfDecimalPlaces";
        public static string TimeFormatEntry = @"DisplayFormat:TimeFormat";
        public static string UnitsEntry = @"DisplayFormat:Units";
        private readonly IConfiguration backing;

        public DisplayFormatBackedOnConfiguration(IConfiguration value)
        {
            backing = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler DateFormatChanged;

        public event EventHandler TimeFormatChanged;

        public DateFormat DateFormat
        {
            get
            {
                // GetValue converts the stored string to the enum; a missing key yields
                // default(DateFormat).
                return backing.GetValue<DateFormat>(DateFormatEntry);
            }
            set
            {
                // The write comes before the events, so handlers that read DateFormat see the new
                // value.
                backing.SetValue<DateFormat>(DateFormatEntry, value);
                DateFormatChanged?.Invoke(this, new EventArgs());
                NotifyPropertyChanged();
            }
        }

        public TimeFormat TimeFormat
        {
            get
            {
                return backing.GetValue<TimeFormat>(TimeFormatEntry);
            }
            set
            {
                backing.SetValue<TimeFormat>(TimeFormatEntry, value);
                TimeFormatChanged?.Invoke(this, new EventArgs());    //changing the hh:mm:ss to hh:mm affects auto graph formatting. 
                NotifyPropertyChanged();
            }
        }

        public TemperatureDisplayUnit UnitToDisplayTemperatureIn
        {
            get
            {
                return backing.GetValue<TemperatureDisplayUnit>(UnitsEntry);
            }
            set
            {
                backing.SetValue<TemperatureDisplayUnit>(UnitsEntry, value);
                // Units have no dedicated event; listeners must use PropertyChanged.
                NotifyPropertyChanged();
            }
        }

        public int DecimalPlaces
        {
            get
            {
                // A missing key gives 0 decimal places.
                return backing.GetValue<int>(NumberOfDecimalPlacesEntry);
            }
            set
            {
                // The value is not range-checked; negative counts are stored as given.
                backing.SetValue<int>(NumberOfDecimalPlacesEntry, value);
                NotifyPropertyChanged();
            }
        }

        // Raises the PropertyChanged event.
        // The calling member's name will be used as the parameter. 
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // A throwing subscriber is logged rather than rethrown, so a setter's stored value is
            // not followed by an exception.
            try
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception ex)
            {
                ErrorHandler.LogException(ex, false, nameof(NotifyPropertyChanged));
            }
        }
    }
}
