using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger
{
    /// <summary>
    /// Per-sensor limits for a logger model. Name length is bounded twice, by characters and by
    /// bytes; in a multi-byte encoding a name within the character limit can still exceed the byte
    /// limit. ValidateName takes no argument here either.
    /// </summary>
    public interface ILoggerTypeSensorInformation
    {
        /// <summary>
        /// Gets a value indicating whether [high alarm can be disabled].
        /// </summary>
        bool HighAlarmCanBeDisabled {get;}

        /// <summary>
        /// Gets a value indicating whether [low alarm can be disabled].
        /// </summary>
        bool LowAlarmCanBeDisabled {get;}

        /// <summary>
        /// Gets the maximum alarm limit.
        /// </summary>
        Reading MaximumAlarmLimit {get;}

        /// <summary>
        /// Gets the maximum length of the number of bytes in sensor display name.
        /// </summary>
        int MaximumNumberOfBytesInSensorName {get;}

        /// <summary>
        /// Gets the maximum instrument will read before Err.
        /// </summary>
        Reading MaximumReadingBeforeErr {get;}

        /// <summary>
        /// Gets the maximum length of the sensor name.
        /// </summary>
        int MaximumSensorNameLength {get;}

        /// <summary>
        /// Trim bounds use ReadingOffset, a separate type from the Reading used for alarm limits.
        /// </summary>
        ReadingOffset MaximumTrimAllows {get;}

        int MaxNoDecimalPlacesToShow {get;}

        /// <summary>
        /// Gets the minimum alarm limit.
        /// </summary>
        Reading MinimumAlarmLimit {get;}

        /// <summary>
        /// Gets the minimum instrument will read before Err.
        /// </summary>
        Reading MinimumReadingBeforeErr {get;}

        /// <summary>
        /// Gets the minimum length of the sensor name.
        /// </summary>
        int MinimumSensorNameLength {get;}

        ReadingOffset MinimumTrimAllows {get;}

        bool SensorCanBeDisabled {get;}

        /// <summary>
        /// Gets the sensor reads.
        /// </summary>
        SensorReadsType SensorReads {get;}

        /// <summary>
        /// Gets a value indicating whether [sensor name can be up to X characters].
        /// </summary>
        bool SupportsSensorName {get;}

        bool SupportsTrimmingInput {get;}

        /// <summary>
        /// Determines whether This input name is valid for this logger
        /// </summary>
        ValidationError ValidateName();
    }
}
