using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    /// <summary>
    /// Class to represent the information we have for our packet type
    /// </summary>
    public class DownloadedBufferPacket : PacketBase
    {
        #region Private Members
        /// <summary>
        /// Packet Information Private Member
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation;

        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the Packet Number buffer region.
        /// </summary>
        private static readonly int _packetNumberOffset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the Memory Location buffer region.
        /// </summary>
        private static readonly int _MemoryLocationOffset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 1 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole1Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 2 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole2Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 3 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole3Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 4 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole4Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 5 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole5Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 6 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole6Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 7 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole7Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 8 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole8Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 9 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole9Offset;
        
        /// <summary>
        /// Private Member to contain the value of the constant for the
        /// Offset for the pigeon hole 10 saved reading buffer region.
        /// </summary>
        private static readonly int _ReadingPigonHole10Offset;
        
        #endregion

        /// <summary>
        /// Initializes static members of the <see cref="DownloadedBufferPacket"/> class.
        /// </summary>
        static DownloadedBufferPacket()
        {
            //Populate the Constants
            _packetNumberOffset = 0;
            // The layout is 1-byte packet number, 2-byte memory location, then ten 6-byte slots
            // starting at offset 3, which makes 63 bytes.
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
            _ReadingPigonHole10Offset = 57;
            
            // This list describes offsets relative to the start of the packet, not relative to the
            // offset argument.
            _packetInformation = new List<PacketMemberMetaInformation>
                                     {
                                            new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),        // 0x 0C - Packet Type identifier
                                            new PacketMemberMetaInformation(_MemoryLocationOffset, 2, "Memory Location"),   

                                         new PacketMemberMetaInformation(_ReadingPigonHole1Offset + 0 , 6 , "Saved Reading Pigeon Hole 1"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole2Offset + 0 , 6 , "Saved Reading Pigeon Hole 2"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole3Offset + 0 , 6 , "Saved Reading Pigeon Hole 3"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole4Offset + 0 , 6 , "Saved Reading Pigeon Hole 4"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole5Offset + 0 , 6 , "Saved Reading Pigeon Hole 5"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole6Offset + 0 , 6 , "Saved Reading Pigeon Hole 6"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole7Offset + 0 , 6 , "Saved Reading Pigeon Hole 7"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole8Offset + 0 , 6 , "Saved Reading Pigeon Hole 8"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole9Offset + 0 , 6 , "Saved Reading Pigeon Hole 9"),
                                         new PacketMemberMetaInformation(_ReadingPigonHole10Offset + 0 , 6 , "Saved Reading Pigeon Hole 10"),
                                     };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadedBufferPacket"/> class.
        /// </summary>
        /// <param name="source">Source buffer.</param>
        /// <param name="offset">Offset in buffer.</param>
        /// <param name="tzOffset">The UTC Offset for the timezone.</param>
        public DownloadedBufferPacket(byte[] source, int offset, TimeSpan tzOffset)
        {
            // There is no length check, so source must hold 63 bytes from offset onward or
            // indexing throws.
            if (source[offset] != DownloadedBufferPacket.PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Wrong Packet Type");
            }

            // The memory location is read in host byte order by BitConverter.
            MemoryLocation = BitConverter.ToUInt16(source, offset + _MemoryLocationOffset);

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
            
            // Only slots marked unused by all six 0xFF bytes are left out of the count. Error
            // readings still count as valid entries.
            NumberOfValidEntries = 0;
            if (!this.SavedReading_InPigeonHole01.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole02.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole03.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole04.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole05.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole06.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole07.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole08.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole09.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
            if (!this.SavedReading_InPigeonHole10.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                NumberOfValidEntries++;
            }
		}
        #region Getter Properties

        /// <summary>
        /// Gets the number of valid entries within the downloaded buffer.
        /// </summary>
        public byte NumberOfValidEntries { get; private set; }

        /// <summary>
        /// Gets the address of the reading within the memory of the device
        /// </summary>
        public UInt16 MemoryLocation { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 01 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole01 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 02 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole02 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 03 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole03 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 04 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole04 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 05 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole05 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 06 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole06 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 07 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole07 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 08 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole08 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 09 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole09 { get; private set; }

        /// <summary>
        /// Gets the pigeon hole 10 date / time and temp snaphot.
        /// </summary>
        public SavedReading SavedReading_InPigeonHole10 { get; private set; }

        #endregion

        /// <summary>
        /// Method to serialize the contents of this packet along with the header
        /// data into a buffer.
        /// </summary>
        /// <returns>
        /// Buffer that represents this instance and header data.
        /// </returns>
        public override byte[] GetBytes()
        {
            // Serialisation is not supported for this type. An empty array is always returned.
            return new byte[0];
        }

        /// <summary>
        /// Gets the packet number.
        /// </summary>
        public static int PacketNo
        {
            get 
            { 
                return 0x0C;
            }
        }

        /// <summary>
        /// Gets a list of Packet Meta data information.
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
