/*
 * Describes the fixed capabilities of a logger model: sensor count, memory size, allowed interval
 * ranges, which start and stop methods it accepts, per-sensor limits, and its factory
 * configuration as an ILoggerSettings.
 */
using System;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    public interface ILoggerType
    {
        String ModelCode { get; }
        String ModelTitle { get; }
        String ModelDescription { get; }
        String Barcode { get; }
        Boolean IncludesInstrumentName { get; }
        Int32 InstrumentNameMaximumLength { get; }
        Int32 NumberOfSensors { get; }
        Int32 NumberOfReadingsInMemory { get; }
        TimeSpan MinimumReadingInterval { get; }
        TimeSpan MaximumReadingInterval { get; }

        Boolean HasSeperateTransmissionInterval { get; }
        TimeSpan MinimumTransmissionInterval { get; }
        TimeSpan MaximumTransmissionInterval { get; }

        /// <summary>
        /// Raw image bytes; this type sets no image format.
        /// </summary>
        Byte[] ImageOfInstrument { get; }

        Boolean ProvidesBatteryInformation { get; }
        Boolean ProvidesRSSIInformation { get; }
        
        Boolean SupportsStartOnButton { get; }
        Boolean SupportsStartBySoftware { get; }
        Boolean SupportsStartAtSpecificTime { get; }
        Boolean SupportsStartWithDelayAfterButtonPushed { get; }
        Boolean SupportsStartWhenGoesBelowTemperature { get; }
        Boolean SupportsStartWhenGoesAboveTemperature { get; }

        TimeSpan MinimumStartDelayAfterButtonPushed { get; }
        TimeSpan MaximumStartDelayAfterButtonPushed { get; }

        /// <summary>
        /// An array of sensor capability records, each an ILoggerTypeSensorInformation.
        /// </summary>
        ILoggerTypeSensorInformation[] SensorInformation { get; }

        Boolean SupportsStopByButton { get; }
        Boolean SupportsStopWhenFull { get; }
        Boolean SupportsStopAtTime { get; }
        Boolean SupportsStopAtNumberOfReadings { get; }
        Boolean SupportsStopWhenGoesBelowTemperature { get; }
        Boolean SupportsStopWhenGoesAboveTemperature { get; }

        Boolean CanRecoverFromPowerOutage { get; }
        Boolean SupportsMultipleLogs { get; }

        SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer { get; }

        /// <summary>
        /// Typed as the read-only ILoggerSettings, so callers get no setters from this member.
        /// </summary>
        ILoggerSettings FactorySettings { get; }
    }

    /// <summary>
    /// Unknown and its alias NoIntervals are both 0, so default(SubMinuteRecordingIntervalType)
    /// equals NoIntervals.
    /// </summary>
    public enum SubMinuteRecordingIntervalType
    {
        Unknown,
        SixTwelveEighteen,
        FiveTenTwenty,
        Standard,
        IntervalSupportedFromOneSecond,
        CanRecordOncePerSubMinuteEVERY_SUB_MINUTE,
        only0_2_Seconds,
        NoIntervals = Unknown
    }         

    /// <summary>
    /// Limits are decimal rather than double, so values such as 0.1 are held exactly.
    /// </summary>
    public interface ILoggerTypeSensorInformation
    {
        SensorReadsType SensorReads { get; }
        int MaxNoDecimalPlacesToShow { get; }
        decimal MaximumReadingBeforeErrInC { get; }
        decimal MinimumReadingBeforeErrInC { get; }
        decimal MaximumAlarmLimitInC { get; }
        decimal MinimumAlarmLimitInC { get; }

        Boolean SensorCanBeDisabled { get; }
        Boolean HighAlarmCanBeDisabled { get; }
        Boolean LowAlarmCanBeDisabled { get; }

        Boolean SupportsSensorName { get; }
        Int32 MaximumNumberOfBytesInSensorName { get; }  

        Boolean SupportsTrimmingInput { get; }
        decimal MaximumTrimAllowsInC { get;  }
        decimal MinimumTrimAllowsInC { get;  }
    }

    /// <summary>
    /// Only two sensed quantities are distinct; Celsius and Internal are aliases of Temperature
    /// (1), so a Celsius value cannot be told apart from Temperature at run time.
    /// </summary>
    public enum SensorReadsType
    {
        Unknown,
        Temperature,
        RelativeHumidity,
        SensorsTemperature = Temperature,
        Celsius = Temperature,
        Internal = Temperature
    }
}
