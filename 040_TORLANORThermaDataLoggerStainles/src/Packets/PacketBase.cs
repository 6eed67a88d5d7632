/*
 * Abstract base whose static PacketNo and PacketSize return 0; subclasses hide these with statics
 * of the same name and implement GetBytes.
 */
namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    public abstract class PacketBase
    {
        public static int PacketSize
        {
            get { return 0; }
        }

        public static int PacketNo
        {
            get { return 0; }
        }

        public abstract byte[] GetBytes();
    }
}
