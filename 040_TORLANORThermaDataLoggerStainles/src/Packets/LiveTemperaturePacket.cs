/*
 * Parses a live reading from the logger. After checking the leading type byte against 5, it skips
 * a spare byte at offset 1 and builds one SavedReading from the 6 bytes at offset 2. The static
 * constructor sets the offsets and a shared metadata list that describes a 63-byte block whose
 * last 55 bytes are spare.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    public class LiveTemperaturePacket : PacketBase
    {
        public SavedReading CurrentReading { get; private set; }

        /// <summary>
        /// Packet information.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation;

        /// <summary>
        /// Offset for the packet number
        /// </summary>
        private static readonly int _packetNumberOffset;
        private static readonly int _SparePaddingByteOffset;
        private static readonly int _CurrentReadingOffset;
        private static readonly int _SpareOffset;

        static LiveTemperaturePacket()
        {
            _packetNumberOffset = 0;
            _SparePaddingByteOffset = 1;
            _CurrentReadingOffset = 2;
            // The reading occupies bytes 2 to 7, so the spare starts at 8, and 8 + 55 = 63.
            _SpareOffset = 8;


            _packetInformation = new List<PacketMemberMetaInformation>()
            {
                new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
                new PacketMemberMetaInformation(_SparePaddingByteOffset, 1, "Spare"),
                new PacketMemberMetaInformation(_CurrentReadingOffset, 6, "Current Reading"),
                new PacketMemberMetaInformation(_SpareOffset, 55, "Spare"),

            };
        }

        public LiveTemperaturePacket(Byte[] source, Int32 offset, TimeSpan tzOffset )
        {
            if (source[offset] != PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Wrong Packet Type");
            }

            // Only the reading is decoded; the constructor never reads the spare bytes.
            CurrentReading = new SavedReading(source, offset + _CurrentReadingOffset, tzOffset);
        }


        /// <summary>
        /// Returns a new zero-length array on each call.
        /// </summary>
        public override byte[] GetBytes()
        {
            return new byte[0];
        }

        public static int PacketNo
        {
            get { return 5; }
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
