/*
 * Encodes and decodes a packet that carries up to 19 saved readings from the logger's memory. The
 * readings are preceded by a two-byte index that tells which stored reading the first slot holds.
 * The byte-array constructor reads every slot but keeps only those that are not entirely 0xFF, so
 * Readings can be shorter than 19. The internal size constructor and AddReading let other code in
 * the assembly fill a fixed number of slots by position. GetBytes then writes the readings back in
 * list order from slot 0.
 */
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
    public class DataTransferPacket : PacketBase
    {
        /// <summary>
        /// Byte 0 is the packet number, bytes 1–2 hold the first-reading index, and slot i starts
        /// at 3 + 13i, so slot 18 begins at 237 and ends at byte 249. The parsing and writing loops
        /// compute positions from SavedReading.SavedReadingSize instead, so they match these named
        /// offsets only while that size is 13.
        /// </summary>
        private static int _IndexOfFirstReadingInPacketOffset = 1;
        private static int _SavedReadingIPlus0Offset = 3;
        private static int _SavedReadingIPlus1Offset = 16;
        private static int _SavedReadingIPlus2Offset = 29;
        private static int _SavedReadingIPlus3Offset = 42;
        private static int _SavedReadingIPlus4Offset = 55;
        private static int _SavedReadingIPlus5Offset = 68;
        private static int _SavedReadingIPlus6Offset = 81;
        private static int _SavedReadingIPlus7Offset = 94;
        private static int _SavedReadingIPlus8Offset = 107;
        private static int _SavedReadingIPlus9Offset = 120;
        private static int _SavedReadingIPlus10Offset = 133;
        private static int _SavedReadingIPlus11Offset = 146;
        private static int _SavedReadingIPlus12Offset = 159;
        private static int _SavedReadingIPlus13Offset = 172;
        private static int _SavedReadingIPlus14Offset = 185;
        private static int _SavedReadingIPlus15Offset = 198;
        private static int _SavedReadingIPlus16Offset = 211;
        private static int _SavedReadingIPlus17Offset = 224;
        private static int _SavedReadingIPlus18Offset = 237;

        /// <summary>
        /// Field layout used for display, shared by every instance and filled once by the static
        /// constructor.
        /// </summary>
        public static List<PacketMemberMetaInformation> PacketInformation =
            new List<PacketMemberMetaInformation>();

        private List<SavedReading> savedReadings = new List<SavedReading>();

        static DataTransferPacket()
        {
            AddMetaInformation(PacketInformation, _PacketNumberOffset, "Packet Number", sizeof (byte));
            AddMetaInformation(PacketInformation, _IndexOfFirstReadingInPacketOffset, "Index of First Reading",
                sizeof (short));
            AddMetaInformation(PacketInformation, _SavedReadingIPlus0Offset, "Saved Reading i+0",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus1Offset, "Saved Reading i+1",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus2Offset, "Saved Reading i+2",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus3Offset, "Saved Reading i+3",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus4Offset, "Saved Reading i+4",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus5Offset, "Saved Reading i+5",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus6Offset, "Saved Reading i+6",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus7Offset, "Saved Reading i+7",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus8Offset, "Saved Reading i+8",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus9Offset, "Saved Reading i+9",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus10Offset, "Saved Reading i+10",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus11Offset, "Saved Reading i+11",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus12Offset, "Saved Reading i+12",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus13Offset, "Saved Reading i+13",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus14Offset, "Saved Reading i+14",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus15Offset, "Saved Reading i+15",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus16Offset, "Saved Reading i+16",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus17Offset, "Saved Reading i+17",
                SavedReading.SavedReadingSize);
            AddMetaInformation(PacketInformation, _SavedReadingIPlus18Offset, "Saved Reading i+18",
                SavedReading.SavedReadingSize);
        }

        /// <summary>
        /// Pre-fills size default readings so that AddReading can assign by index. An index at or
        /// beyond size makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        internal DataTransferPacket(int size)
        {
            for (var i = 0; i < size; i++)
            {
                savedReadings.Add(new SavedReading());
            }
        }

        public DataTransferPacket(byte[] source, int offset) : base(source, offset)
        {
            // BitConverter reads the two bytes in the host machine's byte order, the same order
            // GetBytes uses to write them.
            IndexOfFirstReading = BitConverter.ToUInt16(source,
                offset + _IndexOfFirstReadingInPacketOffset);

            savedReadings = new List<SavedReading>();

            for (var i = 0; i < 19; i++)
            {
                // Blank slots (every byte 0xFF) are dropped rather than kept, so list positions
                // shift. If slot 2 is blank and slot 3 holds data, Readings[2] is slot 3's
                // reading.
                if (
                    !IsNotValidReadingPattern(source,
                        offset + _SavedReadingIPlus0Offset + i*SavedReading.SavedReadingSize))
                    savedReadings.Add(new SavedReading(source,
                        offset + _SavedReadingIPlus0Offset + i*SavedReading.SavedReadingSize));
            }
        }

        /// <summary>
        /// Returns true only when all SavedReadingSize bytes starting at v are 0xFF. The first byte
        /// with any other value ends the scan with false.
        /// </summary>
        private static bool IsNotValidReadingPattern(byte[] source, int v)
        {
            for (var i = 0; i < SavedReading.SavedReadingSize; i++)
            {
                if (source[v + i] != 0xFF) return false;
            }

            return true;
        }

        public override uint PacketSize => PacketSizes.SavedReadingsPacket;

        public override byte PacketNo => PacketNumbers.SavedReadingsPacket;

        /// <summary>
        /// Readings and ReadingsForPropertyGrid return the same list instance. Changes made through
        /// the property-grid list therefore show up in Readings and in GetBytes.
        /// </summary>
        public IReadOnlyList<SavedReading> Readings => savedReadings;

        //used by the propertyGridControl to display the readings on the datalogger
        public List<SavedReading> ReadingsForPropertyGrid => savedReadings;

        /// <summary>
        /// Stored as int but written as ushort, so values outside 0–65535 wrap: 65536 encodes as 0
        /// and -1 as 65535.
        /// </summary>
        public int IndexOfFirstReading { get; set; }

        /// <summary>
        /// Writes the readings contiguously from slot 0 in list order. Slots past Readings.Count
        /// keep the zero bytes of the new array, so blank slots dropped while parsing come back as
        /// zeros, not 0xFF.
        /// </summary>
        public override byte[] GetBytes()
        {
            var returnValue = new byte[PacketSize];
            returnValue[_PacketNumberOffset] = PacketNo;
            Array.Copy(BitConverter.GetBytes((ushort) IndexOfFirstReading), 0,
                returnValue, _IndexOfFirstReadingInPacketOffset, sizeof (ushort));
            for (var i = 0; i < Readings.Count; i++)
            {
                Array.Copy(Readings[i].GetBytes(), 0,
                    returnValue, _SavedReadingIPlus0Offset + i*SavedReading.SavedReadingSize,
                    SavedReading.SavedReadingSize);
            }
            return returnValue;
        }

        /// <summary>
        /// Replaces the reading at the given list position. The list must already hold that many
        /// entries, as created by the size constructor.
        /// </summary>
        internal void AddReading(int offset, SavedReading savedReading)
        {
            savedReadings[offset] = savedReading;
        }
    }
}
