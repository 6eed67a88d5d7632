using System;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// The trim fields of the configuration packet that a settings write sets.
    /// </summary>
    interface ITrimInfoToSet
    {
        string TrimPassword { get; set; }
        TCLoggerTrim Input1Trim { get; set; }
        DateTime Input1TrimSetAt { get; set; }
        TCLoggerTrim Input2Trim { get; set; }
        DateTime Input2TrimSetAt { get; set; }
    }
}
