/*
 * Builds a two-byte request: a fixed leading byte of 94, then the number of the packet being
 * requested.
 */
using System;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    public class RequestInformationPacket : PacketBase
    {
        public RequestInformationPacket(Byte value)
        {
            PacketToRequest = value;
        }
        public Byte PacketToRequest { get; set; }

        public override byte[] GetBytes()
        {
            return new byte[] { 94, PacketToRequest };
        }
    }
}
