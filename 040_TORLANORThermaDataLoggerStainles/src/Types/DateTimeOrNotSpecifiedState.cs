namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    /// <summary>
    /// Unknown is 0, so an uninitialised value is neither valid nor invalid.
    /// </summary>
    public enum DateTimeOrNotSpecifiedState {
        Unknown,
        ValidDateTime,
        RepresentsInvalidValue,

        // Names the Stainless Steel Pro add-in (019) uses for the same states.
        Valid = ValidDateTime,
        Specified = ValidDateTime,
        DateTimeIsSpecific = ValidDateTime,
        Value = ValidDateTime,
        OnFixedDateModeAsSpecified = ValidDateTime,
        NotNowAndNotOnFixedDate = RepresentsInvalidValue,
        // No state of this type means "now": a value of its own.
        NowMode = 3
    }
}
