/*
 * Declares the read-only view of a logger's configuration and the start and stop modes it uses.
 * Start and stop times use DateTimeOrNotSpecified, so an unset time is marked by its State and not
 * by null. Limits use ReadingValue, which carries its own units. Both enums give a block of
 * distinct values followed by many aliases; an alias adds no behaviour and only maps another name
 * onto one of those values.
 */
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    /// <summary>
    /// Declares only getters; IWriteableLoggerSettings extends this with setters for the same
    /// members.
    /// </summary>
    public interface ILoggerSettings
    {
        String InstrumentName {get;}
        TimeSpan IntervalBetweenReadings {get;}
        TimeSpan IntervalBetweenTransmissions {get;}
        TimeSpan StartDelay {get;}
        /// <summary>
        /// An unset time can be given as DateTimeOrNotSpecified.NotSpecified, which is
        /// DateTime.MinValue with the invalid-value state.
        /// </summary>
        DateTimeOrNotSpecified LogStartsAutomaticallyAt {get;}
        DateTimeOrNotSpecified LogStopsAutomaticallyAt {get;}
        Int32 StopAfterXReadings { get; }
        StartModeEnum StartMode { get; }
        StopModeEnum StopMode { get; }
        /// <summary>
        /// An array of sensor settings; its elements are ISensorSettings, so they are read-only
        /// through this property.
        /// </summary>
        ISensorSettings[] Sensors { get; }
        /// <summary>
        /// Each limit is a ReadingValue, so its Units field says whether the number is in °C, °F or
        /// %RH, or marks a special state such as Disabled.
        /// </summary>
        ReadingValue StartWhenPassingLimit { get; }
        ReadingValue StopWhenPassingLimit { get; }
        Boolean AuditEnable { get; }
        IList<string> InstructionText { get; }
        ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature { get; }
    }


    /// <summary>
    /// Distinct values run from Unknown = 0 to StartWhenInstructedLockedToHTTPCertificate = 14; for
    /// example, StartAtTime is 3 and StartWhenGoesAboveTemperatureSensorTwo is 7.
    /// </summary>
    public enum StartModeEnum
    {
        /// <summary>
        /// Unknown is 0, so an unset field or default(StartModeEnum) reads as Unknown.
        /// </summary>
        Unknown,
        StartOnButtonWithDelay,
        StartNow,
        StartAtTime,
        StartWhenGoesBelowTemperatureSensorOne,
        StartWhenGoesAboveTemperatureSensorOne,
        StartWhenGoesBelowTemperatureSensorTwo,
        StartWhenGoesAboveTemperatureSensorTwo,
        StartWhenGoesBelowTemperatureSensorThree,
        StartWhenGoesAboveTemperatureSensorThree,
        StartWhenGoesBelowTemperatureSensorFour,
        StartWhenGoesAboveTemperatureSensorFour,
        ImmediateOrSyncStart,
        FutureRTSync,
        StartWhenInstructedLockedToHTTPCertificate,
        /// <summary>
        /// Every member from here on is an alias of one of the first fifteen values. Because
        /// aliases share a number, a switch cannot list both Manual and StartOnButtonWithDelay as
        /// separate cases, and turning a value back into a name may give any of its aliases.
        /// </summary>
        Manual = StartOnButtonWithDelay,
        InTimeDelay = StartOnButtonWithDelay,
        AfterXSeconds = StartOnButtonWithDelay,
        PushButtonOnLogger = StartOnButtonWithDelay,
        ManualStart = StartOnButtonWithDelay,
        StartManually = StartOnButtonWithDelay,
        UsingButton = StartOnButtonWithDelay,
        StartWhenButtonPressed = StartOnButtonWithDelay,
        EnterPressButton = StartOnButtonWithDelay,
        WhenReset = StartNow,
        Immediate = StartNow,
        US_Immediate = StartNow,
        OnEnablingOfDefaultTrigger = StartNow,
        QuickStart = StartNow,
        StartDelayed = StartNow,
        WhenUsedClicksStart = StartNow,
        DefaultStartNow = StartNow,
        StartWhenFull = StartNow,
        StartWhenInstructed = StartNow,
        /// <summary>
        /// StartsWhenYouSayGo and StartOnPowerOn map to the button-with-delay value 1, not to
        /// StartNow.
        /// </summary>
        StartsWhenYouSayGo = StartOnButtonWithDelay,
        StartOnPowerOn = StartOnButtonWithDelay,
        AtDateAndTime = StartAtTime,
        SpecificTime = StartAtTime,
        ExactTime = StartAtTime,
        RealTimeCapture = StartAtTime,
        StartAt = StartAtTime,
        WhenATimeIsReached = StartAtTime,
        StartDateGiven = StartAtTime,
        Time = StartAtTime,
        Timed = StartAtTime,
        StartScheduled = StartAtTime,
        StartOnFixedDateTime = StartAtTime,
        /// <summary>
        /// The falling and rising aliases map only onto sensor one's below value (4) and above
        /// value (5).
        /// </summary>
        FallingThrough = StartWhenGoesBelowTemperatureSensorOne,
        CommencedOnTargetTemperatureFalling = StartWhenGoesBelowTemperatureSensorOne,
        TemperatureRange = StartWhenGoesBelowTemperatureSensorOne,
        StartWhenPassingLimitFalling = StartWhenGoesBelowTemperatureSensorOne,
        StartAfterReadingInRange = StartWhenGoesBelowTemperatureSensorOne,
        RisingThrough = StartWhenGoesAboveTemperatureSensorOne,
        CommencedOnTargetTemperatureRising = StartWhenGoesAboveTemperatureSensorOne,
        TemperatureThreshold = StartWhenGoesAboveTemperatureSensorOne,
        StartWhenPassingLimit = StartWhenGoesAboveTemperatureSensorOne,
        StartDuringUp = StartWhenGoesAboveTemperatureSensorOne,
    }

    /// <summary>
    /// Distinct values run from Unknown = 0 to UntilTime = 34. The combined OrWhenButtonPressed
    /// members are separate values, not flag bits; for example, StopAtTimeOrWhenButtonPressed is
    /// 15, while StopAtTime is 3 and StopOnButton is 5.
    /// </summary>
    public enum StopModeEnum
    {
        Unknown,
        Manual,
        StopWhenFull,
        StopAtTime,
        StopAtXReadings,
        StopOnButton,
        StopWhenGoesBelowTemperatureSensorOne,
        StopWhenGoesAboveTemperatureSensorOne,
        StopWhenGoesBelowTemperatureSensorTwo,
        StopWhenGoesAboveTemperatureSensorTwo,
        StopWhenGoesBelowTemperatureSensorThree,
        StopWhenGoesAboveTemperatureSensorThree,
        StopWhenGoesBelowTemperatureSensorFour,
        StopWhenGoesAboveTemperatureSensorFour,
        /// <summary>
        /// To test whether a mode lets the button stop the log, check StopOnButton and each of
        /// these combined values, since none of them is a bitwise union.
        /// </summary>
        StopWhenFullOrWhenButtonPressed,
        StopAtTimeOrWhenButtonPressed,
        StopAtXReadingsOrWhenButtonPressed,
        StopWhenGoesBelowTemperatureSensorOneOrWhenButtonPressed,
        StopWhenGoesAboveTemperatureSensorOneOrWhenButtonPressed,
        StopWhenGoesBelowTemperatureSensorTwoOrWhenButtonPressed,
        StopWhenGoesAboveTemperatureSensorTwoOrWhenButtonPressed,
        StopWhenGoesBelowTemperatureSensorThreeOrWhenButtonPressed,
        StopWhenGoesAboveTemperatureSensorThreeOrWhenButtonPressed,
        StopWhenGoesBelowTemperatureSensorFourOrWhenButtonPressed,
        StopWhenGoesAboveTemperatureSensorFourOrWhenButtonPressed,
        WhenFullUsesFIFO,
        AfterXHours,
        WhenReset,
        AfterDurationInHours,
        Period24Hour,
        AfterSampledSensorValueIsNoChange,
        NeverStop,
        StopDuringDown720,
        StopDuringDown1440,
        UntilTime,
        /// <summary>
        /// Aliases start here; StopsWhenPowerRemoved shares NeverStop's value 31, and Endless and
        /// WhenBatteryRunsout share StopWhenFull's value 2.
        /// </summary>
        StopsWhenPowerRemoved = NeverStop,
        US_Immediate = Manual,
        StopSoftware = Manual,
        StopManually = Manual,
        WhenUsedClicksStop = Manual,
        Realtime = Manual,
        US_ImmediatePlusFullMemory = StopWhenFull,
        StopWhenMemoryIsFull = StopWhenFull,
        StopWhenMemoryFull = StopWhenFull,
        WhenBatteryRunsout = StopWhenFull,
        Endless = StopWhenFull,
        ExactTime = StopAtTime,
        AtDateAndTime = StopAtTime,
        StopScheduled = StopAtTime,
        StopOnFixedDateTime = StopAtTime,
        StopBasedOnDateTime = StopAtTime,
        AfterASpecificTime = StopAtTime,
        StopDateGiven = StopAtTime,
        StopDateAndStartGiven = StopAtTime,
        StopMultiLogBasedOnDateTime = StopAtTime,
        TimeBased = StopAtTime,
        DefinedDurations = StopAtXReadings,
        AfterXReadings = StopAtXReadings,
        StopAfterXReadings = StopAtXReadings,
        StopMultiLog = StopAtXReadings,
        AfterASpecificNumberOfReadings = StopAtXReadings,
        SampleBased = StopAtXReadings,
        US_ManualByButton = StopOnButton,
        EnterPressButton = StopOnButton,
        StopSoftwareOrButton = StopOnButton,
        BeforeSampledSensorValueFallsTo = StopWhenGoesBelowTemperatureSensorOne,
        StopDuringDown = StopWhenGoesBelowTemperatureSensorOne,
        US_TempLimit = StopWhenGoesAboveTemperatureSensorOne,
        AfterSampledSensorValueRisesTo = StopWhenGoesAboveTemperatureSensorOne,
        US_ManualButtonPlusFullMemory = StopWhenFullOrWhenButtonPressed,
        StopWhenFullOrButton = StopWhenFullOrWhenButtonPressed,
        US_ExactDatePlusFullMemory = StopAtTimeOrWhenButtonPressed,
        StopScheduledOrButton = StopAtTimeOrWhenButtonPressed,
        StopAfterXReadingsOrButton = StopAtXReadingsOrWhenButtonPressed,
        US_TempLimitPlusFullMemory = StopWhenGoesAboveTemperatureSensorOneOrWhenButtonPressed
    }
}
