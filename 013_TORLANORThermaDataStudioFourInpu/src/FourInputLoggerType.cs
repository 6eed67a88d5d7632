/*
 * Describes the four-channel logger model to the host application: its names, memory size,
 * interval and start-delay ranges, which start and stop modes it supports, and the capabilities of
 * each channel. SensorInformation returns one FourInputLoggerSensor per channel, and
 * FactorySettings returns a FourInputFactorySettings. The limits here and the defaults in those
 * classes therefore go together: for example, the 6-second factory interval lies inside the
 * 1-second to 255-minute range stated here.
 */
using System;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System.Diagnostics.CodeAnalysis;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    [ExcludeFromCodeCoverage]
    public class FourInputLoggerType : ILoggerType
    {
        public string ModelCode { get { return "xxx-xxx"; } }
        public string ModelTitle { get { return "ThermaData® Logger 4 Channel"; } }
        public string ModelDescription { get { return "ThermaData® Logger 4 Channel"; } }
        public string Barcode { get { return ""; } }

        public bool IncludesInstrumentName { get { return true; } }
        public int InstrumentNameMaximumLength { get { return 32; } }
        public int NumberOfSensors { get { return 4; } }
        /// <summary>
        /// Matches the 16000-reading stop count in FourInputFactorySettings.
        /// </summary>
        public int NumberOfReadingsInMemory { get { return 16000; } }
        /// <summary>
        /// The reading interval may range from 1 second up to 255 minutes.
        /// </summary>
        public TimeSpan MinimumReadingInterval { get {return TimeSpan.FromSeconds(1.0);} }
        public TimeSpan MaximumReadingInterval { get {return TimeSpan.FromMinutes(255.0);} }
        /// <summary>
        /// With no separate transmission interval, the transmission range is pinned to a single
        /// 1-second value, so minimum and maximum are equal.
        /// </summary>
        public bool HasSeperateTransmissionInterval { get { return false; } }
        public TimeSpan MinimumTransmissionInterval { get { return TimeSpan.FromSeconds(1.0); } }
        public TimeSpan MaximumTransmissionInterval { get { return TimeSpan.FromSeconds(1.0); } }
        /// <summary>
        /// Returns an empty array rather than null.
        /// </summary>
        public byte[] ImageOfInstrument { get { return new byte[0]; } }
        public bool ProvidesBatteryInformation { get { return true; } }
        public bool ProvidesRSSIInformation { get { return false; } }

        public bool SupportsStartOnButton { get { return true; } }
        public bool SupportsStartBySoftware { get { return true; } }
        public bool SupportsStartAtSpecificTime { get { return true; } }
        public bool SupportsStartWithDelayAfterButtonPushed { get { return true; } }
        public bool SupportsStartWhenGoesBelowTemperature { get { return false; } }
        public bool SupportsStartWhenGoesAboveTemperature { get { return false; } }
        /// <summary>
        /// A delayed start after the button press may be set from 1 second up to 12 hours.
        /// </summary>
        public TimeSpan MinimumStartDelayAfterButtonPushed { get { return TimeSpan.FromSeconds(1.0); } }
        public TimeSpan MaximumStartDelayAfterButtonPushed { get { return TimeSpan.FromHours(12.0); } }
                
        public ILoggerTypeSensorInformation[] SensorInformation
        {
            get 
            {
                // Holds four separate instances, one per channel, so its length equals
                // NumberOfSensors.
                return new ILoggerTypeSensorInformation[] { new FourInputLoggerSensor(), new FourInputLoggerSensor() , new FourInputLoggerSensor() , new FourInputLoggerSensor() };
            }
        }

        public bool SupportsStopByButton { get { return true; } }
        public bool SupportsStopWhenFull { get { return true; } }
        public bool SupportsStopAtTime { get { return true; } }
        public bool SupportsStopAtNumberOfReadings { get { return true; } }
        public bool SupportsStopWhenGoesBelowTemperature { get { return false; } }
        public bool SupportsStopWhenGoesAboveTemperature { get { return false; } }

        public bool CanRecoverFromPowerOutage { get { return false; } }

        public bool SupportsMultipleLogs { get { return true; } }

        /// <summary>
        /// Only the 0 and 2 second sub-minute choices are offered, according to the enum member
        /// name.
        /// </summary>
        public SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer
        {
            get { return SubMinuteRecordingIntervalType.only0_2_Seconds; }
        }

        public ILoggerSettings FactorySettings
        {
            get
            {
                // A new settings object is created on every access.
                return new FourInputFactorySettings();
            }
        }
    }
}
