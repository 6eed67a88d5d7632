/*
 * Logger states numbered Unknown = 0 through Stopped = 6, with alternate names that reuse those
 * values. Because values are shared, a switch cannot label both a name and its alias, and ToString
 * of a shared value may yield any of its names.
 */
namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    public enum InstrumentLoggingStatus {
        Unknown,
        NeedsConfiguring,
        ReadyManuallyStartable,
        ReadyNotManuallyStartable,
        StartedButInDelay,
        Logging,
        Stopped,

        // Names the Stainless Steel Pro add-in (019) uses for the same states.
        Invalid = Unknown,
        NeedsConfiguraton = NeedsConfiguring,
        WaitingForManualStart = ReadyManuallyStartable,
        ReadyWaitingForStartCommand = ReadyManuallyStartable,
        WaitingForStartCondition = ReadyNotManuallyStartable,
        ReadyWaitingForCondition = ReadyNotManuallyStartable,
        WaitingForStartTime = StartedButInDelay,
        ReadingInStartDelay = StartedButInDelay,
        /// <summary>
        /// NotStarted equals StartedButInDelay (4), so comparing to it is also true during the
        /// start delay.
        /// </summary>
        NotStarted = StartedButInDelay,
        Recording = Logging,
        MemoryFullPleaseHurryUp = Logging,
        Completed = Stopped,
        InstrumentIsNeitherLoggingNorDelayed = Stopped
    }
}
