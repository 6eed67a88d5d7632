/*
 * Carries a document's Guid and its IConfiguration to event handlers. Both are set once in the
 * constructor, and it raises PropertyChanged when the configuration changes.
 */
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using Microsoft.Extensions.Configuration;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Host
{
    public class DocumentEventArgs : EventArgs, INotifyPropertyChanged
    {
        public DocumentEventArgs(Guid value, IConfiguration docConfiguration)
        {
            DocumentID = value;
            // Assigns the backing field directly, so construction raises no PropertyChanged.
            documentConfiguration = docConfiguration;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IConfiguration DocumentConfiguration
        {
            get => documentConfiguration;
            private set
            {
                // IConfiguration is an interface, so == compares references, and a distinct but
                // equivalent configuration still raises the event.
                if (documentConfiguration == value) return;
                documentConfiguration = value;
                OnPropertyChanged();
            }
        }

        public Guid DocumentID { get; private set; }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private IConfiguration documentConfiguration;

    }
}
