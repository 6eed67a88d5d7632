namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    /// <summary>
    /// Unknown is 0, so an uninitialised value is neither valid nor invalid.
    /// </summary>
    public enum DateTimeOrNotSpecifiedState {
        Unknown,
        ValidDateTime,
        RepresentsInvalidValue
    }
}
