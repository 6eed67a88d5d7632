/*
 * Builds the production block sent to the logger: packet number 6, a manufacturer byte, a product
 * code of up to 6 ASCII bytes and a serial number. The parameterless constructor fills in default
 * values. GetBytes writes them into a 20-byte array at offsets fixed by the static constructor.
 * The byte-array constructor throws NotSupportedException, so instances come only from the
 * parameterless one.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using System;
using System.Collections.Generic;
using System.Text;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    public class ProductionPacket : PacketBase
    {
        /// <summary>
        /// Offset for the packet number
        /// </summary>
        private static readonly int _packetNumberOffset;
        /// <summary>
        /// Offset for the Manufacturer
        /// </summary>
        private static readonly int _ManufacturerOffset;
        /// <summary>
        /// Offset for the ProductCode
        /// </summary>
        private static readonly int _ProductCodeOffset;
        /// <summary>
        /// Offset for the SeriialNumber
        /// </summary>
        private static readonly int _serialNumberOffset;
        /// <summary>
        /// Offset for the Spare
        /// </summary>
        private static readonly int _spareOffset;
        /// <summary>
        /// Packet information.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation;

        public static int PacketNo
        {
            get { return 6; }
        }

        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get
            {
                return _packetInformation;
            }
        }


        static ProductionPacket()
        {
            _packetNumberOffset = 0;
            _ManufacturerOffset = 1;
            _ProductCodeOffset = 2;
            _serialNumberOffset = 8;
            // The serial number starts at byte 8; the metadata then lists 51 spare bytes from byte
            // 12.
            _spareOffset = 12;

            
            // Describes the layout to callers; GetBytes uses only the offset fields.
            _packetInformation = new List<PacketMemberMetaInformation>()
            {
                new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
                new PacketMemberMetaInformation(_ManufacturerOffset, 1, "Manufacturer"),
                new PacketMemberMetaInformation(_ProductCodeOffset, 6, "Product Code"),
                new PacketMemberMetaInformation(_serialNumberOffset, 4, "Serial Number"),
                new PacketMemberMetaInformation(_spareOffset, 51, "Spare"),
            };


        }

        /// <summary>
        /// Default values; the serial number string is passed unchanged to SerialNumber.
        /// </summary>
        public ProductionPacket()
        {
            Manufacturer = InstrumentManufacturerEnum.TORLANOR;
            ProductCode = new TORLANORProductCode("292-601");
            SerialNumber = new SerialNumber("D18070926");
        }

        public ProductionPacket(byte[] source, int offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the manufacturer
        /// </summary>
        public InstrumentManufacturerEnum Manufacturer { get; set; }

        /// <summary>
        /// Gets the product code
        /// </summary>
        public TORLANORProductCode ProductCode
        {
            get; set;
        }

        /// <summary>
        /// Gets the serial number
        /// </summary>
        public SerialNumber SerialNumber
        {
            get; set;
        }

        public override byte[] GetBytes()
        {
            // Bytes not written below stay zero.
            byte[] result = new byte[20];
            result[_packetNumberOffset] = (byte)PacketNo;
            result[_ManufacturerOffset] = (byte)Manufacturer;

            // Encoding.ASCII gives one byte per character; the default code "292-601" yields 7
            // bytes.
            var productCodeBytes = System.Text.Encoding.ASCII.GetBytes(ProductCode.Code);

            int count = productCodeBytes.Length;

            // Limits the copy to the 6-byte field, so the 7-byte default code writes only its
            // first 6 bytes, at 2 to 7. Shorter codes leave the remaining bytes zero.
            if (count > 6)
            {
                count = 6;
            }

            Array.Copy(productCodeBytes, 0, result, _ProductCodeOffset, count);

            // SerialNumber decides how many bytes it writes from offset 8. If ProductCode or
            // SerialNumber is null, this method throws NullReferenceException.
            SerialNumber.ExportToArray(result, _serialNumberOffset);

            return result;
        }
    }
}
