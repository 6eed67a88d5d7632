/*
 * Builds a two-byte request: byte 0 is the fixed value 94 and byte 1 is the packet number passed
 * to the constructor.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    public class RequestInformationPacket : PacketBase
    {
        public RequestInformationPacket(byte value)
        {
            PacketToRequest = value;
        }

        public byte PacketToRequest { get; set; }

        public override byte[] GetBytes()
        {
            byte[] ret = new byte[2];
            ret[0] = 94;
            ret[1] = PacketToRequest;
            return ret;
        }



    }
}
