/*
 * Describes a single-sensor logger model: its fixed capabilities and limits, and its identity
 * details as properties that report their own changes. The capability members are constant values.
 * The identity members (manufacturer, barcode, model code, title and description, image and
 * factory settings) can only be set by derived classes. Each of those setters raises
 * PropertyChanged through OnPropertyChanged, but only when the new value differs from the stored
 * one. The constructor fills SensorInformation once.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    /// <summary>
    /// Abstract, so a concrete variant must derive from it and fill in the identity properties
    /// through their protected setters.
    /// </summary>
    internal abstract class ThermaData_Lite_Base : ILoggerType, INotifyPropertyChanged
    {
        public ThermaData_Lite_Base()
        {
            // SensorInformation has no setter, so this array is the only one it ever holds; its
            // single entry keeps it in step with NumberOfSensors returning 1.
            SensorInformation = new ILoggerTypeSensorInformation[] { new ThermaData_Lite_Sensor() };
        }

        #region fields

        private string _barcode;
        private string _modelCode;
        private string _modelTitle;
        private string _modelDescription;
        private InstrumentManufacturerEnum _manufacturer;
        private byte[] _imageOfInstrument;
        private ILoggerSettings _factorySettings;

        #endregion

        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region properties

        public InstrumentManufacturerEnum Manufacturer
        {
            get => _manufacturer;
            protected set
            {
                // Returning early on an equal value means a repeated assignment raises no
                // PropertyChanged event.
                if (value == _manufacturer) return;
                _manufacturer = value;
                OnPropertyChanged();
            }
        }

        public string Barcode
        {
            get => _barcode;
            protected set
            {
                // String == compares text, so assigning a different string instance with the same
                // characters raises no event.
                if (value == _barcode) return;
                _barcode = value;
                OnPropertyChanged();
            }
        }

        public string ModelCode
        {
            get => _modelCode;
            protected set
            {
                if (value == _modelCode) return;
                _modelCode = value;
                OnPropertyChanged();
            }
        }

        public string ModelTitle
        {
            get => _modelTitle;
            protected set
            {
                if (value == _modelTitle) return;
                _modelTitle = value;
                OnPropertyChanged();
            }
        }

        public string ModelDescription
        {
            get => _modelDescription;
            protected set
            {
                if (value == _modelDescription) return;
                _modelDescription = value;
                OnPropertyChanged();
            }
        }

        public bool IncludesInstrumentName => false;

        public int InstrumentNameMaximumLength => 0;

        public int NumberOfSensors => 1;

        /// <summary>
        /// At the 6 second minimum interval, 16000 readings cover 96000 seconds, about 26.7 hours;
        /// at the 255 minute maximum they cover 4,080,000 minutes, about 2833 days.
        /// </summary>
        public int NumberOfReadingsInMemory => 16000;

        public TimeSpan MinimumReadingInterval => TimeSpan.FromSeconds(6);

        public TimeSpan MaximumReadingInterval => TimeSpan.FromMinutes(255);

        /// <summary>
        /// With no separate transmission interval, both transmission limits below are reported as
        /// zero.
        /// </summary>
        public bool HasSeperateTransmissionInterval => false;

        public TimeSpan MinimumTransmissionInterval => TimeSpan.Zero;

        public TimeSpan MaximumTransmissionInterval => TimeSpan.Zero;

        public byte[] ImageOfInstrument
        {
            get => _imageOfInstrument;
            protected set
            {
                // Array == compares references, so a new array holding the same bytes still counts
                // as a change and raises the event.
                if (value == _imageOfInstrument) return;
                _imageOfInstrument = value;
                OnPropertyChanged();
            }
        }

        public bool ProvidesBatteryInformation => true;

        public bool ProvidesRSSIInformation => false;

        public bool SupportsStartOnButton => true;

        public bool SupportsStartBySoftware => true;

        public bool SupportsStartAtSpecificTime => true;

        public bool SupportsStartWithDelayAfterButtonPushed => true;

        public bool SupportsStartWhenGoesBelowTemperature => true;

        public bool SupportsStartWhenGoesAboveTemperature => true;

        /// <summary>
        /// The delay after a button push ranges from 1 to 255 minutes, the same upper bound as the
        /// reading interval.
        /// </summary>
        public TimeSpan MinimumStartDelayAfterButtonPushed => TimeSpan.FromMinutes(1);

        public TimeSpan MaximumStartDelayAfterButtonPushed => TimeSpan.FromMinutes(255);

        public ILoggerTypeSensorInformation[] SensorInformation { get; }

        public bool SupportsStopByButton => false;

        public bool SupportsStopWhenFull => true;

        public bool SupportsStopAtTime => true;

        public bool SupportsStopAtNumberOfReadings => true;

        public bool SupportsStopWhenGoesBelowTemperature => true;

        public bool SupportsStopWhenGoesAboveTemperature => true;

        public bool CanRecoverFromPowerOutage => false;

        public bool SupportsMultipleLogs => false;

        public SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer => SubMinuteRecordingIntervalType.SixTwelveEighteen;

        public ILoggerSettings FactorySettings
        {
            get => _factorySettings;
            protected set
            {
                // ReferenceEquals means only the same instance is skipped; a different settings
                // object with equal contents still raises the event.
                if (ReferenceEquals(value, _factorySettings)) return;
                _factorySettings = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters call this without an
        /// argument; the null-conditional call does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
