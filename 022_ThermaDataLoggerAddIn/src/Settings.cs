using Microsoft.Win32;
using System;
using System.Linq;
using ThermaDataLoggerAddIn.Properties;

namespace ThermaDataLoggerAddIn
{
    #region Settings Classes
    /// <summary>
    /// Collection of settings for an ThermaData Logger
    /// </summary>
    public class LoggerSettings
    {
        /// <summary>
        /// Title of the logging session
        /// </summary>
        public string Title;

        /// <summary>
        /// True to sync the date/time from the PC
        /// </summary>
        public bool SyncToPC;

        /// <summary>
        /// RTC on the logger
        /// </summary>
        public DateTime RTC;

        /// <summary>
        /// Int code denoting the type of logger
        /// </summary>
        public int TypeCode;

        /// <summary>
        /// LoggerType corresponding to the current TypeCode
        /// </summary>
        public LoggerType Type;

        /// <summary>
        /// True to enable the internal temperature alarms
        /// </summary>
        public bool InternalAlarmsEnabled;

        /// <summary>
        /// Temperature limit for the high internal temperature alarm
        /// </summary>
        public ThermaDataLoggerTemperature InternalAlarmHighLimit;

        /// <summary>
        /// Temperature limit for the low internal temperature alarm
        /// </summary>
        public ThermaDataLoggerTemperature InternalAlarmLowLimit;

        /// <summary>
        /// True to enable the external alarms
        /// </summary>
        public bool ExternalAlarmsEnabled;

        /// <summary>
        /// Temperature limit for the high external temperature alarm
        /// </summary>
        public ThermaDataLoggerTemperature ExternalAlarmHighLimit;

        /// <summary>
        /// Temperature limit for the low external temperature alarm
        /// </summary>
        public ThermaDataLoggerTemperature ExternalAlarmLowLimit;

        /// <summary>
        /// True to allow the logger to wrap around memory
        /// </summary>
        public bool Wrappable;

        /// <summary>
        /// Interval in seconds between each record
        /// </summary>
		public int LogIntervalInSeconds;

        /// <summary>
        /// Delay in seconds before logging starts
        /// </summary>
		public int StartDelayInSeconds;

        /// <summary>
        /// User-friendly version of Title that embeds the logger type for known logger types
        /// </summary>
        public string DisplayTitle { get { return TypeCode == 0 ? Title : String.Format("{0} {1}", Resources.ThermaDataLoggerText, Type.Model); } }

        /// <summary>
        /// Loads default settings for an ThermaData Logger, if they exist.
        /// If no User Defaults are specified, then this will return the Factory Defaults.
        /// </summary>
        /// <param name="typeCode"></param>
        /// <returns></returns>
        public static LoggerSettings GetUserDefaults(int typeCode)
        {
            // Opened writable, and created when absent, so every call leaves the subkey in place,
            // even when it returns factory defaults.
            using (RegistryKey defaults = Registry.CurrentUser.OpenSubKey(Resources.RegistrySubKey_LoggerDefaults, true) ??
                                          Registry.CurrentUser.CreateSubKey(Resources.RegistrySubKey_LoggerDefaults))
            {
                // if the logger defaults subkey exists, search for defaults for the specified logger type code
                if (defaults != null)
                {
                    // Each subkey holds one saved settings set. The first one whose stored
                    // TypeCode matches wins, in the order the registry lists them, so any later
                    // duplicates for the same code are ignored.
                    foreach (string keyName in defaults.GetSubKeyNames())
                    {
                        // Opened read-only; only the parent was opened for writing.
                        using (RegistryKey key = defaults.OpenSubKey(keyName))
                        {
                            // A subkey listed by GetSubKeyNames can be deleted before it is opened
                            // here, so a null key is skipped rather than ending the search.
                            if (null == key)
                                continue;

                            // A fresh instance for each subkey, so values read from a subkey that
                            // does not match cannot carry over into the next one.
                            LoggerSettings returnSettings = new LoggerSettings();
                            // TypeCode is compared only after the read reports success, so a
                            // failed read never counts as a match, even if it filled TypeCode.
                            if (DefaultSettings.GetSettingFromRegistry(key, ref returnSettings) && returnSettings.TypeCode == typeCode)
                            {
                                // Type is rebuilt from the code rather than read back, so model,
                                // capacity and sensor types always come from the LoggerType table.
                                returnSettings.Type = new LoggerType(typeCode);
                                // Returning inside both using blocks still disposes the subkey and
                                // the parent key.
                                return returnSettings; // return the user default settings
                            }
                        }
                    }
                }
            }

            // no user defaults specified; return factory defaults
            return GetFactoryDefaults(typeCode);
        }

        /// <summary>
        /// Retrieve the factory defaults for the specified logger type
        /// </summary>
        /// <returns></returns>
        public static LoggerSettings GetFactoryDefaults(int typeCode)
        {
            LoggerType loggerType = new LoggerType(typeCode);
            // Alarms start disabled and memory does not wrap. Records are taken every 60 seconds
            // with no start delay. Limits are copied from the type table, so an unknown code gets
            // 0/0 limits.
            LoggerSettings factoryDefaults = new LoggerSettings
            {
                Title = "NO TITLE ",
                SyncToPC = true,
                TypeCode = typeCode,
                Type = loggerType,
                InternalAlarmsEnabled = false,
                InternalAlarmHighLimit = loggerType.DefaultInternalHighLimit,
                InternalAlarmLowLimit = loggerType.DefaultInternalLowLimit,
                ExternalAlarmsEnabled = false,
                ExternalAlarmHighLimit = loggerType.DefaultExternalHighLimit,
                ExternalAlarmLowLimit = loggerType.DefaultExternalLowLimit,
                Wrappable = false,
                LogIntervalInSeconds = 60,
                StartDelayInSeconds = 0
            };
            return factoryDefaults;
        }
    }
    #endregion Settings

    #region Supporting Structs and Enums
    /// <summary>
    /// Describes the type of input connected to a logger
    /// </summary>
    public struct LoggerType
    {
        /// <summary>
        /// Int code of the logger type. This is lost when serializing a struct as XML
        /// </summary>
        public int Code;

        /// <summary>
        /// Type of data sensed by the logger's internal sensor
        /// </summary>
        public InputType Input1;

        /// <summary>
        /// High limit for internal sensor, which also serves as the default value for this limit
        /// on the logger
        /// </summary>
        public ThermaDataLoggerTemperature DefaultInternalHighLimit;

        /// <summary>
        /// Low limit for the internal sensor, which also serves as the default value for this
        /// limit on the logger
        /// </summary>
        public ThermaDataLoggerTemperature DefaultInternalLowLimit;

        /// <summary>
        /// Type of data sensed by the logger's external sensor (if it has one)
        /// </summary>
        public InputType Input2;

        /// <summary>
        /// High limit for external sensor, which also serves as the default value for this limit
        /// on the logger
        /// </summary>
        public ThermaDataLoggerTemperature DefaultExternalHighLimit;

        /// <summary>
        /// Low limit for the external sensor, which also serves as the default value for this
        /// limit on the logger
        /// </summary>
        public ThermaDataLoggerTemperature DefaultExternalLowLimit;

        /// <summary>
        /// True if the logger displays an LCD. This is important to know because logger memories
        /// which have an LCD need to receive wrap-around state data from the PC. Loggers without
        /// an LCD do not need this information.
        /// </summary>
        public bool LCD;

        /// <summary>
        /// String Model name
        /// </summary>
        public string Model;

        /// <summary>
        /// Memory capacity in records
        /// </summary>
        public int Capacity;

        /// <summary>
        /// Constructor to create a LoggerType based on the TypeCode reported by the device
        /// </summary>
        /// <param name="code">Type code reported from discovery</param>
        public LoggerType(int code)
        {
            // In C# of this framework a struct constructor must assign every field before it
            // returns. Each case, including default, therefore sets all of them, and a new field
            // has to be added to every case.
            switch (code)
            {
                case 0x10: // TB (no LCD)
                    Code = code;
                    Input1 = InputType.Temperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    // Models with one sensor report Input2 as None, and the external limits below
                    // are 0/0 values that are never meant to be alarm bounds.
                    Input2 = InputType.None;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    LCD = false;
                    Model = "TB";
                    // Capacity is counted in records, not bytes. This model holds 4000 readings;
                    // dual-input models such as 0x12 hold 2000.
                    Capacity = 4000;
                    break;

                case 0x11: // TBF/TBC (no LCD)
                    Code = code;
                    // RemoteTemperature as the first input comes with a wider internal range than
                    // the built-in sensor models: 125 °C high against 85 °C.
                    Input1 = InputType.RemoteTemperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    Input2 = InputType.None;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    LCD = false;
                    Model = "TBF/TBC";
                    Capacity = 4000;
                    break;

                case 0x12: // TB1F/TB1C (no LCD)
                    Code = code;
                    Input1 = InputType.Temperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    Input2 = InputType.Temperature;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    LCD = false;
                    Model = "TB1F/TB1C";
                    Capacity = 2000;
                    break;

                case 0x13: // TB2F/TB2C (no LCD)
                    Code = code;
                    Input1 = InputType.RemoteTemperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    Input2 = InputType.Temperature;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    LCD = false;
                    Model = "TB2F/TB2C";
                    Capacity = 2000;
                    break;

                case 0x14: // HTB/HTBC/HTBF (no LCD)
                    Code = code;
                    Input1 = InputType.Humidity;
                    // Humidity limits reuse the temperature type with RelativeHumidity as the
                    // unit, covering the full range from 0 to 100.
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(100, TemperatureIsIn.RelativeHumidity);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.RelativeHumidity);
                    Input2 = InputType.Temperature;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-20, TemperatureIsIn.DegreesC);
                    LCD = false;
                    Model = "HTB/HTBC/HTBF";
                    Capacity = 8000;
                    break;

                case 0x19: // TMB/TMBF (no LCD)
                    Code = code;
                    Input1 = InputType.MetalTemperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(105, TemperatureIsIn.DegreesC);
                    // The decimal literal equals -20, the same as the integer form used elsewhere.
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-20.0M, TemperatureIsIn.DegreesC);
                    Input2 = InputType.None;
                    // TMB has no second input, yet its external limits copy the internal ones
                    // (105/-20) instead of the 0/0 used by the other single-input models.
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(105, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-20, TemperatureIsIn.DegreesC);
                    LCD = false;
                    Model = "TMB/TMBF";
                    Capacity = 2048;
                    break;

                case 0x90: // TD (with LCD)
                    Code = code;
                    Input1 = InputType.Temperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    Input2 = InputType.None;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    // LCD models need the wrap-around state sent from the PC, as noted on the LCD
                    // field.
                    LCD = true;
                    Model = "TD";
                    Capacity = 4000;
                    break;

                case 0x91: // TDF/TDC (with LCD)
                    Code = code;
                    Input1 = InputType.RemoteTemperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    Input2 = InputType.None;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    LCD = true;
                    Model = "TDF/TDC";
                    Capacity = 4000;
                    break;

                case 0x92: // TD1F/TD1C (with LCD)
                    Code = code;
                    Input1 = InputType.Temperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    Input2 = InputType.Temperature;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    LCD = true;
                    Model = "TD1F/TD1C";
                    Capacity = 2000;
                    break;

                case 0x93: // TD2F/TD2C (with LCD)
                    Code = code;
                    Input1 = InputType.RemoteTemperature;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    Input2 = InputType.RemoteTemperature;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    LCD = true;
                    Model = "TD2F/TDFC/TD2C";
                    Capacity = 2000;
                    break;

                case 0x94: // HTD/HTDC/HTDF (with LCD)
                    Code = code;
                    Input1 = InputType.Humidity;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(100, TemperatureIsIn.RelativeHumidity);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.RelativeHumidity);
                    Input2 = InputType.Temperature;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-20, TemperatureIsIn.DegreesC);
                    LCD = true;
                    Model = "HTD/HTDC/HTDF";
                    Capacity = 8000;
                    break;

                // A raw logger has an empty Model, so DisplayTitle for code 0xFF is the logger
                // text followed by a space.
                case 0xFF: // Raw ThermaData Logger
                    Code = code;
                    Input1 = InputType.ThermaDataLoggerInput;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    Input2 = InputType.None;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    LCD = false;
                    Model = string.Empty;
                    Capacity = 2048;
                    break;

                // Every code not listed, including 0, ends up here. All limits are 0 and Model is
                // "Custom", and DisplayTitle shows the session Title only when the code is exactly
                // 0.
                default:
                    Code = code;
                    Input1 = InputType.Unknown;
                    DefaultInternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    DefaultInternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    Input2 = InputType.Unknown;
                    DefaultExternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    LCD = false;
                    Model = "Custom";
                    Capacity = 0; // this will be set later
                    break;
            }
        }

        /// <summary>
        /// Constructor to allow customized logger types (logger code 0)
        /// </summary>
        /// <param name="input1">Input type</param>
        /// <param name="defaultInternalHighLimit">Default high limit</param>
        /// <param name="defaultInternalLowLimit">Default low limit</param>
        /// <param name="input2">Input type</param>
        /// <param name="defaultExternalHighLimit">Default high limit</param>
        /// <param name="defaultExternalLowLimit">Default low limit</param>
        public LoggerType(InputType input1, ThermaDataLoggerTemperature defaultInternalHighLimit, ThermaDataLoggerTemperature defaultInternalLowLimit, InputType input2, ThermaDataLoggerTemperature defaultExternalHighLimit, ThermaDataLoggerTemperature defaultExternalLowLimit)
        {
            // Code 0 marks a user-defined type. DisplayTitle relies on it to show the session
            // Title instead of a model name.
            Code = 0;
            Input1 = input1;
            DefaultInternalHighLimit = defaultInternalHighLimit;
            DefaultInternalLowLimit = defaultInternalLowLimit;
            Input2 = input2;
            DefaultExternalHighLimit = defaultExternalHighLimit;
            DefaultExternalLowLimit = defaultExternalLowLimit;
            // Custom types are always treated as having no LCD, so no wrap-around state is sent
            // for them.
            LCD = false;
            Model = "Custom";
            Capacity = 0; // this will be set later
        }
    }
    #endregion
}
