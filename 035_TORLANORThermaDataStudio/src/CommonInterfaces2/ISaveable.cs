using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    /// <summary>
    /// Defines that an object can be saved by a client.
    /// </summary>
    public interface ISaveable : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether this instance has changes that need saving.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has pending changes; otherwise, <c>false</c>.
        /// </value>
        bool HasPendingChanges
        {
            // Implementers should raise PropertyChanged when this value changes so clients can
            // enable or disable saving.
            get;
        }
        /// <summary>
        /// Saves this instance.
        /// </summary>
        void Save();
    }
}
