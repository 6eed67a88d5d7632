using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    /// <summary>
    /// Defines a packet that tells the instrument to stop logging
    /// </summary>
    public class StopLoggingPacket : PacketBase
    {
        private static readonly int _packetNumberOffset;
        private static readonly int _StopLoggingOffset;
        private static readonly int _spareOffset;
        private static List<PacketMemberMetaInformation> _packetInformation;
        static StopLoggingPacket()
        {
            _packetNumberOffset = 0;
            _StopLoggingOffset = 1;
            _spareOffset = 2;
            // Layout table for display only; GetBytes writes the offsets directly.
            _packetInformation = new List<PacketMemberMetaInformation>
            {
                new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),    // Packet Number
                new PacketMemberMetaInformation(_StopLoggingOffset, 1, "Stop Logging"),    // Stop Logging bool
                new PacketMemberMetaInformation(_spareOffset, 9, "Spare")     // Spare!
            };
        }

        /// <summary>
        /// Gets a list of <see cref="PacketMemberMetaInformation"/>s describing this packet type
        /// </summary>
        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get => _packetInformation;
        }
        /// <summary>
        /// Gets the packet size of this packet type
        /// </summary>
        public static int PacketSize
        {
            get => 63;
        }

        /// <summary>
        /// Gets the unique packet number for this packet type
        /// </summary>
        public static int PacketNo
        {
            get => 0x0b;
        }

        /// <summary>
        /// Gets this packet type as a byte array
        /// </summary>
        /// <returns>The current packet instance in a byte array</returns>
        public override byte[] GetBytes()
        {
            // All 63 bytes are zero apart from the packet number and the flag, so the spare region
            // is always sent as zeros.
            byte[] result = new byte[PacketSize];
            result[_packetNumberOffset] = (byte)PacketNo;
            // The stop flag is always set; this packet has no form that leaves it clear.
            result[_StopLoggingOffset] = 0x01;
            return result;
        }
    }
}
