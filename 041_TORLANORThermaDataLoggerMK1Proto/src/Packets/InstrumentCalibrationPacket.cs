/*
 * Decodes and encodes the instrument calibration packet, id 0x02, which holds a nominal
 * calibration flag, a factory calibration date, a 16-byte trim password and two 16-bit calibration
 * values for sensor 1. The byte constructor reads every field from the given offset and turns
 * erased-flash 0xDE bytes in the password into zeros before decoding. GetBytes builds a 28-byte
 * array filled with 0xDE and writes only the id and the zero-padded password, so the date, flag
 * and calibration values go out as 0xDE bytes. PacketInformation lists each field's offset, length
 * and name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    public class InstrumentCalibrationPacket : PacketBase
    {
        // Byte 0    ,Packet No, 1 byte
        // Bytes 1   ,Nominal Cal Flag, 1 byte
        // Bytes 2-3 ,Factory Calibration Date, 2 bytes
        // Bytes 4 - 19, Trim Password, 16 bytes
        // Bytes 20- 21, Calibration for Sensor 1 at 0'C, 2 bytes
        // Bytes 22- 23, Calibration for Sensor 1 at 50'C, 2 bytes
        // Bytes 24 - 63, spare, 39 bytes

        private static readonly int _packetNumberOffset = 0;
        private static readonly int _nominalCalOffset = 1;
        private static readonly int _factoryCalDateOffset = 2;
        private static readonly int _trimPasswordOffset = 4;
        private static readonly int _calLowOffest = 20;
        private static readonly int _calHighOffset = 22;
        private static readonly int _spareOffset = 24;

        /// <summary>
        /// Built from the offset fields above, which static initialization sets first because they
        /// come earlier in the file.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation = new List<PacketMemberMetaInformation>()
        {
            new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
            new PacketMemberMetaInformation(_nominalCalOffset, 1, "Nominal Cal Flag"),
            new PacketMemberMetaInformation(_factoryCalDateOffset, 2, "Factory Cal Date"),
            new PacketMemberMetaInformation(_trimPasswordOffset, 16, "Trim Password"),
            new PacketMemberMetaInformation(_calLowOffest, 2, "Cal Low"),
            new PacketMemberMetaInformation(_calHighOffset, 2, "Cal High"),
            new PacketMemberMetaInformation(_spareOffset, 39, "Spare")
        };

        public InstrumentCalibrationPacket()
        {
            Cal1_0_C = 0x00;
            Cal1_50_C = 0x00;
            FactoryCalDate = UtcDateTimeOrNotSpecified.NotSpecified;
            NominalCalFlag = 0x00;
            TrimPassword = string.Empty;
        }

        public InstrumentCalibrationPacket(byte[] source, int offset)
        {
            // The id check runs before any field is read; a wrong id throws
            // ArgumentOutOfRangeException naming the expected number.
            if (source[offset + _packetNumberOffset] != InstrumentCalibrationPacket.PacketNo)
            {
                throw new ArgumentOutOfRangeException(nameof(source), "Packet ID is not " + InstrumentCalibrationPacket.PacketNo.ToString());
            }
            FactoryCalDate = source.GetDateFromArray(offset + _factoryCalDateOffset);
            var localArray = new byte[16];
            Array.Copy(source, offset + _trimPasswordOffset, localArray, 0, 16);
            // handle the erased flash state
            for (int i = 0; i < 16; i++)
            {
                if (localArray[i] == 0xDE)
                {
                    localArray[i] = 0;
                }
            }
            // Trim(new char[1]) trims '\0' from both ends, so a password "AB" followed by fourteen
            // 0xDE bytes reads back as "AB".
            TrimPassword = System.Text.Encoding.UTF8.GetString(localArray, 0, 16).Trim(new char[1]);
            // BitConverter reads the two bytes in the platform's byte order, little-endian on
            // common hardware.
            this.Cal1_0_C = BitConverter.ToUInt16(source, offset + _calLowOffest);
            this.Cal1_50_C = BitConverter.ToUInt16(source, offset + _calHighOffset);
            this.NominalCalFlag = source[offset + _nominalCalOffset];
        }

        public override byte[] GetBytes()
        {
            // 0x1C is 28 bytes: the id, then bytes 1 to 27 preset to 0xDE, the erased-flash value
            // that the constructor maps back to zero.
            var bytes = new byte[0x1C];
            int count;
            bytes[0] = (byte)InstrumentCalibrationPacket.PacketNo;
            for (var i = 1; i < 28; i++)
            {
                bytes[i] = 0xDE;
            }
            var arrayTPW = System.Text.Encoding.UTF8.GetBytes(this.TrimPassword);
            count = arrayTPW.Length;
            // Passwords longer than 16 UTF-8 bytes are cut to their first 16 bytes.
            if (count > 16)
            {
                count = 16;
            }
            Array.Copy(arrayTPW, 0, bytes, _trimPasswordOffset, count);
            // Padding with zeros rather than 0xDE writes the whole password field; e.g. a 5-byte
            // password fills bytes 4 to 8 and zeros bytes 9 to 19.
            if (count < 16)
            {
                for (var i = count; i < 16; i++)
                {
                    bytes[i + _trimPasswordOffset] = 0;
                }
            }
            return bytes;
        }

        [Description("The trim password")]
        public string TrimPassword { get; set; }

        [Description("The factory calibration date")]
        public UtcDateTimeOrNotSpecified FactoryCalDate { get; private set; }

        [Description("The Cal value for Sensor 1 at 0")]
        public UInt16 Cal1_0_C { get; private set; }

        [Description("The Cal value for Sensor 1 at 50")]
        public UInt16 Cal1_50_C { get; private set; }

        [Description("The nominal cal flag")]
        public Byte NominalCalFlag { get; private set; }

        public static int PacketNo => 0x02;

        public static List<PacketMemberMetaInformation> PacketInformation => _packetInformation;
    }
}
