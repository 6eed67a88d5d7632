using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    /// <summary>
    /// Defines a packet that hold calibration data
    /// </summary>
    public class InstrumentCalibrationPacket : PacketBase
    {
        private static List<PacketMemberMetaInformation> _packetInformation;
        private static readonly int _packetNumberOffset;
        private static readonly int _nominalCalOffset;
        private static readonly int _factoryCalDateOffset;
        private static readonly int _trimPasswordOffset;
        private static readonly int _calLowOffest;
        private static readonly int _calHighOffset;
        private static readonly int _spareOffset;
        static InstrumentCalibrationPacket()
        {
            _packetNumberOffset = 0;
            _nominalCalOffset = 1;
            _factoryCalDateOffset = 2;
            _trimPasswordOffset = 4;
            _calLowOffest = 20;
            _calHighOffset = 22;
            _spareOffset = 24;
            // Offsets with sizes: 0 packet number (1), 1 flag (1), 2 date (2), 4 password (16), 20
            // and 22 cal values (2 each), 24 spare.
            _packetInformation = new List<PacketMemberMetaInformation>
            {
                new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),    // Packet Number
                new PacketMemberMetaInformation(_nominalCalOffset, 1, "Nominal Cal Flag"),    // Nominal cal flag
                new PacketMemberMetaInformation(_factoryCalDateOffset, 2, "Factory Cal Date"),    // Factory Cal Date
                new PacketMemberMetaInformation(_trimPasswordOffset, 16, "Trim Password"),    // TrimPassword
                new PacketMemberMetaInformation(_calLowOffest, 2, "Cal Low"),    // Cal Low  (Sensor 1)
                new PacketMemberMetaInformation(_calHighOffset, 2, "Cal High"),    // Cal High (Sensor 1)
                new PacketMemberMetaInformation(_spareOffset, 39, "Spare")     // Spare!
            };
        }

        /// <summary>
        /// Creates a default instance
        /// </summary>
        public InstrumentCalibrationPacket()
        {
            Cal1_0_C = 0;
            Cal1_50_C = 0;
            FactoryCalDate = UtcDateTimeOrNotSpecified.NotSpecified;
            NominalCalFlag = 0;
            TrimPassword = string.Empty;
        }

        /// <summary>
        /// Creates an instance of this packet from the source array provided at the offset provided
        /// </summary>
        /// <param name="source">The byte array containing the packet bytes</param>
        /// <param name="offset">The offset into the source array where the packet starts</param>
        public InstrumentCalibrationPacket(byte[] source, int offset)
        {
            // Check the packet number
            if (source[offset + _packetNumberOffset] != PacketNo)
            {
                // Read must start at the packet number; a mismatch throws before any field is
                // decoded.
                throw new ArgumentOutOfRangeException(nameof(source), "Packet ID is not " + PacketNo);
            }

            FactoryCalDate = source.GetDateFromArray(offset + _factoryCalDateOffset);

            byte[] trimBytes = new byte[16];
            Array.Copy(source, offset + _trimPasswordOffset, trimBytes, 0, 16);
            for (int s = 0; s < 16; s++)
            {
                // 0xde is the filler GetBytes writes into unused bytes, so it is turned into zero
                // here and removed by the trim below.
                if (trimBytes[s] == 0xde)
                {
                    trimBytes[s] = 0x00;
                }
            }

            // Only leading and trailing NULs are trimmed; a zero byte inside the password is kept
            // in the string.
            TrimPassword = System.Text.Encoding.UTF8.GetString(trimBytes, 0, 16).Trim(new char[] { (char)0 });

            // BitConverter uses host byte order, which on .NET Framework is little-endian.
            Cal1_0_C = BitConverter.ToUInt16(source, offset + _calLowOffest);
            Cal1_50_C = BitConverter.ToUInt16(source, offset + _calHighOffset);
            NominalCalFlag = source[offset + _nominalCalOffset];
        }

        /// <summary>
        /// Gets a byte array representation of this packet
        /// </summary>
        /// <returns>Gets a byte array representing this packet in a sendable form</returns>
        public override byte[] GetBytes()
        {
            // We don't transmit the calibration values - only the password
            // The other bits are just for our data storage reference
            //      e.g. They're read from the instrument

            byte[] result = new byte[28];   // 4 header bytes + 16 byte password + 8 byte spare = 28
            // Sent length is 28 bytes, not 63; only the header and password are filled and the cal
            // fields go out as 0xde filler.
            result[0] = (byte)PacketNo;

            for (int s = 1; s < 28; s++)
            {
                result[s] = 0xde;
            }

            // UTF-8 can use more than one byte per character, so the 16-byte limit is counted in
            // bytes, not characters, and a multi-byte character can be cut at byte 16.
            byte[] passwordBytes = Encoding.UTF8.GetBytes(TrimPassword);
            int passLen = passwordBytes.Length;
            if (passLen > 16)
            {
                passLen = 16;
            }

            Array.Copy(passwordBytes, 0, result, _trimPasswordOffset, passLen);

            // Unused password bytes are zero rather than 0xde, so a 5-byte password leaves 11 zero
            // bytes before the cal fields.
            if (passLen < 16)
            {
                for(int s = passLen; s < 16; s++)
                {
                    result[s + _trimPasswordOffset] = 0x00;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets or sets the trim password used when changing calibration
        /// </summary>
        [Description("The trim password")]
        public string TrimPassword { get; set; }

        /// <summary>
        /// Gets the factory calibration data
        /// </summary>
        [Description("The factory calibration date")]
        public UtcDateTimeOrNotSpecified FactoryCalDate { get; private set; }

        /// <summary>
        /// Gets the value of the Cal at 0
        /// </summary>
        [Description("The Cal value for Sensor 1 at 0")]
        public ushort Cal1_0_C { get; private set; }

        /// <summary>
        /// Gets the value of the Cal at 50
        /// </summary>
        [Description("The Cal value for Sensor 1 at 50")]
        public ushort Cal1_50_C { get; private set; }

        /// <summary>
        /// Gets the 'nominal data flag'
        /// </summary>
        [Description("The nominal cal flag")]
        public byte NominalCalFlag { get; private set; }

        /// <summary>
        /// Gets the packet number for this packet type
        /// </summary>
        public static int PacketNo
        {
            get => 2;
        }


        /// <summary>
        /// Gets the packet information describing this packet type
        /// </summary>
        public static List<PacketMemberMetaInformation> PacketInformation 
        { 
            get => _packetInformation;
        }
    }
}
