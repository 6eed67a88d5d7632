/*
 * Gives view-models a change-notifying setter: Set compares old and new values with the default
 * equality comparer, and only when they differ does it store the new value and raise
 * PropertyChanged through OnPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// Base of the page view-models: raises PropertyChanged when a property's value changes.
    /// </summary>
    public class Observable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in propertyName with the calling property's name, so a setter can
        /// call Set(ref field, value) without passing its own name.
        /// </summary>
        protected void Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return;
            storage = value;
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
