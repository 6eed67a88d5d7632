/*
 * Parses a fixed layout of one packet-number byte, a two-byte memory location and ten six-byte
 * saved readings out of a received byte array. The static constructor works out every field offset
 * once and records them in PacketInformation. The instance constructor adds the caller's start
 * offset to each of those offsets and hands each six-byte slice, with the time zone offset, to
 * SavedReading. It then counts how many slots report their flag as false. All properties have
 * private setters, so an instance does not change after construction.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    /// <summary>
    ///     Downloaded data packet, holding a memory location and up to 10 saved readings of 6 bytes each
    /// </summary>
    public class DownloadedDataPacket : PacketBase
    {
        /// <summary>
        /// Offset, length and label of each field, built once by the static constructor and shared
        /// by all instances, for code that describes the packet layout.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation;
        private static int _packetNumberOffset;
        private static int _MemoryLocationOffset;
        private static int _ReadingPigonHole1Offset;
        private static int _ReadingPigonHole2Offset;
        private static int _ReadingPigonHole3Offset;
        private static int _ReadingPigonHole4Offset;
        private static int _ReadingPigonHole5Offset;
        private static int _ReadingPigonHole6Offset;
        private static int _ReadingPigonHole7Offset;
        private static int _ReadingPigonHole8Offset;
        private static int _ReadingPigonHole9Offset;
        private static int _ReadingPigonHole10Offset;

        /// <summary>
        /// Offsets chain from the previous field plus its length: packet number 0, memory location
        /// 1, slots at 3, 9, 15, 21, 27, 33, 39, 45, 51 and 57, so the last slot ends at byte 63
        /// relative to the packet start.
        /// </summary>
        static DownloadedDataPacket()
        {
            _packetNumberOffset = 0;
            _MemoryLocationOffset = _packetNumberOffset + 1;
            _ReadingPigonHole1Offset = _MemoryLocationOffset + 2;
            _ReadingPigonHole2Offset = _ReadingPigonHole1Offset + 6;
            _ReadingPigonHole3Offset = _ReadingPigonHole2Offset + 6;
            _ReadingPigonHole4Offset = _ReadingPigonHole3Offset + 6;
            _ReadingPigonHole5Offset = _ReadingPigonHole4Offset + 6;
            _ReadingPigonHole6Offset = _ReadingPigonHole5Offset + 6;
            _ReadingPigonHole7Offset = _ReadingPigonHole6Offset + 6;
            _ReadingPigonHole8Offset = _ReadingPigonHole7Offset + 6;
            _ReadingPigonHole9Offset = _ReadingPigonHole8Offset + 6;
            _ReadingPigonHole10Offset = _ReadingPigonHole9Offset + 6;

            // The lengths here must match the increments used above; changing one without the
            // other makes PacketInformation disagree with what the instance constructor reads.
            _packetInformation = new List<PacketMemberMetaInformation>
            {
               new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
               new PacketMemberMetaInformation(_MemoryLocationOffset, 2, "Memory Location"),
               new PacketMemberMetaInformation(_ReadingPigonHole1Offset, 6, "Saved Reading Pigeon Hole 1"),
               new PacketMemberMetaInformation(_ReadingPigonHole2Offset, 6, "Saved Reading Pigeon Hole 2"),
               new PacketMemberMetaInformation(_ReadingPigonHole3Offset, 6, "Saved Reading Pigeon Hole 3"),
               new PacketMemberMetaInformation(_ReadingPigonHole4Offset, 6, "Saved Reading Pigeon Hole 4"),
               new PacketMemberMetaInformation(_ReadingPigonHole5Offset, 6, "Saved Reading Pigeon Hole 5"),
               new PacketMemberMetaInformation(_ReadingPigonHole6Offset, 6, "Saved Reading Pigeon Hole 6"),
               new PacketMemberMetaInformation(_ReadingPigonHole7Offset, 6, "Saved Reading Pigeon Hole 7"),
               new PacketMemberMetaInformation(_ReadingPigonHole8Offset, 6, "Saved Reading Pigeon Hole 8"),
               new PacketMemberMetaInformation(_ReadingPigonHole9Offset, 6, "Saved Reading Pigeon Hole 9"),
               new PacketMemberMetaInformation(_ReadingPigonHole10Offset, 6, "Saved Reading Pigeon Hole 10")
           };
        }

        /// <summary>
        /// source must hold at least offset + 63 bytes, otherwise the indexer or BitConverter
        /// throws; tzOffset is passed unchanged to every SavedReading.
        /// </summary>
        public DownloadedDataPacket(byte[] source, int offset, TimeSpan tzOffset)
        {
            // Only the first byte is checked; it must equal 7, this class's PacketNo, or an
            // ArgumentOutOfRangeException is thrown before any other field is read.
            if (source[offset] != DownloadedDataPacket.PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Wrong Packet Type");
            }

            // BitConverter reads the two bytes at offset + 1 in the machine's native byte order,
            // which is little-endian on common .NET platforms, so bytes 0x34 0x12 give 0x1234.
            MemoryLocation = BitConverter.ToUInt16(source, offset + _MemoryLocationOffset);
            // Each slot is parsed on its own six-byte slice; an exception from any SavedReading
            // constructor propagates, and no packet instance is produced.
            SavedReading_InPigeonHole01 = new SavedReading(source, offset + _ReadingPigonHole1Offset, tzOffset);
            SavedReading_InPigeonHole02 = new SavedReading(source, offset + _ReadingPigonHole2Offset, tzOffset);
            SavedReading_InPigeonHole03 = new SavedReading(source, offset + _ReadingPigonHole3Offset, tzOffset);
            SavedReading_InPigeonHole04 = new SavedReading(source, offset + _ReadingPigonHole4Offset, tzOffset);
            SavedReading_InPigeonHole05 = new SavedReading(source, offset + _ReadingPigonHole5Offset, tzOffset);
            SavedReading_InPigeonHole06 = new SavedReading(source, offset + _ReadingPigonHole6Offset, tzOffset);
            SavedReading_InPigeonHole07 = new SavedReading(source, offset + _ReadingPigonHole7Offset, tzOffset);
            SavedReading_InPigeonHole08 = new SavedReading(source, offset + _ReadingPigonHole8Offset, tzOffset);
            SavedReading_InPigeonHole09 = new SavedReading(source, offset + _ReadingPigonHole9Offset, tzOffset);
            SavedReading_InPigeonHole10 = new SavedReading(source, offset + _ReadingPigonHole10Offset, tzOffset);
            // The count tallies slots whose flag is false regardless of position: if slots 1, 2
            // and 5 are false and the rest true, the result is 3 even though slots 3 and 4 lie
            // between them. The maximum is 10, so a byte is enough.
            NumberOfValidEntries = 0;
            if (SavedReading_InPigeonHole01.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole02.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole03.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole04.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole05.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole06.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole07.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole08.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole09.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
            if (SavedReading_InPigeonHole10.WasSerialisedFromBytesAndHasNotUsedPattern == false) NumberOfValidEntries++;
        }

        public byte NumberOfValidEntries { get; private set; }

        public UInt16 MemoryLocation { get; private set; }

        public SavedReading SavedReading_InPigeonHole01 { get; private set; }

        public SavedReading SavedReading_InPigeonHole02 { get; private set; }

        public SavedReading SavedReading_InPigeonHole03 { get; private set; }

        public SavedReading SavedReading_InPigeonHole04 { get; private set; }

        public SavedReading SavedReading_InPigeonHole05 { get; private set; }

        public SavedReading SavedReading_InPigeonHole06 { get; private set; }

        public SavedReading SavedReading_InPigeonHole07 { get; private set; }

        public SavedReading SavedReading_InPigeonHole08 { get; private set; }

        public SavedReading SavedReading_InPigeonHole09 { get; private set; }

        public SavedReading SavedReading_InPigeonHole10 { get; private set; }

        /// <summary>
        ///     Return the current state of the packet instance in binary form, suitable for sending to the instrument
        /// </summary>
        /// <returns>The content of the packet as a binary array</returns>
        public override byte[] GetBytes()
        {
            return new byte[0];
        }

        /// <summary>
        /// Hides PacketBase.PacketNo rather than overriding it, because static members cannot be
        /// virtual; callers must name DownloadedDataPacket.PacketNo, since PacketBase.PacketNo
        /// returns 0.
        /// </summary>
        public new static int PacketNo
        {
            get { return 0x07; }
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
