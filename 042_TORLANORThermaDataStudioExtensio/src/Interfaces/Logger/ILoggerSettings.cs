using System;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger
{
    /// <summary>
    /// Read-only view of a logger's configuration. No setters are exposed here, but values can
    /// still change, and PropertyChanged reports it. IWriteableLoggerSettings adds the setters.
    /// </summary>
    public interface ILoggerSettings : INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets the display name of this collection
        /// </summary>
        string DisplayName { get; }

        Guid Id { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether [audit enable].
        /// </summary>
        bool AuditEnable { get; }

        /// <summary>
        /// Sets how temperatures are shown; what each sensor measures is SensorReadsIn on its own
        /// settings.
        /// </summary>
        TemperatureDisplayUnit DisplayUnitsForTemperature { get; }

        /// <summary>
        ///     Gets or sets the instruction text.
        /// </summary>
        /// <value>
        ///     The instruction text.
        /// </value>
        string[] InstructionText { get; }

        /// <summary>
        ///     Gets the name of the instrument.
        /// </summary>
        /// <value>
        ///     The name of the instrument.
        /// </value>
        string InstrumentName { get; }

        /// <summary>
        ///     Gets the interval between readings.
        /// </summary>
        TimeSpan IntervalBetweenReadings { get; }

        /// <summary>
        ///     Gets the interval between transmissions.
        /// </summary>
        TimeSpan IntervalBetweenTransmissions { get; }

        /// <summary>
        ///     Gets the log starts automatically at.
        /// </summary>
        DateTimeOffset? LogStartsAutomaticallyAt { get; }

        /// <summary>
        ///     Gets the log stops automatically at.
        /// </summary>
        DateTimeOffset? LogStopsAutomaticallyAt { get; }

        /// <summary>
        /// Any holder of the array can still replace its elements, even though the property has
        /// only a getter; InstructionText is the same.
        /// </summary>
        ISensorSettings[] Sensors { get; }

        TimeSpan StartDelay { get; }

        /// <summary>
        ///     Gets the start mode.
        /// </summary>
        /// <value>
        ///     The start mode.
        /// </value>
        StartModeEnum StartMode { get; }

        /// <summary>
        ///     Gets the start when passing limit.
        /// </summary>
        /// <value>
        ///     The start when passing limit.
        /// </value>
        Reading StartWhenPassingLimit { get; }

        /// <summary>
        ///     Gets the stop after X readings.
        /// </summary>
        int StopAfterXReadings { get; }

        /// <summary>
        ///     Gets the stop mode.
        /// </summary>
        /// <value>
        ///     The stop mode.
        /// </value>
        StopModeEnum StopMode { get; }

        /// <summary>
        ///     Gets the stop when passing limit.
        /// </summary>
        /// <value>
        ///     The stop when passing limit.
        /// </value>
        Reading StopWhenPassingLimit { get; }
    }
}
