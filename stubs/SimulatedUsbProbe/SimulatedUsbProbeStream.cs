// Simulated USB probe's HID stream: each output report written (report ID 0, then 64 bytes) is answered by the
// probe with its 64-byte block, read back as the next input report (report ID 0 in front). A read with no
// answer waiting times out as HidSharp's streams do.
using System;
using System.Collections.Concurrent;
using HidSharp;

namespace SimulatedUsbProbe
{
    public class SimulatedUsbProbeStream : HidStream
    {
        private readonly SimulatedUsbProbe probe;
        private readonly BlockingCollection<byte[]> replies = new BlockingCollection<byte[]>();

        public SimulatedUsbProbeStream(SimulatedUsbProbe probe)
            : base(probe)
        {
            this.probe = probe;
            ReadTimeout = 3000;
            WriteTimeout = 3000;
        }

        public override int ReadTimeout { get; set; }

        public override int WriteTimeout { get; set; }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!probe.PluggedIn)
            {
                throw new System.IO.IOException("The device is not connected.");
            }
            var report = new byte[SimulatedUsbProbe.BlockSize];
            Array.Copy(buffer, offset + 1, report, 0, Math.Min(count - 1, report.Length));
            replies.Add(probe.Answer(report));
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            byte[] reply;
            if (!replies.TryTake(out reply, ReadTimeout))
            {
                throw new TimeoutException("The operation has timed out.");
            }
            buffer[offset] = 0;
            int length = Math.Min(count - 1, reply.Length);
            Array.Copy(reply, 0, buffer, offset + 1, length);
            return length + 1;
        }

        public override void GetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override void SetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
