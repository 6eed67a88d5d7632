/*
 * Translates start, stop and date-mode values between the device protocol's enums and the shared
 * CommonInterfaces2 enums. The three MapToCommonInterfaces2 overloads turn values read from a
 * logger into the shared form, and the compiler picks one by the argument's enum type. The two
 * Map...ToThermaDataLite methods go the other way for values sent to the device. Each method is a
 * plain switch with a fallback for values that have no case. Where names differ, the device's
 * After names pair with the shared During names, and the device's FixedDate names pair with the
 * shared FixedDateTime names.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.StainlessSteelPro
{
    public static class EnumMapper
    {
        #region Converters to CommonInterfaces2

        /// <summary>
        /// The compiler picks this overload for the device stop-mode enum. Each of the six cases
        /// below maps to its own shared value.
        /// </summary>
        internal static StopModeEnum MapToCommonInterfaces2(ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum value)
        {
            switch (value)
            {
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.EnterPressButton:
                    return StopModeEnum.EnterPressButton;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.NeverStop:
                    return StopModeEnum.NeverStop;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.StopAfterDown:
                    return StopModeEnum.StopDuringDown;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.StopOnFixedDate:
                    return StopModeEnum.StopOnFixedDateTime;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.StopAfterDown720:
                    return StopModeEnum.StopDuringDown720;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.StopAfterDown1440:
                    return StopModeEnum.StopDuringDown1440;
                // A C# enum variable can hold any integer of its underlying type, so a value cast
                // from raw data with no case above lands here. It reads as EnterPressButton rather
                // than throwing.
                default:
                    //Should never happen
                    return StopModeEnum.EnterPressButton;
            }
        }

        /// <summary>
        /// Five device start modes have cases. StartAfterUp becomes StartDuringUp and
        /// StartOnFixedDate becomes StartOnFixedDateTime, while the rest keep their names.
        /// </summary>
        internal static StartModeEnum MapToCommonInterfaces2(ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum value)
        {
            switch (value)
            {
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.EnterPressButton:
                    return StartModeEnum.EnterPressButton;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartAfterReadingInRange:
                    return StartModeEnum.StartAfterReadingInRange;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartOnFixedDate:
                    return StartModeEnum.StartOnFixedDateTime;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartOnPowerOn:
                    return StartModeEnum.StartOnPowerOn;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartAfterUp:
                    return StartModeEnum.StartDuringUp;
                // Unlisted values read as EnterPressButton, the same fallback the stop mapping
                // uses.
                default:
                    //Should never happen
                    return StartModeEnum.EnterPressButton;
            }
        }

        /// <summary>
        /// The three states share names on both sides, so this switch only changes the enum type.
        /// Unlisted values fall back to NotNowAndNotOnFixedDate.
        /// </summary>
        internal static DateTimeOrNotSpecifiedState MapToCommonInterfaces2(ThermaDataLogger.StainlessSteel.Protocol.Types.DateTimeOrNotSpecifiedState value)
        {
            switch (value)
            {
                case ThermaDataLogger.StainlessSteel.Protocol.Types.DateTimeOrNotSpecifiedState.NotNowAndNotOnFixedDate:
                    return DateTimeOrNotSpecifiedState.NotNowAndNotOnFixedDate;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.DateTimeOrNotSpecifiedState.NowMode:
                    return DateTimeOrNotSpecifiedState.NowMode;
                case ThermaDataLogger.StainlessSteel.Protocol.Types.DateTimeOrNotSpecifiedState.OnFixedDateModeAsSpecified:
                    return DateTimeOrNotSpecifiedState.OnFixedDateModeAsSpecified;
                default:
                    //Should never happen
                    return DateTimeOrNotSpecifiedState.NotNowAndNotOnFixedDate;
            }
        }

        #endregion

        #region Converters from CommonInterfaces2

        /// <summary>
        /// Reverses the stop mapping above for the five shared values that have a case. There is no
        /// case labelled EnterPressButton, so that value takes the default branch unless it shares
        /// an underlying value with a listed member.
        /// </summary>
        internal static ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum MapStopToThermaDataLite(StopModeEnum value)
        {
            switch (value)
            {
                case StopModeEnum.StopDuringDown:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.StopAfterDown;
                case StopModeEnum.NeverStop:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.NeverStop;
                case StopModeEnum.StopOnFixedDateTime:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.StopOnFixedDate;
                case StopModeEnum.StopDuringDown720:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.StopAfterDown720;
                case StopModeEnum.StopDuringDown1440:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.StopAfterDown1440;
                // Any value without a case, including out-of-range integers, is sent to the device
                // as NeverStop.
                default:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StopModeEnum.NeverStop;
            }
        }

        /// <summary>
        /// EnterPressButton and StartManually are StartOnPowerOn's value, so they reach the device as its manual start.
        /// </summary>
        internal static ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum MapStartToThermaDataLite(StartModeEnum value)
        {
            switch (value)
            {
                case StartModeEnum.StartOnPowerOn:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartOnPowerOn;
                case StartModeEnum.StartOnFixedDateTime:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartOnFixedDate;
                case StartModeEnum.StartAfterReadingInRange:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartAfterReadingInRange;
                case StartModeEnum.StartDuringUp:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartAfterUp;
                // StartDuringUp and every value without a case both go out as StartAfterUp, so the
                // device receives the same mode for all of them.
                default:
                    return ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum.StartAfterUp;
            }
        }

        #endregion
    }
}
