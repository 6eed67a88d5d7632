using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio.Extension.Handlers
{
    /// <summary>
    /// This class represents a TDSX file.
    /// </summary>
    public abstract class Document : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Dispose of the object
        /// </summary>
        /// <param name="disposing"></param>
        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// This event is raised whenever a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc />
        public void Dispose()
        {
            // Dispose(bool) is abstract, so each document supplies its own cleanup.
            // SuppressFinalize stops a subclass finalizer from running after an explicit Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc cref="INotifyPropertyChanged"/>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Raised only by derived classes, since this class defines no properties of its own.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


    }
}
