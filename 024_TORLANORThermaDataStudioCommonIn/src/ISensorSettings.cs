/*
 * Declares the read-only settings of a sensor input and the enum used for reading units and
 * special reading states.
 */
using System;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    public interface ISensorSettings
    {
        Boolean InputEnabled { get; }

        String SensorName { get; }

        Boolean HighAlarmEnabled { get; }
        Boolean LowAlarmEnabled { get; }

        /// <summary>
        /// Each limit carries its own Units, so nothing here forces HighLimit and LowLimit to share
        /// a unit.
        /// </summary>
        ReadingValue HighLimit { get; }
        ReadingValue LowLimit { get; }

        Boolean AlarmIsLatching { get; }

        TimeSpan ThisLogAlarmDelay { get; }        
        TimeSpan ThisTimeAlarmDelay { get; }
    }


    /// <summary>
    /// Distinct values are Unknown 0, DegreesC 1, DegreesF 2, RelativeHumidity 3, Disabled 4, Error
    /// 5 and RepresentsAudit 6, then InUse through Voltage as 7 to 11; the rest are aliases.
    /// </summary>
    public enum ReadingValueUnitsOrSpecialEnum
    {
        Unknown,
        DegreesC,
        DegreesF,
        RelativeHumidity,
        Disabled,
        Error,
        RepresentsAudit,
        InUse,
        OutOfRange,
        DigitalInput,
        Current,
        Voltage,
        /// <summary>
        /// None and Undefined both equal Unknown (0), which is also the enum's default.
        /// </summary>
        None = Unknown,
        Undefined = Unknown,
        C = DegreesC,
        Celcius = DegreesC,
        Celsius = DegreesC,
        DegC = DegreesC,
        DegreesCentigrade = DegreesC,
        Degrees_Celsius = DegreesC,
        Units_Celsius = DegreesC,
        firstTemperature = DegreesC,
        F = DegreesF,
        FAHRENHEIT = DegreesF,
        Fahrenheit = DegreesF,
        FahrenheitF = DegreesF,
        DegF = DegreesF,
        DegF_Custom = DegreesF,
        DegreeFahrenheit = DegreesF,
        DegreesFahrenheit = DegreesF,
        Degrees_Fahrenheit = DegreesF,
        Units_Fahrenheit = DegreesF,
        Percentage = RelativeHumidity,
        PercentageRH = RelativeHumidity,
        PercentageRelativeHumidity = RelativeHumidity,
        RelativeHumidityPercentage = RelativeHumidity,
        Off = Disabled,
        DisabledLimit = Disabled,
        NotSet = Disabled,
        NEG = Disabled,
        Unavailable = Error,
        NotSpecified = Error,
        NotANumber = Error,
        Unconnected = Error,
        TestResult = RepresentsAudit,
        /// <summary>
        /// Units_MicroVolt shares Voltage's value 11, so the two cannot be told apart once stored.
        /// </summary>
        Units_MicroVolt = Voltage
    }
}
