/*
 * Translates the logger protocol's start mode, stop mode and date-time state enums into the
 * studio's CommonInterfaces2 enums, and translates studio start and stop modes back into protocol
 * values. Each method is a stateless switch, so calls can come in any order. Some members have
 * different names on each side, and values without a case fall to a default, so a round trip does
 * not always return the starting value.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using DateTimeOrNotSpecifiedStateIF = TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecifiedState;
using StartModeEnumIF = TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum;
using StopModeEnumIF = TORLANOR.ThermaDataStudio.CommonInterfaces2.StopModeEnum;

namespace TORLANOR.ThermaDataLite
{
    /// <summary>
    /// The class is public, but all of its methods are internal, so the mappings can be called only
    /// from within this assembly.
    /// </summary>
    public static class EnumMapper
    {
        /// <summary>
        /// The three sensor-value stop modes take the studio's AfterSampled and BeforeSampled
        /// names. Any value without a case returns Manual.
        /// </summary>
        internal static StopModeEnumIF MapToCommonInterfaces2(StopModeEnum value)
        {
            switch (value)
            {
                case StopModeEnum.Manual: return StopModeEnumIF.Manual;
                // WhenReset maps to the studio's WhenReset value, and mapping back gives
                // WhenReset again.
                case StopModeEnum.WhenReset: return StopModeEnumIF.WhenReset;
                case StopModeEnum.AtDateAndTime: return StopModeEnumIF.AtDateAndTime;
                case StopModeEnum.AfterDurationInHours: return StopModeEnumIF.AfterDurationInHours;
                case StopModeEnum.DefinedDurations: return StopModeEnumIF.DefinedDurations;
                case StopModeEnum.Period24Hour: return StopModeEnumIF.Period24Hour;
                case StopModeEnum.SensorValueRising: return StopModeEnumIF.AfterSampledSensorValueRisesTo;
                case StopModeEnum.SensorValueFalling: return StopModeEnumIF.BeforeSampledSensorValueFallsTo;
                case StopModeEnum.SensorValueNoChange: return StopModeEnumIF.AfterSampledSensorValueIsNoChange;
                default: return StopModeEnumIF.Manual;
            }
        }

        /// <summary>
        /// SensorValueRising and SensorValueFalling become RisingThrough and FallingThrough. Any
        /// value without a case returns Manual.
        /// </summary>
        internal static StartModeEnumIF MapToCommonInterfaces2(StartModeEnum value)
        {
            switch (value)
            {
                case StartModeEnum.Manual: return StartModeEnumIF.Manual;
                case StartModeEnum.WhenReset: return StartModeEnumIF.WhenReset;
                case StartModeEnum.AtDateAndTime: return StartModeEnumIF.AtDateAndTime;
                case StartModeEnum.InTimeDelay: return StartModeEnumIF.InTimeDelay;
                case StartModeEnum.SensorValueRising: return StartModeEnumIF.RisingThrough;
                case StartModeEnum.SensorValueFalling: return StartModeEnumIF.FallingThrough;
                default: return StartModeEnumIF.Manual;
            }
        }

        /// <summary>
        /// Matches states by name. Anything other than the two NotExceeded states comes out as
        /// NotSpecified.
        /// </summary>
        internal static DateTimeOrNotSpecifiedStateIF MapToCommonInterfaces2(DateTimeOrNotSpecifiedState value)
        {
            switch (value)
            {
                case DateTimeOrNotSpecifiedState.NotSpecified: return DateTimeOrNotSpecifiedStateIF.NotSpecified;
                case DateTimeOrNotSpecifiedState.DaysDurationNotExceeded: return DateTimeOrNotSpecifiedStateIF.DaysDurationNotExceeded;
                case DateTimeOrNotSpecifiedState.IndicatedDateTimeNotExceeded: return DateTimeOrNotSpecifiedStateIF.IndicatedDateTimeNotExceeded;
                default: return DateTimeOrNotSpecifiedStateIF.NotSpecified;
            }
        }

        /// <summary>
        /// No case handles Manual or AtDateAndTime, so both return AtDateAndTime through the
        /// default. For example, protocol Manual maps to studio Manual above, and mapping it back
        /// gives AtDateAndTime.
        /// </summary>
        internal static StopModeEnum MapStopToThermaDataLite(StopModeEnumIF value)
        {
            switch (value)
            {
                case StopModeEnumIF.WhenReset: return StopModeEnum.WhenReset;
                case StopModeEnumIF.AfterDurationInHours: return StopModeEnum.AfterDurationInHours;
                case StopModeEnumIF.DefinedDurations: return StopModeEnum.DefinedDurations;
                case StopModeEnumIF.Period24Hour: return StopModeEnum.Period24Hour;
                case StopModeEnumIF.AfterSampledSensorValueRisesTo: return StopModeEnum.SensorValueRising;
                case StopModeEnumIF.BeforeSampledSensorValueFallsTo: return StopModeEnum.SensorValueFalling;
                case StopModeEnumIF.AfterSampledSensorValueIsNoChange: return StopModeEnum.SensorValueNoChange;
                default: return StopModeEnum.AtDateAndTime;
            }
        }

        /// <summary>
        /// Studio Manual and AtDateAndTime both fall to the default and return AtDateAndTime, so a
        /// protocol Manual start comes back as AtDateAndTime.
        /// </summary>
        internal static StartModeEnum MapStartToThermaDataLite(StartModeEnumIF value)
        {
            switch (value)
            {
                case StartModeEnumIF.WhenReset: return StartModeEnum.WhenReset;
                case StartModeEnumIF.InTimeDelay: return StartModeEnum.InTimeDelay;
                case StartModeEnumIF.RisingThrough: return StartModeEnum.SensorValueRising;
                case StartModeEnumIF.FallingThrough: return StartModeEnum.SensorValueFalling;
                default: return StartModeEnum.AtDateAndTime;
            }
        }
    }
}
