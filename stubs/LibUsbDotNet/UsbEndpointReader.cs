// Stand-in for LibUsbDotNet.UsbEndpointReader (LibUsbDotNet is not served): an IN endpoint. No USB stack is reachable
// here, so no transfer completes and DataReceived is never raised.
using System;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public class UsbEndpointReader : IDisposable
    {
        public UsbEndpointReader(ReadEndpointID endpoint, int readBufferSize)
        {
            EpNum = (byte)endpoint;
            ReadBufferSize = readBufferSize;
        }

        public byte EpNum { get; private set; }

        public int ReadBufferSize { get; private set; }

        public bool DataReceivedEnabled { get; set; }

        public event EventHandler<EndpointDataEventArgs> DataReceived;

        public void Dispose()
        {
            DataReceivedEnabled = false;
        }
    }
}
