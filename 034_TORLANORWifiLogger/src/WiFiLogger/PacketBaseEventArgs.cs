using System;
using TORLANOR.WifiLogger.Packets;

namespace TORLANOR.WiFiLogger
{
    /// <summary>
    /// Carries a packet received from a logger to the handlers of its packet type.
    /// </summary>
    public class PacketBaseEventArgs<T> : EventArgs where T : PacketBase
    {
        public PacketBaseEventArgs(T source)
        {
            this.Source = source;
        }

        public T Source { get; private set; }
    }
}
