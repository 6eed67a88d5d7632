extern alias ThermaDataLite;

using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Provides an implementation of <see cref="IWriteableLoggerSettings2"/> that can live in the registry:
    /// 021's wrapper with the four inputs under value names prefixed "Input1".."Input4", plus the
    /// two switches of this logger
    /// </summary>
    internal class LoggerSettingsRegistryWrapper
        : ThermaDataLite::TORLANOR.ThermaDataLite.LoggerSettingsRegistryWrapper,
          IWriteableLoggerSettings2, ILoggerSettings2, ISerializeForRegistry
    {
        public LoggerSettingsRegistryWrapper()
        {
            PrefixedInputs = 4;
        }

        /// <summary>
        /// Set the <see cref="ILoggerSettings2"/> from data deserialized from the registry
        /// </summary>
        /// <param name="source">the storage area for the settings</param>
        public new void Restore(RegistryKey source)
        {
            // Stored as DWORDs 0/1, as the base stores its bools; a missing value reads as false.
            MultipleLogsAllowed = (int)source.GetValue("MultipleLogsAllowed", 0) != 0;
            EnableSounder = (int)source.GetValue("EnableSounder", 0) != 0;
            base.Restore(source);
        }

        /// <summary>
        /// Update the registry from the <see cref="ILoggerSettings2"/>
        /// </summary>
        /// <param name="destination">the storage area for the settings</param>
        public new void Serialize(RegistryKey destination)
        {
            destination.SetValue("MultipleLogsAllowed", MultipleLogsAllowed ? 1 : 0, RegistryValueKind.DWord);
            destination.SetValue("EnableSounder", EnableSounder ? 1 : 0, RegistryValueKind.DWord);
            base.Serialize(destination);
        }

        /// <summary>
        /// Whether a new start keeps the earlier logs in memory (multi-log mode)
        /// </summary>
        public bool MultipleLogsAllowed
        {
            get { return _multipleLogsAllowed; }
            set
            {
                if (value == _multipleLogsAllowed)
                    return;
                _multipleLogsAllowed = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Whether the logger sounds its alarm beep
        /// </summary>
        public bool EnableSounder
        {
            get { return _enableSounder; }
            set
            {
                if (value == _enableSounder)
                    return;
                _enableSounder = value;
                OnPropertyChanged();
            }
        }

        private bool _multipleLogsAllowed;
        private bool _enableSounder;
    }
}
