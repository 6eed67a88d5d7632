// Stand-in for LibUsbDotNet.Main.EndpointDataEventArgs (LibUsbDotNet is not served): data read from an IN endpoint.
using System;

namespace LibUsbDotNet.Main
{
    public class EndpointDataEventArgs : EventArgs
    {
        public EndpointDataEventArgs(byte[] buffer, int count)
        {
            Buffer = buffer;
            Count = count;
        }

        public byte[] Buffer { get; private set; }

        public int Count { get; private set; }
    }
}
