/*
 * Builds the outgoing production packet, which identifies a logger by manufacturer, product code
 * and serial number. The parameterless constructor seeds all three properties. GetBytes then
 * writes packet number 0x06 and those properties at the offsets that the static PacketInformation
 * table also lists by length and name. The constructor that takes a byte array throws
 * NotSupportedException.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using System;
using System.Collections.Generic;
using System.Text;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    public class ProductionPacket : PacketBase
    {
        private static readonly int _packetNumberOffset = 0;
        private static readonly int _ManufacturerOffset = 1;
        private static readonly int _ProductCodeOffset = 2;
        private static readonly int _serialNumberOffset = 8;
        private static readonly int _spareOffset = 12;

        /// <summary>
        /// Each entry reuses the offset fields above, so the table and GetBytes name the same
        /// positions.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation = new List<PacketMemberMetaInformation>
        {
            new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
            new PacketMemberMetaInformation(_ManufacturerOffset, 1, "Manufacturer"),
            new PacketMemberMetaInformation(_ProductCodeOffset, 6, "Product Code"),
            new PacketMemberMetaInformation(_serialNumberOffset, 4, "Serial Number"),
            new PacketMemberMetaInformation(_spareOffset, 51, "Spare")
        };



        public ProductionPacket(byte[] source, int offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Every instance starts with the TORLANOR manufacturer and fixed product code and serial;
        /// callers overwrite the properties before sending.
        /// </summary>
        public ProductionPacket()
        {
            Manufacturer = InstrumentManufacturerEnum.TORLANOR;
            ProductCode = new TORLANORProductCode("292-601");
            SerialNumber = new SerialNumber("D18070926");
        }

        public InstrumentManufacturerEnum Manufacturer { get; set; }
        public TORLANORProductCode ProductCode { get; set; }
        public SerialNumber SerialNumber { get; set; }

        public static int PacketNo
        {
            // GetBytes writes this value into byte 0 of the buffer.
            get { return 0x06; }
        }

        public override byte[] GetBytes()
        {
            // A new array starts zeroed, so every byte not written below is sent as zero.
            byte[] ret = new byte[20];
            ret[_packetNumberOffset] = (byte)PacketNo;
            ret[_ManufacturerOffset] = (byte)Manufacturer;
            // The code is ASCII-encoded and cut to the six bytes the field holds. For example,
            // "292-601" encodes to seven bytes, so only the first six are copied. A shorter code
            // leaves the rest of the field zero.
            byte[] codeString = Encoding.ASCII.GetBytes(this.ProductCode.Code);
            int lengthToCopy = codeString.Length;
            if (lengthToCopy > 6) { lengthToCopy = 6; }
            Array.Copy(codeString, 0, ret, _ProductCodeOffset, lengthToCopy);
            // SerialNumber writes its own bytes into the buffer, starting at offset 8.
            this.SerialNumber.ExportToArray(ret, _serialNumberOffset);
            return ret;
        }

        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get { return _packetInformation; }
        }

    }

}
