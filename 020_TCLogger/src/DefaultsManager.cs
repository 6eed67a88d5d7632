/*
 * Supplies logger settings from two sources: named setting sets stored as subkeys of one registry
 * key under the current user, and fixed factory defaults for two thermocouple types. The registry
 * methods each open or create that key, work on its subkeys by name, and dispose the parent key
 * before returning. Stored sets are wrapped in StoredLoggerSettings together with an open subkey.
 * Factory defaults come from nested read-only ILoggerSettings2 classes whose getters return
 * constants and whose setters discard the value. The input type passed to GetFactoryDefaults
 * chooses which class is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using TORLANOR.ThermaDataLogger.Thermocouple;
using System.ComponentModel;


namespace TCLogger
{
      internal static class DefaultsManager
      {
            /// <summary>
            /// Every member below opens this path with CreateSubKey rather than OpenSubKey, so even
            /// a read-only query such as ContainsKey creates the key when it is missing.
            /// </summary>
            private const string RegistryLocation = @"Software\TORLANOR Ltd\ThermaData Studio\TC Logger\Settings";

            /// <summary>
            /// Factory defaults for the Type K input. Every getter builds a fresh value: limits of
            /// 1372 °C high and -100 °C low on both inputs, a 6-second interval, two inputs, start
            /// and stop by button, no automatic start or stop time, all alarms off and all delays
            /// zero. Setters do nothing, so assigning a property leaves the reported value
            /// unchanged.
            /// </summary>
            class TypeKDefaultLoggerSettings : ILoggerSettings2
            {
                  public event PropertyChangedEventHandler PropertyChanged;

                  public string DeviceName
                  {
                        get { return "NO TITLE"; }
                        set { }
                  }

                  public TCLoggerTemperature Input1HighLimit
                  {
                        get { return TCLoggerTemperature.Create(1372.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Type_K_5TC); }
                        set { }
                  }

                  public TCLoggerTemperature Input1LowLimit
                  {
                        get { return TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Type_K_5TC); }
                        set { }
                  }

                  public TCLoggerTemperature Input2HighLimit
                  {
                        get { return TCLoggerTemperature.Create(1372.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Type_K_5TC); }
                        set { }
                  }

                  public TCLoggerTemperature Input2LowLimit
                  {
                        get { return TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Type_K_5TC); }
                        set { }
                  }

                  public TimeSpan IntervalBetweenReadings
                  {
                        get { return TimeSpan.FromSeconds(6); }
                        set { }
                  }

                  public DateTime? LogStartsAutomaticallyAt
                  {
                        get { return null; }
                        set { }
                  }

                  public DateTime? LogStopsAutomaticallyAt
                  {
                        get { return null; }
                        set { }
                  }

                  public NumberOfInputsEnum NumberOfInputs
                  {
                        get { return NumberOfInputsEnum.Two; }
                        set { }
                  }

                  public TimeSpan StartDelay
                  {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
                  }

                  public TCLoggerStartStopModes StartStopMode
                  {
                        get { return TCLoggerStartStopModes.StoppedByButton | TCLoggerStartStopModes.StartedByButton; }
                        set { }
                  }

                  public TimeSpan ThisLogAlarmDelayInput1
                  {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
                  }

                  public TimeSpan ThisLogAlarmDelayInput2
                  {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
                  }

                  public TimeSpan ThisTimeAlarmDelayInput1
                  {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
                  }

                  public TimeSpan ThisTimeAlarmDelayInput2
                  {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
                  }

            public bool Input1HighAlarmEnabled
            {
                get { return false; }
                set { }
            }

            public bool Input1LowAlarmEnabled
            {
                get { return false; }
                set { }
            }

            public bool Input2HighAlarmEnabled
            {
                get { return false; }
                set { }
            }

            public bool Input2LowAlarmEnabled
            {
                get { return false; }
                set { }
            }

            public int StopAfterXReadings
            {
                get { return 0; }
                set { }
            }
            /// <summary>
            /// Holds the only mutable state of this class; it stays null until OverrideBatteryLevel
            /// is called.
            /// </summary>
            private Nullable<byte> _BatteryLevel = null;
            public decimal? BatteryLevel
            {
                // Widens the stored byte to decimal, so 85 becomes 85m; with no override the
                // result is null. Writes through the setter are ignored.
                get { return _BatteryLevel == null ? (decimal?)null : _BatteryLevel.Value; }
                set { }
            }
            /// <summary>
            /// The only way to change what this object reports, and it affects BatteryLevel alone.
            /// </summary>
            public void OverrideBatteryLevel(byte b)
            {
                  _BatteryLevel = b;
            }
      }

      /// <summary>
      /// Factory defaults for the Type T input. These match the Type K defaults except that the
      /// high limit of each input is 400 °C instead of 1372 °C. As in the Type K class, setters
      /// discard the value and BatteryLevel changes only through OverrideBatteryLevel.
      /// </summary>
      class TypeTDefaultLoggerSettings : ILoggerSettings2
      {
            public event PropertyChangedEventHandler PropertyChanged;

            public string DeviceName
            {
                  get { return "NO TITLE"; }
                  set { }
            }

            public TCLoggerTemperature Input1HighLimit
            {
                  get { return TCLoggerTemperature.Create(400.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Type_K_5TC); }
                  set { }
            }

            public TCLoggerTemperature Input1LowLimit
            {
                  get { return TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Type_K_5TC); }
                  set { }
            }

            public TCLoggerTemperature Input2HighLimit
            {
                  get { return TCLoggerTemperature.Create(400.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Type_K_5TC); }
                  set { }
            }

            public TCLoggerTemperature Input2LowLimit
            {
                  get { return TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Type_K_5TC); }
                  set { }
            }

            public TimeSpan IntervalBetweenReadings
            {
                  get { return TimeSpan.FromSeconds(6); }
                  set { }
            }

            public DateTime? LogStartsAutomaticallyAt
            {
                  get { return null; }
                  set { }
            }

            public DateTime? LogStopsAutomaticallyAt
            {
                  get { return null; }
                  set { }
            }

            public NumberOfInputsEnum NumberOfInputs
            {
                  get { return NumberOfInputsEnum.Two; }
                  set { }
            }

            public TimeSpan StartDelay
            {
                  get { return TimeSpan.FromSeconds(0); }
                  set { }
            }

            public TCLoggerStartStopModes StartStopMode
            {
                  get { return TCLoggerStartStopModes.StoppedByButton | TCLoggerStartStopModes.StartedByButton; }
                  set { }
            }
		    public TimeSpan ThisLogAlarmDelayInput1
            {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
            }

            public TimeSpan ThisLogAlarmDelayInput2
            {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
            }

            public TimeSpan ThisTimeAlarmDelayInput1
            {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
            }

            public TimeSpan ThisTimeAlarmDelayInput2
            {
                        get { return TimeSpan.FromSeconds(0); }
                        set { }
            }

            public bool Input1HighAlarmEnabled
            {
                get { return false; }
                set { }
            }

            public bool Input1LowAlarmEnabled
            {
                get { return false; }
                set { }
            }

            public bool Input2HighAlarmEnabled
            {
                get { return false; }
                set { }
            }

            public bool Input2LowAlarmEnabled
            {
                get { return false; }
                set { }
            }

            public int StopAfterXReadings
            {
                get { return 0; }
                set { }
            }
            private Nullable<byte> _BatteryLevel = null;
            public decimal? BatteryLevel
            {
                get { return _BatteryLevel == null ? (decimal?)null : _BatteryLevel.Value; }
                set { }
            }
            public void OverrideBatteryLevel(byte b)
            {
                _BatteryLevel = b;
            }

      }

            /// <summary>
            /// Builds a new list on every read with one StoredLoggerSettings per subkey, in the
            /// order GetSubKeyNames returns them. The list is empty if there are no subkeys or if
            /// the root key could not be opened. Because the list is rebuilt each time, changes
            /// made through the other methods appear on the next read.
            /// </summary>
            internal static IList<StoredLoggerSettings> DefaultSettings
            {
                  get
                  {
                        var retVal = new List<StoredLoggerSettings>();

                        using (var rk = Registry.CurrentUser.CreateSubKey(RegistryLocation))
                        {
                              if (rk != null)
                              {
                                    // CreateSubKey opens each subkey because it already exists.
                                    // The open child key is handed to StoredLoggerSettings and is
                                    // not disposed here, unlike the parent key.
                                    retVal.AddRange(rk.GetSubKeyNames().Select(sk => new StoredLoggerSettings(rk.CreateSubKey(sk), sk)));
                              }
                        }

                        return retVal;
                  }
            }

            /// <summary>
            /// Creates a new, empty subkey for settingName and returns it wrapped in
            /// StoredLoggerSettings. Throws ArgumentException if the name is already a subkey, and
            /// returns null if the root key could not be opened.
            /// </summary>
            internal static StoredLoggerSettings AddSettings(string settingName)
            {
                  using (var rk = Registry.CurrentUser.CreateSubKey(RegistryLocation))
                  {
                        if (rk != null)
                        {
                              // This check is needed because CreateSubKey on its own would quietly
                              // open an existing subkey, so without it a duplicate name would
                              // return the old settings instead of failing.
                              if (rk.GetSubKeyNames().Contains(settingName))
                              {
                                    throw new ArgumentException("The settings with the name <" + settingName + "> already exists", "settingName");
                              }

                              return new StoredLoggerSettings(rk.CreateSubKey(settingName), settingName);
                        }

                        // Callers need to check for null here, because this path is reached
                        // without any exception.
                        return null;
                  }
            }

            /// <summary>
            /// Tests whether p names a stored settings subkey. This returns false when the root key
            /// is unavailable, and it creates the root key if the key was absent.
            /// </summary>
            internal static bool ContainsKey(string p)
            {
                  using (var rk = Registry.CurrentUser.CreateSubKey(RegistryLocation))
                  {
                        return rk != null && rk.GetSubKeyNames().Contains(p);
                  }
            }

            internal static void DeleteSetting(string p)
            {
                  using (var rk = Registry.CurrentUser.CreateSubKey(RegistryLocation))
                  {
                        if (rk != null)
                        {
                              // DeleteSubKey(string) throws ArgumentException when p does not
                              // exist and InvalidOperationException when the subkey has child
                              // subkeys. No existence check is made first.
                              rk.DeleteSubKey(p);
                        }
                  }
            }

            /// <summary>
            /// Returns a new factory-default object on each call, chosen only by the thermocouple
            /// input type.
            /// </summary>
            public static ILoggerSettings GetFactoryDefaults(TCLoggerTemperatureUnits units, ThermoCoupleInputType tye)
            {
                  // Only Type_T_6TC selects the Type T defaults. Every other input type, including
                  // any value added to the enum later, falls through to the Type K defaults.
                  if (tye == ThermoCoupleInputType.Type_T_6TC)
                  {
                        return new TypeTDefaultLoggerSettings();
                  }

                  return new TypeKDefaultLoggerSettings();
                  
            }
      }
}
