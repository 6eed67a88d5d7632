/*
 * Parses a 63-byte block from the logger into a memory location and ten fixed-size saved readings.
 * The static constructor fixes each field's byte offset and builds a shared list describing the
 * layout. The instance constructor checks the leading type byte, then reads each field at the
 * caller's offset plus its fixed offset, passing the time zone offset on to every reading. Last,
 * it counts how many readings have their WasSerialisedFromBytesAndHasNotUsedPattern flag clear.
 * Every property has a private setter, so only the constructor fills them.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    /// <summary>
    /// Declares its own static PacketNo and PacketInformation. Static members are hidden, not
    /// overridden, so callers must name this class to get 7.
    /// </summary>
    public class DownloadedDataPacket : PacketBase
    {
        /// <summary>
        /// Ranges from 0 to 10 and is set only by the constructor's final counting pass.
        /// </summary>
        public Byte NumberOfValidEntries { get; private set; }
        /// <summary>
        /// Two bytes at offset 1, decoded by BitConverter in the platform's byte order.
        /// </summary>
        public UInt16 MemoryLocation { get; private set; }
        /// <summary>
        /// The ten pigeon holes sit back to back in this order, 6 bytes each.
        /// </summary>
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
        /// Packet information.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation;

        /// <summary>
        /// Offset for the packet number
        /// </summary>
        private static readonly int _packetNumberOffset;
        /// <summary>
        /// Each reading offset is 3 + 6 × (n − 1); for example, hole 4 is at 3 + 18 = 21.
        /// </summary>
        private static readonly int _MemoryLocationOffset;
        private static readonly int _ReadingPigonHole1Offset;
        private static readonly int _ReadingPigonHole2Offset;
        private static readonly int _ReadingPigonHole3Offset;
        private static readonly int _ReadingPigonHole4Offset;
        private static readonly int _ReadingPigonHole5Offset;
        private static readonly int _ReadingPigonHole6Offset;
        private static readonly int _ReadingPigonHole7Offset;
        private static readonly int _ReadingPigonHole8Offset;
        private static readonly int _ReadingPigonHole9Offset;
        private static readonly int _ReadingPigonHole10Offset;

        /// <summary>
        /// Runs once before the class is first used, so the offsets and metadata are ready before
        /// any instance constructor reads them.
        /// </summary>
        static DownloadedDataPacket()
        {
            _packetNumberOffset = 0;
            _MemoryLocationOffset = 1;
            _ReadingPigonHole1Offset = 3;
            _ReadingPigonHole2Offset = 9;
            _ReadingPigonHole3Offset = 15;
            _ReadingPigonHole4Offset = 21;
            _ReadingPigonHole5Offset = 27;
            _ReadingPigonHole6Offset = 33;
            _ReadingPigonHole7Offset = 39;
            _ReadingPigonHole8Offset = 45;
            _ReadingPigonHole9Offset = 51;
            // Hole 10 spans bytes 57 to 62, so a full block needs 63 bytes counted from the start
            // offset.
            _ReadingPigonHole10Offset = 57;


            // The parsing code does not use this list; it describes the layout to callers.
            // PacketInformation returns this same instance every time, so changes made through it
            // are seen everywhere.
            _packetInformation = new List<PacketMemberMetaInformation>()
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
                new PacketMemberMetaInformation(_ReadingPigonHole10Offset, 6, "Saved Reading Pigeon Hole 10"),

            };
        }


        /// <summary>
        /// offset is the index of the packet-number byte within source, and every field offset is
        /// added to it.
        /// </summary>
        public DownloadedDataPacket(Byte[] source, Int32 offset, TimeSpan tzOffset)
        {
            // source[offset] is the packet-number byte because _packetNumberOffset is 0. Any value
            // other than 7 throws before a property is set, and an offset outside the array throws
            // IndexOutOfRangeException here.
            if (source[offset] != PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Wrong Packet Type");
            }

            MemoryLocation = BitConverter.ToUInt16(source, offset + _MemoryLocationOffset);

            // Each reading is built from its own 6-byte slice. SavedReading decides how those
            // bytes and tzOffset become a reading.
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


            // Adds one for each hole whose flag is false, so the total never exceeds 10. The holes
            // are checked independently: for example, flags false in holes 01, 02 and 07 and true
            // elsewhere give 3.
            NumberOfValidEntries = 0;

            if (!SavedReading_InPigeonHole01.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }

            if (!SavedReading_InPigeonHole02.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }

            if (!SavedReading_InPigeonHole03.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }

            if (!SavedReading_InPigeonHole04.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }

            if (!SavedReading_InPigeonHole05.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }

            if (!SavedReading_InPigeonHole06.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }

            if (!SavedReading_InPigeonHole07.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }


            if (!SavedReading_InPigeonHole08.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }


            if (!SavedReading_InPigeonHole09.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }


            if (!SavedReading_InPigeonHole10.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
        }

        /// <summary>
        /// Returns a new zero-length array on each call; this class only parses incoming bytes.
        /// </summary>
        public override byte[] GetBytes()
        {
            return new byte[0];
        }

        /// <summary>
        /// The constructor's type check binds to this value, 7, not to PacketBase.PacketNo.
        /// </summary>
        public static int PacketNo
        {
            get { return 7; }
        }

        /// <summary>
        /// Returns the list instance built in the static constructor.
        /// </summary>
        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get
            {
                return _packetInformation;
            }
        }
    }
}
