using System;
using System.IO;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// Describes what every probe of one type shares, so one instance can serve many probes through
    /// their ProbeType property.
    /// </summary>
    public interface IProbeTypeInformation
    {
        /// <summary>
        /// Probe Type ID that defines the type of probe (i.e. 1-wire, modbus, etc.)
        /// ProbeTypeID=3 is legacy, original 1-wire probe with 2 decimal places
        /// </summary>
        int iProbeTypeID { get; }
        /// <summary>
        /// Maximum number of significant digits after the decimal point
        /// </summary>
        int MaximumNoDecimalPlaces { get; }
        /// <summary>
        /// The image arrives as a raw stream, so a reader should read it from position zero and
        /// leave disposal to whoever owns the stream.
        /// </summary>
        MemoryStream ProbeImage { get; }
        /// <summary>
        /// Probe name that describes the probe (i.e. Thermistor for modbus probe), suitable for display to the user
        /// </summary>
        string TypeName { get; }
        /// <summary>
        /// True if this probe can be used in a critical sampling device
        /// </summary>
        bool isGuaranteedSimultaneous { get; }
        /// <summary>
        /// Can the viewer alter the user-defined probe name? (i.e. 2-wire and 4-wire probes just have "Temperature"
        /// whereas 1-wire probes have a user define name on them that cannot be changed by the viewer.
        /// </summary>
        bool ViewerMayAlterName { get;}
        /// <summary>
        /// Can the viewer change the high and low alarm limits
        /// </summary>
        bool ViewerMayAlterAlarmLimits { get; }
        /// <summary>
        /// Can the viewer adjust the offset
        /// </summary>
        bool ViewerMayAlterTrim { get; }
        /// <summary>
        /// Null means the type sets no upper bound, so any value is legal on that side.
        /// </summary>
        decimal? HighestLegalValue { get; }
        /// <summary>
        /// Null means no lower bound; when both bounds are set, the lowest should not exceed the
        /// highest for the range to hold any value.
        /// </summary>
        decimal? LowestLegalValue { get; }
    }
}
