// Stand-in for the chip vendor's DfuSe transport: a DFU_GETSTATUS answer (bStatus, bState, bwPollTimeout).
namespace DfuSe
{
    public enum DfuState : byte
    {
        DfuIdle = 2,
        DownloadBusy = 4,
        DownloadIdle = 5,
        Manifest = 7,
        Error = 10
    }

    public enum DfuStatusCode : byte
    {
        OK = 0,
        ErrorAddress = 8,
        ErrorStalledPacket = 15
    }

    public class DfuStatus
    {
        public DfuStatus(DfuStatusCode status, DfuState state, int pollTimeout)
        {
            Status = status;
            State = state;
            PollTimeout = pollTimeout;
        }

        public DfuStatusCode Status { get; private set; }

        public DfuState State { get; private set; }

        /// <summary>
        /// Milliseconds the host waits before asking for the status again.
        /// </summary>
        public int PollTimeout { get; private set; }
    }
}
