using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    /// <summary>
    ///     Live temperature packet, holding the current reading as 6 bytes starting at byte 2
    /// </summary>
    public class LiveTemperaturePacket : PacketBase
    {
        private static List<PacketMemberMetaInformation> _packetInformation;
        private static int _packetNumberOffset;
        private static int _SparePaddingByteOffset;
        private static int _CurrentReadingOffset;
        private static int _SpareOffset;

        /// <summary>
        /// Layout: packet number, one padding byte, a 6-byte reading at offset 2, then 55 spare
        /// bytes, for 63 bytes in total.
        /// </summary>
        static LiveTemperaturePacket()
        {
            _packetNumberOffset = 0;
            _SparePaddingByteOffset = _packetNumberOffset + 1;
            _CurrentReadingOffset = _SparePaddingByteOffset + 1;
            _SpareOffset = _CurrentReadingOffset + 6;

            _packetInformation = new List<PacketMemberMetaInformation>
            {
               new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
               new PacketMemberMetaInformation(_SparePaddingByteOffset, 1, "Spare"),
               new PacketMemberMetaInformation(_CurrentReadingOffset, 6, "Current Reading"),
               new PacketMemberMetaInformation(_SpareOffset, 55, "Spare")
           };
        }

        /// <summary>
        /// Only the first byte is checked. The padding and spare bytes are ignored, and the reading
        /// is decoded like a saved one.
        /// </summary>
        public LiveTemperaturePacket(byte[] source, int offset, TimeSpan tzOffset)
        {
            if (source[offset] != LiveTemperaturePacket.PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Wrong Packet Type");
            }
            CurrentReading = new SavedReading(source, offset + _CurrentReadingOffset, tzOffset);
            // that's it
        }

        public SavedReading CurrentReading { get; private set; }

        /// <summary>
        ///     Return the current state of the packet instance in binary form, suitable for sending to the instrument
        /// </summary>
        /// <returns>The content of the packet as a binary array</returns>
        public override byte[] GetBytes()
        {
            // This packet is only ever received, so it serialises to an empty array.
            return new byte[0];
        }

        public new static int PacketNo
        {
            get { return 0x05; }
        }

        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get
            {
                return _packetInformation;
            }
        }
    }
}
