using System;
using TORLANOR.GALLAVIA;

namespace TCLogger
{
    /// <summary>
    /// An opened logger: reports are written to it and its replies arrive through ReportReceived.
    /// </summary>
    public interface IConnectedDevice : IDisposable
    {
        void WriteReport(UInt32 reportNo, byte[] value);

        event EventHandler<ReportReceivedEventArgs> ReportReceived;

        string SerialNo { get; }
    }
}
