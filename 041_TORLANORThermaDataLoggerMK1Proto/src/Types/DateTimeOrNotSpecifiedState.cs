using System.Xml.Serialization;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    /// <summary>
    /// Unknown is the default zero value; RepresentsInvalidValue marks a date the device reports as
    /// not set.
    /// </summary>
    public enum DateTimeOrNotSpecifiedState
    {
        Unknown = 0,
        ValidDateTime = 1,
        RepresentsInvalidValue = 2,
        Specified = ValidDateTime,
        Set = ValidDateTime,
        Valid = ValidDateTime,
        HasValue = ValidDateTime,
        IndicatedDateTimeNotExceeded = ValidDateTime,
        NotSpecified = RepresentsInvalidValue,
        /// <summary>
        /// A duration rather than a date; the logger never reports it.
        /// </summary>
        DaysDurationNotExceeded = 3
    }
}
