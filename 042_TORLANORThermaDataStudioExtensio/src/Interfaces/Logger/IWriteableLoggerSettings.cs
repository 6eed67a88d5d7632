using System;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger
{
    /// <summary>
    /// A set of settings for a logger
    /// </summary>
    public interface IWriteableLoggerSettings : ILoggerSettings
    {
        /// <summary>
        /// new hides the ILoggerSettings member. One public property with get and set satisfies
        /// both, but explicit implementations could return different values through each interface.
        /// </summary>
        new bool AuditEnable { get; set; }

        /// <summary>
        /// No range check lives in this interface; limits such as MinimumReadingInterval are on
        /// ILoggerType.
        /// </summary>
        new TemperatureDisplayUnit DisplayUnitsForTemperature { get; set; }

        /// <summary>
        /// Gets or sets the instruction text.
        /// </summary>
        /// <value>
        /// The instruction text.
        /// </value>
        new string[] InstructionText { get; set; }

        /// <summary>
        /// Gets the name of the instrument.
        /// </summary>
        /// <value>
        /// The name of the instrument.
        /// </value>
        new string InstrumentName { get; set; }

        /// <summary>
        /// Gets the interval between readings.
        /// </summary>
        new TimeSpan IntervalBetweenReadings { get; set; }

        /// <summary>
        /// Gets the interval between transmissions.
        /// </summary>
        new TimeSpan IntervalBetweenTransmissions { get; set; }

        /// <summary>
        /// Gets the log starts automatically at.
        /// </summary>
        new DateTimeOffset? LogStartsAutomaticallyAt { get; set; }

        /// <summary>
        /// Gets the log stops automatically at.
        /// </summary>
        new DateTimeOffset? LogStopsAutomaticallyAt { get; set; }

        /// <summary>
        /// Arrays are covariant, so this array can be returned as ISensorSettings[], but storing a
        /// non-writeable ISensorSettings into it through that view throws
        /// ArrayTypeMismatchException.
        /// </summary>
        new IWriteableSensorSettings[] Sensors { get; set; }

        new TimeSpan StartDelay { get; set; }

        /// <summary>
        /// Gets the start mode.
        /// </summary>
        /// <value>
        /// The start mode.
        /// </value>
        new StartModeEnum StartMode { get; set; }

        /// <summary>
        /// Gets the start when passing limit.
        /// </summary>
        /// <value>
        /// The start when passing limit.
        /// </value>
        new Reading StartWhenPassingLimit { get; set; }

        /// <summary>
        /// Gets the stop after X readings.
        /// </summary>
        new int StopAfterXReadings { get; set; }

        /// <summary>
        /// Gets the stop mode.
        /// </summary>
        /// <value>
        /// The stop mode.
        /// </value>
        new StopModeEnum StopMode { get; set; }

        /// <summary>
        /// Gets the stop when passing limit.
        /// </summary>
        /// <value>
        /// The stop when passing limit.
        /// </value>
        new Reading StopWhenPassingLimit { get; set; }
    }
}
