/*
 * Lists the states of a DateTimeOrNotSpecified; the later members are aliases sharing an earlier
 * member's number, not new states.
 */
using System;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    public enum DateTimeOrNotSpecifiedState
    {
        Unknown,
        ValidDateTime,
        RepresentsInvalidValue, // such as DateTime.MinValue, or the corresponding representation inside the instrument
        NowMode,
        DaysDurationNotExceeded,
        /// <summary>
        /// Aliases compare equal to their target, so Specified == ValidDateTime and both hold 1; a
        /// switch may list only one of them.
        /// </summary>
        Specified = ValidDateTime,
        SpecifiedValue = ValidDateTime,
        SpecificValue = ValidDateTime,
        SpecifiedDateTime = ValidDateTime,
        IsSet = ValidDateTime,
        Set = ValidDateTime,
        IndicatedDateTimeNotExceeded = ValidDateTime,
        OnFixedDateModeAsSpecified = ValidDateTime,
        NotSpecified = RepresentsInvalidValue,
        NotNowAndNotOnFixedDate = RepresentsInvalidValue
    }
}
