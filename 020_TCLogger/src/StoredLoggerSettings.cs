/*
 * Exposes one set of logger settings whose values live as string entries under a single registry
 * key, so every read and write of a setting goes straight to the registry and nothing is cached.
 * Each public setting forwards to a private property of the same name in lower camel case, and
 * that private property calls GetRegistryValue or SetRegistryValue with its own name as the value
 * name. Conversion between the stored string and the typed value is found at run time by
 * reflection on RegistryStorageValue. Public setters skip unchanged values and raise
 * PropertyChanged, and CopyFrom pushes another settings object through those setters one property
 * at a time.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataLogger.Thermocouple;
using JetBrains.Annotations;
using Microsoft.Win32;
using static System.Diagnostics.Trace;

namespace TCLogger
{
	internal class StoredLoggerSettings : ILoggerSettings, INotifyPropertyChanged
	{
		/// <summary>
		/// All settings share this key, one value per private property, named through nameof;
		/// renaming a private property changes its value name, so data stored under the old name is
		/// no longer read.
		/// </summary>
		private readonly RegistryKey theKey;
		private readonly string entryName;
		/// <summary>
		/// Held only in memory: the battery level is never written to or read from the registry.
		/// </summary>
		private decimal? _batteryLevel;

		public StoredLoggerSettings(RegistryKey settingsKey, string entryName)
		{
			theKey = settingsKey;
			this.entryName = entryName;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public string SettingName => entryName;

		/// <summary>
		/// Reads the value as a string and converts it with the first public static
		/// RegistryStorageValue method that returns T and whose first parameter is
		/// RegistryStorageValue, passing it the result of RegistryStorageValue.FromString.
		/// </summary>
		private T GetRegistryValue<T>(string registry)
		{
			// A missing value yields the string.Empty fallback. Stored text is taken literally,
			// with no expansion of environment variables.
			var ret = (string) theKey.GetValue(registry, string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames);
			// Missing and empty values both give default(T): null for string and DateTime?, false
			// for bool, zero for int and TimeSpan.
			if (string.IsNullOrEmpty(ret))
				return default;
			var methods = typeof(RegistryStorageValue).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			foreach (var method in methods)
			{
				if (method.ReturnType == typeof(T))
				{
					var parameterInfo = method.GetParameters()[0];
					if (parameterInfo.ParameterType == typeof(RegistryStorageValue))
					{
						return (T) method.Invoke(null, new object[] {RegistryStorageValue.FromString(ret)});
					}
				}
			}

			// No matching conversion method also gives default(T), so an unsupported T reads as
			// unset instead of failing.
			return default;
		}

		/// <summary>
		/// Builds a RegistryStorageValue through its public constructor that takes exactly one T,
		/// then stores its Value as a REG_SZ string under the given name.
		/// </summary>
		private void SetRegistryValue<T>(string registry, object value)
		{
			RegistryStorageValue registryValue = null;
			var ctr = typeof(RegistryStorageValue).GetConstructor(
				System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
				null, System.Reflection.CallingConventions.HasThis, new[] {typeof(T)}, null);
			if (ctr != null)
			{
				registryValue = (RegistryStorageValue) ctr.Invoke(new[] {value});
			}

			// If no such constructor exists, nothing is written and no error is raised, so the
			// setting keeps its old stored value.
			if (registryValue != null) theKey.SetValue(registry, registryValue.Value, RegistryValueKind.String);
		}

		#region ILoggerSettings implementation

		public string DeviceName
		{
			// An empty or missing stored name reads as string.Empty, and a stored name is passed
			// through TCLoggerAddin.CleanDeviceName before it is returned.
			get => deviceName == null ? string.Empty : TCLoggerAddin.CleanDeviceName(deviceName);
			set
			{
				// The comparison uses the raw stored name, not the cleaned one, so a value equal
				// only after cleaning is still written.
				if (value == deviceName)
					return;
				deviceName = value;
				OnPropertyChanged(nameof(DeviceName));
			}
		}

		/// <summary>
		/// Each setter below follows one pattern: it reads the registry to compare, returns when
		/// equal, and otherwise writes and raises PropertyChanged. For example, with nothing stored
		/// the getter gives false, so setting false writes nothing and raises no event, while
		/// setting true writes the value.
		/// </summary>
		public bool Input1Enabled
		{
			get => input1Enabled;
			set
			{
				if (value.Equals(input1Enabled))
					return;
				input1Enabled = value;
				OnPropertyChanged(nameof(Input1Enabled));
			}

		}

		public TCLoggerTemperature Input1HighLimit
		{
			get => input1HighLimit;
			set
			{
				if (Equals(value, input1HighLimit))
					return;
				input1HighLimit = value;
				OnPropertyChanged(nameof(Input1HighLimit));
			}
		}

		public TCLoggerTemperature Input1LowLimit
		{
			get => input1LowLimit;
			set
			{
				if (Equals(value, input1LowLimit))
					return;
				input1LowLimit = value;
				OnPropertyChanged(nameof(Input1LowLimit));
			}
		}

		public bool Input2Enabled
		{
			get => input2Enabled;
			set
			{
				if (value.Equals(input2Enabled))
					return;
				input2Enabled = value;
				OnPropertyChanged(nameof(Input2Enabled));
			}
		}

		public TCLoggerTemperature Input2HighLimit
		{
			get => input2HighLimit;
			set
			{
				if (Equals(value, input2HighLimit))
					return;
				input2HighLimit = value;
				OnPropertyChanged(nameof(Input2HighLimit));
			}
		}

		public TCLoggerTemperature Input2LowLimit
		{
			get => input2LowLimit;
			set
			{
				if (Equals(value, input2LowLimit))
					return;
				input2LowLimit = value;
				OnPropertyChanged(nameof(Input2LowLimit));
			}
		}

		public TimeSpan IntervalBetweenReadings
		{
			get => intervalBetweenReadings;
			set
			{
				if (value.Equals(intervalBetweenReadings))
					return;
				intervalBetweenReadings = value;
				OnPropertyChanged(nameof(IntervalBetweenReadings));
			}
		}

		public DateTime? LogStartsAutomaticallyAt
		{
			get => logStartsAutomaticallyAt;
			set
			{
				if (value.Equals(logStartsAutomaticallyAt))
					return;
				logStartsAutomaticallyAt = value;
				OnPropertyChanged(nameof(LogStartsAutomaticallyAt));
			}
		}

		public DateTime? LogStopsAutomaticallyAt
		{
			get => logStopsAutomaticallyAt;
			set
			{
				if (value.Equals(logStopsAutomaticallyAt))
					return;
				logStopsAutomaticallyAt = value;
				OnPropertyChanged(nameof(LogStopsAutomaticallyAt));
			}
		}

		public NumberOfInputsEnum NumberOfInputs
		{
			get => numberOfInputs;
			set
			{
				if (Equals(value, numberOfInputs))
					return;
				numberOfInputs = value;
				OnPropertyChanged(nameof(NumberOfInputs));
			}
		}

		public TimeSpan StartDelay
		{
			get => startDelay;
			set
			{
				if (value.Equals(startDelay))
					return;
				startDelay = value;
				OnPropertyChanged(nameof(StartDelay));
			}
		}

		public TCLoggerStartStopModes StartStopMode
		{
			get => startStopMode;
			set
			{
				if (Equals(value, startStopMode))
					return;
				startStopMode = value;
				OnPropertyChanged(nameof(StartStopMode));
			}
		}

		public TimeSpan ThisLogAlarmDelayInput1
		{
			get => thisLogAlarmDelayInput1;
			set
			{
				if (value.Equals(thisLogAlarmDelayInput1))
					return;
				thisLogAlarmDelayInput1 = value;
				OnPropertyChanged(nameof(ThisLogAlarmDelayInput1));
			}
		}

		public TimeSpan ThisLogAlarmDelayInput2
		{
			get => thisLogAlarmDelayInput2;
			set
			{
				if (value.Equals(thisLogAlarmDelayInput2))
					return;
				thisLogAlarmDelayInput2 = value;
				OnPropertyChanged(nameof(ThisLogAlarmDelayInput2));
			}
		}

		public TimeSpan ThisTimeAlarmDelayInput1
		{
			get => thisTimeAlarmDelayInput1;
			set
			{
				if (value.Equals(thisTimeAlarmDelayInput1))
					return;
				thisTimeAlarmDelayInput1 = value;
				OnPropertyChanged(nameof(ThisTimeAlarmDelayInput1));
			}
		}

		public TimeSpan ThisTimeAlarmDelayInput2
		{
			get => thisTimeAlarmDelayInput2;
			set
			{
				if (value.Equals(thisTimeAlarmDelayInput2))
					return;
				thisTimeAlarmDelayInput2 = value;
				OnPropertyChanged(nameof(ThisTimeAlarmDelayInput2));
			}
		}

		/// <summary>
		/// This setter and the other alarm-enabled setters, like StopAfterXReadings, write on every
		/// call and raise no PropertyChanged event.
		/// </summary>
		public bool Input1HighAlarmEnabled
		{
			get => input1HighAlarmEnabled;
			set => input1HighAlarmEnabled = value;
		}

		public bool Input1LowAlarmEnabled
		{
			get => input1LowAlarmEnabled;
			set => input1LowAlarmEnabled = value;
		}

		public bool Input2HighAlarmEnabled
		{
			get => input2HighAlarmEnabled;
			set => input2HighAlarmEnabled = value;
		}

		public bool Input2LowAlarmEnabled
		{
			get => input2LowAlarmEnabled;
			set => input2LowAlarmEnabled = value;
		}

		public int StopAfterXReadings
		{
			get => stopAfterXReadings;
			set => stopAfterXReadings = value;
		}

		public decimal? BatteryLevel
		{
			get => _batteryLevel;
			set => _batteryLevel = value;
		}

		#endregion ILoggerSettings implementation
		#region private registry stored values

		/// <summary>
		/// Each accessor in this region is a live registry read or write. Reading a public setting
		/// twice costs two registry reads.
		/// </summary>
		private string deviceName
		{
			get => GetRegistryValue<string>(nameof(deviceName));
			set => SetRegistryValue<string>(nameof(deviceName), value);
		}

		private bool input1Enabled
		{
			get => GetRegistryValue<bool>(nameof(input1Enabled));
			set => SetRegistryValue<bool>(nameof(input1Enabled), value);
		}

		private bool input1HighAlarmEnabled
		{
			get => GetRegistryValue<bool>(nameof(input1HighAlarmEnabled));
			set => SetRegistryValue<bool>(nameof(input1HighAlarmEnabled), value);
		}

		private bool input1LowAlarmEnabled
		{
			get => GetRegistryValue<bool>(nameof(input1LowAlarmEnabled));
			set => SetRegistryValue<bool>(nameof(input1LowAlarmEnabled), value);
		}

		private bool input2HighAlarmEnabled
		{
			get => GetRegistryValue<bool>(nameof(input2HighAlarmEnabled));
			set => SetRegistryValue<bool>(nameof(input2HighAlarmEnabled), value);
		}

		private bool input2LowAlarmEnabled
		{
			get => GetRegistryValue<bool>(nameof(input2LowAlarmEnabled));
			set => SetRegistryValue<bool>(nameof(input2LowAlarmEnabled), value);
		}

		private int stopAfterXReadings
		{
			get => GetRegistryValue<int>(nameof(stopAfterXReadings));
			set => SetRegistryValue<int>(nameof(stopAfterXReadings), value);
		}

		private TCLoggerTemperature input1HighLimit
		{
			get => GetRegistryValue<TCLoggerTemperature>(nameof(input1HighLimit));
			set => SetRegistryValue<TCLoggerTemperature>(nameof(input1HighLimit), value);
		}

		private TCLoggerTemperature input1LowLimit
		{
			get => GetRegistryValue<TCLoggerTemperature>(nameof(input1LowLimit));
			set => SetRegistryValue<TCLoggerTemperature>(nameof(input1LowLimit), value);
		}

		private bool input2Enabled
		{
			get => GetRegistryValue<bool>(nameof(input2Enabled));
			set => SetRegistryValue<bool>(nameof(input2Enabled), value);
		}

		private TCLoggerTemperature input2HighLimit
		{
			get => GetRegistryValue<TCLoggerTemperature>(nameof(input2HighLimit));
			set => SetRegistryValue<TCLoggerTemperature>(nameof(input2HighLimit), value);
		}

		private TCLoggerTemperature input2LowLimit
		{
			get => GetRegistryValue<TCLoggerTemperature>(nameof(input2LowLimit));
			set => SetRegistryValue<TCLoggerTemperature>(nameof(input2LowLimit), value);
		}

		private TimeSpan intervalBetweenReadings
		{
			get => GetRegistryValue<TimeSpan>(nameof(intervalBetweenReadings));
			set => SetRegistryValue<TimeSpan>(nameof(intervalBetweenReadings), value);
		}

		/// <summary>
		/// An empty or missing entry reads back as null, which LogStartsAutomaticallyAt reports as
		/// no automatic start time.
		/// </summary>
		private DateTime? logStartsAutomaticallyAt
		{
			get => GetRegistryValue<DateTime?>(nameof(logStartsAutomaticallyAt));
			set => SetRegistryValue<DateTime?>(nameof(logStartsAutomaticallyAt), value);
		}

		private DateTime? logStopsAutomaticallyAt
		{
			get => GetRegistryValue<DateTime?>(nameof(logStopsAutomaticallyAt));
			set => SetRegistryValue<DateTime?>(nameof(logStopsAutomaticallyAt), value);
		}

		private NumberOfInputsEnum numberOfInputs
		{
			get => GetRegistryValue<NumberOfInputsEnum>(nameof(numberOfInputs));
			set => SetRegistryValue<NumberOfInputsEnum>(nameof(numberOfInputs), value);
		}

		private TimeSpan startDelay
		{
			get => GetRegistryValue<TimeSpan>(nameof(startDelay));
			set => SetRegistryValue<TimeSpan>(nameof(startDelay), value);
		}

		private TCLoggerStartStopModes startStopMode
		{
			get => GetRegistryValue<TCLoggerStartStopModes>(nameof(startStopMode));
			set => SetRegistryValue<TCLoggerStartStopModes>(nameof(startStopMode), value);
		}

		private TimeSpan thisLogAlarmDelayInput1
		{
			get => GetRegistryValue<TimeSpan>(nameof(thisLogAlarmDelayInput1));
			set => SetRegistryValue<TimeSpan>(nameof(thisLogAlarmDelayInput1), value);
		}

		private TimeSpan thisLogAlarmDelayInput2
		{
			get => GetRegistryValue<TimeSpan>(nameof(thisLogAlarmDelayInput2));
			set => SetRegistryValue<TimeSpan>(nameof(thisLogAlarmDelayInput2), value);
		}

		private TimeSpan thisTimeAlarmDelayInput1
		{
			get => GetRegistryValue<TimeSpan>(nameof(thisTimeAlarmDelayInput1));
			set => SetRegistryValue<TimeSpan>(nameof(thisTimeAlarmDelayInput1), value);
		}

		private TimeSpan thisTimeAlarmDelayInput2
		{
			get => GetRegistryValue<TimeSpan>(nameof(thisTimeAlarmDelayInput2));
			set => SetRegistryValue<TimeSpan>(nameof(thisTimeAlarmDelayInput2), value);
		}

		#endregion private registry stored values
		#region ToString

		/// <summary>
		/// Returns the entry name given at construction, so lists of settings show by that name.
		/// </summary>
		public override string ToString()
		{
			return entryName;
		}

		#endregion ToString

		private TCLoggerWrappingMode wrappingMode
		{
			get => GetRegistryValue<TCLoggerWrappingMode>(nameof(wrappingMode));
			set => SetRegistryValue<TCLoggerWrappingMode>(nameof(wrappingMode), value);
		}

		/// <summary>
		/// Copies every property that ILoggerSettings itself declares from source into this object,
		/// by reflection through the public setters, so unequal values are written to the registry
		/// and raise change events as they go.
		/// </summary>
		public void CopyFrom(ILoggerSettings source)
		{
			// Type.GetProperties promises no particular order, so the order in which registry
			// writes happen and events fire is not fixed.
			foreach (var property in typeof(ILoggerSettings).GetProperties())
			{
				try
				{
					// A property without a setter, or one whose getter or setter throws, ends up
					// in the catch below.
					property.SetValue(this, property.GetValue(source, null), null);
				}
				catch (Exception)
				{
					// A failure is traced and the loop continues, so the remaining properties are
					// still copied and CopyFrom never throws for a single property.
					TraceError("Failed to Set Property " + property.Name);
				}
			}
		}

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate first means a handler removed on another thread between the
			// null check and the call cannot cause a null reference.
			var handler = PropertyChanged;
			handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
