using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.MK1Logger2018Support;

namespace TORLANOR.ThermaDataLite
{
    /// <summary>
    /// Provides an implementation of <see cref="IWriteableLoggerSettings"/> that can live in the registry
    /// </summary>
    internal class LoggerSettingsRegistryWrapper
        : IWriteableLoggerSettings, ILoggerSettings, ISerializeForRegistry, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set the <see cref="ILoggerSettings"/> from data deserialized from the registry
        /// </summary>
        /// <param name="source">the storage area for the settings</param>
        public void Restore(RegistryKey source)
        {
            InstrumentName = source.GetValue("InstrumentName", "--NONAME--").ToString();
            IntervalBetweenReadings = GetFromRegistryTimeSpan("IntervalBetweenReadings", source);
            IntervalBetweenTransmissions = GetFromRegistryTimeSpan("IntervalBetweenTransmissions", source);
            StartDelay = GetFromRegistryTimeSpan("StartDelay", source);
            LogStartsAutomaticallyAt = GetFromRegistryDateTimeOrNotSpecified("LogStartsAutomaticallyAt", source);
            LogStopsAutomaticallyAt = GetFromRegistryDateTimeOrNotSpecified("LogStopsAutomaticallyAt", source);
            StopAfterXReadings = GetFromRegistryInt("StopAfterXReadings", source);
            StartMode = GetFromRegistryEnum<StartModeEnum>("StartMode", source);
            StopMode = GetFromRegistryEnum<StopModeEnum>("StopMode", source);
            StartWhenPassingLimit = GetFromRegistryReadingValue("StartWhenPassingLimit", source);
            StopWhenPassingLimit = GetFromRegistryReadingValue("StopWhenPassingLimit", source);
            AuditEnable = GetFromRegistryBool("AuditEnable", source);
            InstructionText = GetFromRegistryStringArray("InstructionText", source);
            DisplayUnitsForTemperature = GetFromRegistryEnum<ReadingValueUnitsOrSpecialEnum>("DisplayUnitsForTemperature", source);

            // The sensor settings are read from the same key with the same readers, so they share
            // the formats Serialize writes. Only one sensor is kept.
            if (PrefixedInputs == 0)
            Sensors = new ISensorSettings[]
            {
                new SensorSettingsFromRegistry(
                    source,
                    GetFromRegistryBool,
                    GetFromRegistryReadingValue,
                    GetFromRegistryTimeSpan)
            };
            else
                Sensors = Enumerable.Range(1, PrefixedInputs).Select(input => (ISensorSettings)new SensorSettingsFromRegistry(
                    source,
                    (name, key) => GetFromRegistryBool("Input" + input + name, key),
                    (name, key) => GetFromRegistryReadingValue("Input" + input + name, key),
                    (name, key) => GetFromRegistryTimeSpan("Input" + input + name, key)))
                    .ToArray();

            // The GetValue default only covers a missing value. A value that exists but is empty
            // is replaced here, while whitespace is kept.
            if (string.IsNullOrEmpty(InstrumentName))
            {
                InstrumentName = "--NONAME--";
            }

            // _instrumentType must have been set through SetValidatingType before Restore runs,
            // since every bound below is read from it. The minimum is applied before the maximum,
            // so the maximum wins if a model reports a minimum above its maximum.
            if (IntervalBetweenReadings < _instrumentType.MinimumReadingInterval)
            {
                IntervalBetweenReadings = _instrumentType.MinimumReadingInterval;
            }

            if (IntervalBetweenReadings > _instrumentType.MaximumReadingInterval)
            {
                IntervalBetweenReadings = _instrumentType.MaximumReadingInterval;
            }

            // Models without a separate transmission interval keep the stored value without
            // clamping.
            if (_instrumentType.HasSeperateTransmissionInterval)
            {
                if (IntervalBetweenTransmissions < _instrumentType.MinimumTransmissionInterval)
                {
                    IntervalBetweenTransmissions = _instrumentType.MinimumTransmissionInterval;
                }

                if (IntervalBetweenTransmissions > _instrumentType.MaximumTransmissionInterval)
                {
                    IntervalBetweenTransmissions = _instrumentType.MaximumTransmissionInterval;
                }
            }

            // Models without a start delay after the button push keep the stored delay without
            // clamping.
            if (_instrumentType.SupportsStartWithDelayAfterButtonPushed)
            {
                if (StartDelay < _instrumentType.MinimumStartDelayAfterButtonPushed)
                {
                    StartDelay = _instrumentType.MinimumStartDelayAfterButtonPushed;
                }

                if (StartDelay > _instrumentType.MaximumStartDelayAfterButtonPushed)
                {
                    StartDelay = _instrumentType.MaximumStartDelayAfterButtonPushed;
                }
            }

            // When a stop time lies before the start time, the stop is moved one day later. For
            // example, a start at 22:00 and a stop at 06:00 on the same date gives a stop at 06:00
            // on the next date. Value is changed on the existing object, so no PropertyChanged is
            // raised for LogStopsAutomaticallyAt.
            if (LogStopsAutomaticallyAt.State == DateTimeOrNotSpecifiedState.Specified)
            {
                if (LogStartsAutomaticallyAt.State == DateTimeOrNotSpecifiedState.Specified)
                {
                    if (LogStopsAutomaticallyAt.Value < LogStartsAutomaticallyAt.Value)
                    {
                        LogStopsAutomaticallyAt.Value += TimeSpan.FromDays(1);
                    }
                }
            }

            // A missing value reads as 0, so zero or a negative count means the whole memory of
            // the chosen model. Larger counts are cut down to the memory size.
            if (StopAfterXReadings < 1)
            {
                StopAfterXReadings = _instrumentType.NumberOfReadingsInMemory;
            }

            if (StopAfterXReadings > _instrumentType.NumberOfReadingsInMemory)
            {
                StopAfterXReadings = _instrumentType.NumberOfReadingsInMemory;
            }

            // Limits are compared in degrees Celsius against sensor 0's alarm range, whatever unit
            // they were stored in. A Fahrenheit limit stays in Fahrenheit and takes the converted
            // Celsius bound. A bound of -40 °C gives -40 °F, and one of 70 °C gives 70 × 1.8 + 32
            // = 158 °F.
            if (StartWhenPassingLimit.ToDegreesC() < _instrumentType.SensorInformation[0].MinimumAlarmLimitInC)
            {
                if (StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.DegreesCentigrade)
                {
                    StartWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesCentigrade,
                        _instrumentType.SensorInformation[0].MinimumAlarmLimitInC);
                }

                if (StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit)
                {
                    StartWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit,
                        _instrumentType.SensorInformation[0].MinimumAlarmLimitInC * 1.8M + 32.0M);
                }

                if (StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.PercentageRelativeHumidity)
                {
                    StartWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesCentigrade,
                        _instrumentType.SensorInformation[0].MinimumAlarmLimitInC);
                }
            }

            // The upper check reads the value again after the lower check. A value moved up to the
            // minimum is only moved again if the minimum lies above the maximum.
            if (StartWhenPassingLimit.ToDegreesC() > _instrumentType.SensorInformation[0].MaximumAlarmLimitInC)
            {
                if (StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.DegreesCentigrade)
                {
                    StartWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesCentigrade,
                        _instrumentType.SensorInformation[0].MaximumAlarmLimitInC);
                }

                if (StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit)
                {
                    StartWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit,
                        _instrumentType.SensorInformation[0].MaximumAlarmLimitInC * 1.8M + 32.0M);
                }

                if (StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.PercentageRelativeHumidity)
                {
                    StartWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesCentigrade,
                        _instrumentType.SensorInformation[0].MaximumAlarmLimitInC);
                }
            }

            if (StopWhenPassingLimit.ToDegreesC() < _instrumentType.SensorInformation[0].MinimumAlarmLimitInC)
            {
                if (StopWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.DegreesCentigrade)
                {
                    StopWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesCentigrade,
                        _instrumentType.SensorInformation[0].MinimumAlarmLimitInC);
                }

                if (StopWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit)
                {
                    StopWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit,
                        _instrumentType.SensorInformation[0].MinimumAlarmLimitInC * 1.8M + 32.0M);
                }

                if (StopWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.PercentageRelativeHumidity)
                {
                    StopWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesCentigrade,
                        _instrumentType.SensorInformation[0].MinimumAlarmLimitInC);
                }
            }

            if (StopWhenPassingLimit.ToDegreesC() > _instrumentType.SensorInformation[0].MaximumAlarmLimitInC)
            {
                if (StopWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.DegreesCentigrade)
                {
                    StopWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesCentigrade,
                        _instrumentType.SensorInformation[0].MaximumAlarmLimitInC);
                }

                if (StopWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit)
                {
                    StopWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit,
                        _instrumentType.SensorInformation[0].MaximumAlarmLimitInC * 1.8M + 32.0M);
                }

                if (StopWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.PercentageRelativeHumidity)
                {
                    StopWhenPassingLimit = new ReadingValue(
                        ReadingValueUnitsOrSpecialEnum.DegreesCentigrade,
                        _instrumentType.SensorInformation[0].MaximumAlarmLimitInC);
                }
            }
        }

        /// <summary>
        /// Absent or empty text gives a list of empty strings. Otherwise the text is split on CR
        /// and LF with empty pieces dropped, so blank lines inside the text vanish and later lines
        /// move up. The list is then padded with empty strings to eight entries, and longer text
        /// keeps every line.
        /// </summary>
        private IList<string> GetFromRegistryStringArray(string valueName, RegistryKey source)
        {
            var txt = source.GetValue(valueName, string.Empty).ToString();
            if (string.IsNullOrEmpty(txt))
                return new List<string> { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

            var strings = txt.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            for (var i = strings.Count; i < 8; i++)
                strings.Add(string.Empty);

            return strings;
        }

        /// <summary>
        /// Every entry, including the last, is followed by a line break, and the reader drops the
        /// empty pieces this creates. Empty entries therefore come back only through the reader's
        /// padding at the end.
        /// </summary>
        private void SetToRegistryStringArray(string valueName, RegistryKey destination, IList<string> value)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var s in value)
                sb.AppendLine(s);

            destination.SetValue(valueName, sb.ToString());
        }

        private void SetToRegistryBool(string valueName, RegistryKey destination, bool value)
        {
            SetToRegistryInt(valueName, destination, value ? 1 : 0);
        }

        /// <summary>
        /// The stored form is one unit letter followed by the number, such as "C-20.5", "F68" or
        /// "H45". Empty text, an unknown letter, or no parsable number after the letter reads as
        /// NotANumber with a reading of 0. The number is parsed with the current culture, as the
        /// writer formats it, so a value written under one decimal separator may not parse under
        /// another.
        /// </summary>
        private ReadingValue GetFromRegistryReadingValue(string valueName, RegistryKey source)
        {
            var text = source.GetValue(valueName, string.Empty).ToString();
            if (string.IsNullOrEmpty(text))
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.NotANumber, 0.0M);

            if (!decimal.TryParse(text.Substring(1), out var d))
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.NotANumber, 0.0M);

            switch (text[0])
            {
                case 'C':
                    return new ReadingValue(ReadingValueUnitsOrSpecialEnum.DegreesCentigrade, d);
                case 'F':
                    return new ReadingValue(ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit, d);
                case 'H':
                    return new ReadingValue(ReadingValueUnitsOrSpecialEnum.PercentageRelativeHumidity, d);
            }

            return new ReadingValue(ReadingValueUnitsOrSpecialEnum.NotANumber, 0.0M);
        }

        /// <summary>
        /// Null and any unit other than Centigrade, Fahrenheit or humidity are stored as an empty
        /// string, which reads back as NotANumber.
        /// </summary>
        private void SetToRegistryReadingValue(string valueName, RegistryKey destination, ReadingValue value)
        {
            if (value == null)
            {
                destination.SetValue(valueName, string.Empty, RegistryValueKind.String);
                return;
            }

            switch (value.Units)
            {
                case ReadingValueUnitsOrSpecialEnum.DegreesCentigrade:
                    destination.SetValue(valueName, "C" + value.Reading, RegistryValueKind.String);
                    break;
                case ReadingValueUnitsOrSpecialEnum.DegreesFahrenheit:
                    destination.SetValue(valueName, "F" + value.Reading, RegistryValueKind.String);
                    break;
                case ReadingValueUnitsOrSpecialEnum.PercentageRelativeHumidity:
                    destination.SetValue(valueName, "H" + value.Reading, RegistryValueKind.String);
                    break;
                default:
                    destination.SetValue(valueName, string.Empty, RegistryValueKind.String);
                    break;
            }
        }

        /// <summary>
        /// The boxed int unboxes to T only when T's underlying type is int, otherwise the cast
        /// throws InvalidCastException. A missing value gives the value 0, and numbers with no
        /// matching member pass through unchanged.
        /// </summary>
        private T GetFromRegistryEnum<T>(string valueName, RegistryKey source)
            where T : struct, Enum
        {
            return (T)(object)GetFromRegistryInt(valueName, source);
        }

        private void SetToRegistryEnum<T>(string valueName, RegistryKey destination, T value)
            where T : struct, Enum
        {
            // As when reading, T must be int-based for the unboxing cast to succeed.
            SetToRegistryInt(valueName, destination, (int)(object)value);
        }

        private void SetToRegistryInt(string valueName, RegistryKey destination, int value)
        {
            destination.SetValue(valueName, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// The date is kept as a string of DateTime ticks because a tick count does not fit in a
        /// DWORD. The kind is not stored, and every value read back is marked Local.
        /// </summary>
        private DateTimeOrNotSpecified GetFromRegistryDateTimeOrNotSpecified(string valueName, RegistryKey source)
        {
            var text = source.GetValue(valueName, string.Empty).ToString();
            if (string.IsNullOrEmpty(text))
                return DateTimeOrNotSpecified.NotSpecified;

            if (!long.TryParse(text, out long i))
                return DateTimeOrNotSpecified.NotSpecified;

            return new DateTimeOrNotSpecified
            {
                State = DateTimeOrNotSpecifiedState.Specified,
                Value = new DateTime(i, DateTimeKind.Local)
            };
        }

        /// <summary>
        /// A null value, or one that is not Specified, is written as an empty string, which reads
        /// back as NotSpecified.
        /// </summary>
        private void SetToRegistryDateTimeOrNotSpecified(string valueName, RegistryKey destination, DateTimeOrNotSpecified value)
        {
            var s = string.Empty;
            if (value?.State == DateTimeOrNotSpecifiedState.Specified)
                s = value.Value.Ticks.ToString();

            destination.SetValue(valueName, s, RegistryValueKind.String);
        }

        private TimeSpan GetFromRegistryTimeSpan(string valueName, RegistryKey source)
        {
            return TimeSpan.FromSeconds(GetFromRegistryInt(valueName, source));
        }

        private void SetToRegistryTimeSpan(string valueName, RegistryKey destination, TimeSpan value)
        {
            // Only whole seconds are kept because the cast truncates, so 1.9 s is stored as 1 and
            // reads back as 1 s.
            SetToRegistryInt(valueName, destination, (int)value.TotalSeconds);
        }

        private bool GetFromRegistryBool(string valueName, RegistryKey source)
        {
            return GetFromRegistryInt(valueName, source) != 0;
        }

        private int GetFromRegistryInt(string valueName, RegistryKey source)
        {
            // A missing value reads as 0. A value that exists but is not a DWORD, such as a
            // string, makes the cast throw InvalidCastException.
            return (int)source.GetValue(valueName, 0);
        }

        /// <summary>
        /// Sets the logger type used to validate the settings when they are restored
        /// </summary>
        /// <param name="instrumentType">the <see cref="ILoggerType"/> instance that is used to validate the settings</param>
        public void SetValidatingType(ILoggerType instrumentType)
        {
            // This must be called before Restore, which reads every bound from the type given
            // here.
            _instrumentType = instrumentType;
        }

        /// <summary>
        /// Update the registry from the <see cref="ILoggerSettings"/>
        /// </summary>
        /// <param name="destination">the storage area for the settings</param>
        public void Serialize(RegistryKey destination)
        {
            // InstrumentName must not be null here, because RegistryKey.SetValue rejects a null
            // value. The sensor settings are written last into this same key, and Sensors[0] must
            // be a SensorSettingsFromRegistry for the cast that writes them.
            destination.SetValue("InstrumentName", InstrumentName, RegistryValueKind.String);
            SetToRegistryTimeSpan("IntervalBetweenReadings", destination, IntervalBetweenReadings);
            SetToRegistryTimeSpan("IntervalBetweenTransmissions", destination, IntervalBetweenTransmissions);
            SetToRegistryTimeSpan("StartDelay", destination, StartDelay);
            SetToRegistryDateTimeOrNotSpecified("LogStartsAutomaticallyAt", destination, LogStartsAutomaticallyAt);
            SetToRegistryDateTimeOrNotSpecified("LogStopsAutomaticallyAt", destination, LogStopsAutomaticallyAt);
            SetToRegistryInt("StopAfterXReadings", destination, StopAfterXReadings);
            SetToRegistryEnum("StartMode", destination, StartMode);
            SetToRegistryEnum("StopMode", destination, StopMode);
            SetToRegistryReadingValue("StartWhenPassingLimit", destination, StartWhenPassingLimit);
            SetToRegistryReadingValue("StopWhenPassingLimit", destination, StopWhenPassingLimit);
            SetToRegistryBool("AuditEnable", destination, AuditEnable);
            SetToRegistryStringArray("InstructionText", destination, InstructionText);
            SetToRegistryEnum("DisplayUnitsForTemperature", destination, DisplayUnitsForTemperature);

            if (PrefixedInputs == 0)
            ((SensorSettingsFromRegistry)Sensors[0])?.Serialize(
                destination,
                SetToRegistryBool,
                SetToRegistryReadingValue,
                SetToRegistryTimeSpan);
            else
                for (var index = 0; index < Sensors.Length; index++)
                {
                    var input = index + 1;
                    ((SensorSettingsFromRegistry)Sensors[index])?.Serialize(
                        destination,
                        (name, key, value) => SetToRegistryBool("Input" + input + name, key, value),
                        (name, key, value) => SetToRegistryReadingValue("Input" + input + name, key, value),
                        (name, key, value) => SetToRegistryTimeSpan("Input" + input + name, key, value));
                }
        }

        /// <summary>
        /// Name of the instrument for logging. Ensure this is unique in Therma-Data Studio for easier setup.
        /// </summary>
        public string InstrumentName
        {
            get { return _instrumentName; }
            set
            {
                // Setters raise PropertyChanged only when the value changes, and strings are
                // compared by content.
                if (value == _instrumentName)
                    return;
                _instrumentName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sets the time between taking consecutive readings
        /// </summary>
        public TimeSpan IntervalBetweenReadings
        {
            get { return _intervalBetweenReadings; }
            set
            {
                if (value == _intervalBetweenReadings)
                    return;
                _intervalBetweenReadings = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sets the time between consecutive transmissions. This must be a multiple of <see cref="IntervalBetweenReadings"/>. It is ignored if <see cref="StopMode"/> is <see cref="StopModeEnum.StopWhenInstrumentMemoryIsFull"/>
        /// </summary>
        public TimeSpan IntervalBetweenTransmissions
        {
            get { return _intervalBetweenTransmissions; }
            set
            {
                if (value == _intervalBetweenTransmissions)
                    return;
                _intervalBetweenTransmissions = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sets a delay on the instrument before starting to take readings. For dewar mode loggers when the user hits the button, it keeps the dewar topped up for this amount of time before taking readings.
        /// </summary>
        public TimeSpan StartDelay
        {
            get { return _startDelay; }
            set
            {
                if (value == _startDelay)
                    return;
                _startDelay = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set a time for the logger to start automatically (instead of requiring a button push)
        /// </summary>
        public DateTimeOrNotSpecified LogStartsAutomaticallyAt
        {
            get { return _logStartsAutomaticallyAt; }
            set
            {
                // Compared by reference, so assigning a new object with the same content still
                // raises PropertyChanged, while changing the current object's members raises
                // nothing.
                if (ReferenceEquals(value, _logStartsAutomaticallyAt))
                    return;
                _logStartsAutomaticallyAt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set a time at which the logger will stop (instead of stopping when memory full or by pushing the button). Works if start is by button push, automatic or if <see cref="StartWhenPassingLimit"/> is defined.
        /// </summary>
        public DateTimeOrNotSpecified LogStopsAutomaticallyAt
        {
            get { return _logStopsAutomaticallyAt; }
            set
            {
                if (ReferenceEquals(value, _logStopsAutomaticallyAt))
                    return;
                _logStopsAutomaticallyAt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set the logger to stop after a fixed number of readings (instead of stopping when memory full or pushing the button or at a fixed time)
        /// </summary>
        public int StopAfterXReadings
        {
            get { return _stopAfterXReadings; }
            set
            {
                if (value == _stopAfterXReadings)
                    return;
                _stopAfterXReadings = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The mode of operation for starting. Only one can be used at a time.
        /// </summary>
        public StartModeEnum StartMode
        {
            get { return _startMode; }
            set
            {
                if (value == _startMode)
                    return;
                _startMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The mode of operation for stopping. Only one can be used at a time.
        /// </summary>
        public StopModeEnum StopMode
        {
            get { return _stopMode; }
            set
            {
                if (value == _stopMode)
                    return;
                _stopMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Settings for Sensor A
        /// </summary>
        public ISensorSettings[] Sensors
        {
            get { return _sensors; }
            set
            {
                // The array is compared by reference, so replacing an element inside the current
                // array raises no notification.
                if (value == _sensors)
                    return;
                _sensors = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set the reading here for the logger to start when the reading passes this value. <see cref="StartMode"/> must be set to <see cref="StartModeEnum.StartWhenPassingLimit"/>
        /// </summary>
        public ReadingValue StartWhenPassingLimit
        {
            get { return _startWhenPassingLimit; }
            set
            {
                if (ReferenceEquals(value, _startWhenPassingLimit))
                    return;
                _startWhenPassingLimit = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set the reading here for the logger to stop when the reading passes this value. <see cref="StopMode"/> must be set to <see cref="StopModeEnum.StopWhenPassingLimit"/>
        /// </summary>
        public ReadingValue StopWhenPassingLimit
        {
            get { return _stopWhenPassingLimit; }
            set
            {
                if (ReferenceEquals(value, _stopWhenPassingLimit))
                    return;
                _stopWhenPassingLimit = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a flag for whether instructions are displayed for the motorist
        /// </summary>
        public bool AuditEnable
        {
            get { return _auditEnable; }
            set
            {
                if (value == _auditEnable)
                    return;
                _auditEnable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the instruction text at the time of the reading
        /// </summary>
        public IList<string> InstructionText
        {
            get { return _instructionText; }
            set
            {
                // Compared by reference, so editing lines in the current list raises no
                // notification.
                if (ReferenceEquals(value, _instructionText))
                    return;
                _instructionText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Should the logger be in Centigrade or Fahrenheit.
        /// </summary>
        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature
        {
            get { return _displayUnitsForTemperature; }
            set
            {
                if (value == _displayUnitsForTemperature)
                    return;
                _displayUnitsForTemperature = value;
                OnPropertyChanged();
            }
        }

        public override string ToString()
        {
            return InstrumentName;
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter can call this
        /// without an argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A logger with several inputs keeps each in the same key under value names prefixed with
        /// its input ("Input1HighLimit"); 0 keeps the one sensor under the plain names.
        /// </summary>
        protected int PrefixedInputs;

        private ILoggerType _instrumentType;

        private string _instrumentName;

        private TimeSpan _intervalBetweenReadings;
        private TimeSpan _intervalBetweenTransmissions;
        private TimeSpan _startDelay;

        private DateTimeOrNotSpecified _logStartsAutomaticallyAt;
        private DateTimeOrNotSpecified _logStopsAutomaticallyAt;
        private int _stopAfterXReadings;

        private StartModeEnum _startMode;
        private StopModeEnum _stopMode;

        private ISensorSettings[] _sensors;
        private ReadingValue _startWhenPassingLimit;
        private ReadingValue _stopWhenPassingLimit;

        private bool _auditEnable;
        private IList<string> _instructionText;
        private ReadingValueUnitsOrSpecialEnum _displayUnitsForTemperature;

        /// <summary>
        /// Handles the SensorA part of the registry
        /// </summary>
        internal class SensorSettingsFromRegistry : ISensorSettings, IWriteableSensorSettings
        {
            /// <summary>
            /// Values are read through the parent's readers, so they use the same formats the
            /// parent writes. SensorName is not stored in the registry and always starts empty.
            /// </summary>
            public SensorSettingsFromRegistry(
                RegistryKey source,
                Func<string, RegistryKey, bool> getFromRegistryBoolFunc,
                Func<string, RegistryKey, ReadingValue> getFromRegistryReadingValueFunc,
                Func<string, RegistryKey, TimeSpan> getFromRegistryTimeSpanFunc)
            {
                InputEnabled = getFromRegistryBoolFunc("InputEnabled", source);
                HighAlarmEnabled = getFromRegistryBoolFunc("HighAlarmEnabled", source);
                LowAlarmEnabled = getFromRegistryBoolFunc("LowAlarmEnabled", source);
                HighLimit = getFromRegistryReadingValueFunc("HighLimit", source);
                LowLimit = getFromRegistryReadingValueFunc("LowLimit", source);
                AlarmIsLatching = getFromRegistryBoolFunc("AlarmIsLatching", source);
                ThisLogAlarmDelay = getFromRegistryTimeSpanFunc("ThisLogAlarmDelay", source);
                ThisTimeAlarmDelay = getFromRegistryTimeSpanFunc("ThisTimeAlarmDelay", source);
                SensorName = string.Empty;
            }

            /// <summary>
            /// Whether this input is enabled
            /// </summary>
            public bool InputEnabled { get; set; }

            /// <summary>
            /// What name is displayed for this sensor when viewing data from this logger
            /// </summary>
            public string SensorName { get; set; }

            /// <summary>
            /// If enabled the logger will issue a high alarm if the reading is above the <see cref="HighLimit"/>
            /// </summary>
            public bool HighAlarmEnabled { get; set; }

            /// <summary>
            /// If enabled the logger will issue a low alarm if the reading is below the <see cref="LowLimit"/>
            /// </summary>
            public bool LowAlarmEnabled { get; set; }

            /// <summary>
            /// Defines the high limit for the high limit alarm
            /// </summary>
            public ReadingValue HighLimit { get; set; }

            /// <summary>
            /// Defines the low limit for the low limit alarm
            /// </summary>
            public ReadingValue LowLimit { get; set; }

            /// <summary>
            /// If true, then once the alarm is issued it cannot be turned off
            /// </summary>
            public bool AlarmIsLatching { get; set; }

            /// <summary>
            /// The <see cref="LowLimit"/> and <see cref="HighLimit"/> must be exceeded continously 
            /// for a qualifying length of time before registering an alarm in units of seconds.
            /// A value of zero means the alarm is not delayed
            /// </summary>
            public TimeSpan ThisLogAlarmDelay { get; set; }

            /// <summary>
            /// The <see cref="LowLimit"/> and <see cref="HighLimit"/> must be exceeded continously 
            /// for a qualifying length of time before registering an alarm in units of seconds.
            /// A value of zero means the alarm is not delayed
            /// </summary>
            public TimeSpan ThisTimeAlarmDelay { get; set; }

            /// <summary>
            /// This writes the same value names the constructor reads, through the parent's
            /// writers. SensorName is not written.
            /// </summary>
            public void Serialize(
                RegistryKey destination, 
                Action<string, RegistryKey, bool> setToRegistryBoolFunc,
                Action<string, RegistryKey, ReadingValue> setToRegistryReadingValueFunc,
                Action<string, RegistryKey, TimeSpan> setToRegistryTimeSpanFunc)
            {
                setToRegistryBoolFunc("InputEnabled", destination, InputEnabled);
                setToRegistryBoolFunc("HighAlarmEnabled", destination, HighAlarmEnabled);
                setToRegistryBoolFunc("LowAlarmEnabled", destination, LowAlarmEnabled);
                setToRegistryReadingValueFunc("HighLimit", destination, HighLimit);
                setToRegistryReadingValueFunc("LowLimit", destination, LowLimit);
                setToRegistryBoolFunc("AlarmIsLatching", destination, AlarmIsLatching);
                setToRegistryTimeSpanFunc("ThisLogAlarmDelay", destination, ThisLogAlarmDelay);
                setToRegistryTimeSpanFunc("ThisTimeAlarmDelay", destination, ThisTimeAlarmDelay);
            }
        }
    }
}
