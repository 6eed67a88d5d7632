/*
 * Root of the packet types: subclasses serialise through GetBytes and hide the static PacketNo,
 * which is 0 here.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    public abstract class PacketBase
    {
        public abstract byte[] GetBytes();

        public static int PacketSize
        {
            get { return 0; }
        }

        public static int PacketNo
        {
            get { return 0; }
        }
    }
}
