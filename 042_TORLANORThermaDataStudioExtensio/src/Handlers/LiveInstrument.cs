using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio.Extension.Handlers
{
    /// <summary>
    /// This class represents an instrument that can be used in Live connections.
    /// </summary>
    public abstract class LiveInstrument : INotifyPropertyChanged, IDisposable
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

        /// <summary>
        /// The instrument name.
        /// </summary>
        public string InstrumentName
        {
            get => instrumentName;
            protected set
            {
                // String equality compares content, so assigning an equal string raises nothing.
                if (value == instrumentName) return;
                instrumentName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The current access level.
        /// </summary>
        public AccessLevel AccessLevel
        {
            get => accessLevel;
            protected set
            {
                if (value == accessLevel) return;
                accessLevel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is the software version on the instrument
        /// </summary>
        public Version FirmwareVersion
        {
            get => firmwareVersion;
            protected set
            {
                // Compares references, so a new Version with the same numbers still raises
                // PropertyChanged.
                if (ReferenceEquals(value, firmwareVersion)) return;
                firmwareVersion = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The percentage of the instruments current battery level.
        /// </summary>
        public int BatteryLevel
        {
            get => batteryLevel;
            protected set
            {
                // No range is enforced, so the value is stored as given even outside 0 to 100.
                if (value == batteryLevel) return;
                batteryLevel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The percentage of the instruments current signal strength.
        /// </summary>
        public int SignalStrength
        {
            get => signalStrength;
            protected set
            {
                if (value == signalStrength) return;
                signalStrength = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The name of the probe that the instrument is currently using.
        /// </summary>
        public string ProbeName
        {
            get => probeName;
            protected set
            {
                if (value == probeName) return;
                probeName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A serial key that uniquly identifies the instrument.
        /// Even in the event that no serial key can be obtained, using the same driver the instrument will always be identified with the same serial key. 
        /// </summary>
        public SerialKey SerialKey
        {
            get => serialKey;
            protected set
            {
                // Compares references, so a new SerialKey with the same content still raises
                // PropertyChanged.
                if (ReferenceEquals(value, serialKey)) return;
                serialKey = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The redording measurement interval that the instrument is set up for.
        /// </summary>
        public TimeSpan MeasurementInterval
        {
            get => measurementInterval;
            protected set
            {
                if (value == measurementInterval) return;
                measurementInterval = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Currently a temperature only.
        /// This value is in the current display units, this can be determined by checking <see cref="IApplication.TemperatureDisplayUnit"/>.
        /// </summary>
        public ReadingHandler.Reading HighLimit
        {
            get => highLimit;
            protected set
            {
                // Compares references, so an equal but new Reading still raises PropertyChanged.
                // Changing the existing Reading in place, for example with +, raises nothing
                // because Reading has no change notification.
                if (ReferenceEquals(value, highLimit)) return;
                highLimit = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Currently a temperature only
        /// This value is in the current display units, this can be determined by checking <see cref="IApplication.TemperatureDisplayUnit"/>.
        /// </summary>
        public ReadingHandler.Reading LowLimit
        {
            get => lowLimit;
            protected set
            {
                if (ReferenceEquals(value, lowLimit)) return;
                lowLimit = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A reading obtained from the instrument.
        /// Cross-reference this field with <see cref="LastUpdated"/> If the latter field is not recent enough, show some indication that the returned reading is stale.
        /// </summary>

        public ReadingHandler.Reading Reading
        {
            get => reading;
            protected set
            {
                // Only assigning a different instance notifies. Mutating the current Reading in
                // place does not.
                if (ReferenceEquals(value, reading)) return;
                reading = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Contains the timestamp of the last time the field <see cref="Reading"/> was updated from live data from the instrument.
        /// </summary>
        public DateTimeOffset LastUpdated
        {
            get => lastUpdated;
            protected set
            {
                // DateTimeOffset equality compares instants. Setting 13:00+01:00 when 12:00+00:00
                // is stored raises nothing.
                if (value == lastUpdated) return;
                lastUpdated = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The interval at which the field <see cref="Reading"/> is expected to be updated from the instrument.
        /// </summary>

        public TimeSpan ExpectedUpdateInterval
        {
            get => expectedUpdateInterval;
            protected set
            {
                if (value == expectedUpdateInterval) return;
                expectedUpdateInterval = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Enabals Auto archiving from the instrument.
        /// </summary>
        public bool AutoArchiving
        {
            get => autoArchiving;
            protected set
            {
                if (value == autoArchiving) return;
                autoArchiving = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is the way the instrument is connected through the software.(Currently Eg Ethernet).
        /// </summary>
        public string ConnectedVia
        {
            get => connectedVia;
            protected set
            {
                if (value == connectedVia) return;
                connectedVia = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Fully qualified so the field type resolves to the Utils AccessLevel, not the AccessLevel
        /// property of the same name.
        /// </summary>
        private TORLANOR.ThermaDataStudio.Extension.Utils.AccessLevel accessLevel;
        private bool autoArchiving;
        private int batteryLevel;
        private string connectedVia;
        private TimeSpan expectedUpdateInterval;
        private Version firmwareVersion;
        private ReadingHandler.Reading highLimit;
        private string instrumentName;
        private DateTimeOffset lastUpdated;
        private ReadingHandler.Reading lowLimit;
        private TimeSpan measurementInterval;
        private string probeName;
        private ReadingHandler.Reading reading;
        private SerialKey serialKey;
        private int signalStrength;

        /// <inheritdoc />
        public void Dispose()
        {
            // Dispose(bool) is abstract, so each instrument supplies its own cleanup.
            // SuppressFinalize stops a subclass finalizer from running after an explicit Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
