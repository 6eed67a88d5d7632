// Stand-in for LibUsbDotNet.UsbEndpointWriter (LibUsbDotNet is not served): an OUT endpoint. No USB stack is reachable
// here, so a write to an endpoint that no open device backs fails with DeviceNotOpen.
using System;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public class UsbEndpointWriter : IDisposable
    {
        private bool _disposed;

        public UsbEndpointWriter(WriteEndpointID endpoint)
        {
            EpNum = (byte)endpoint;
        }

        public byte EpNum { get; private set; }

        public ErrorCode Write(byte[] buffer, int timeout, out int transferLength)
        {
            transferLength = 0;
            return _disposed ? ErrorCode.IoFailed : ErrorCode.DeviceNotOpen;
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
