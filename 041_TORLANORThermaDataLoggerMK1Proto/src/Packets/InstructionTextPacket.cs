/*
 * Carries one line of instruction text to and from the logger as a fixed 63-byte packet with id
 * 0x08. The byte constructor checks the id at the given offset, then reads the line number and 52
 * character bytes. GetBytes writes the id, the line number and the ASCII bytes of the line into a
 * zeroed buffer. The LineNumber and InstructionLine setters hold the rules for both paths, so a
 * decoded packet whose line number is above 6 throws from its constructor.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    public class InstructionTextPacket : PacketBase
    {
        private int _lineNumber;
        private string _instructionLine;

        // 1 + 1 + 52 => 63
        // Byte 0        = Packet Number
        // Byte 1        = Instruction line number
        // Bytes 2 - 53  = The 52 characters of the line
        // Bytes 54 - 62 = Spare

        private static readonly int _packetNumberOffset = 0;
        private static readonly int _LineNumberOffset = 1;
        private static readonly int _LineCharactersOffset = 2;
        private static readonly int _spareOffset = 12;
        /// <summary>
        /// Static initializers run in textual order, so the offset fields above must stay before
        /// this list, or it would be built from zeros.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation = new List<PacketMemberMetaInformation>()
        {
            new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
            new PacketMemberMetaInformation(_LineNumberOffset, 1, "Line Number"),
            new PacketMemberMetaInformation(_LineCharactersOffset, 52, "Characters"),
            new PacketMemberMetaInformation(_spareOffset, 9, "Spare")
        };

        public static List<PacketMemberMetaInformation> PacketInformation => _packetInformation;

        public InstructionTextPacket()
        {
            LineNumber = 0;
            InstructionLine = string.Empty;
        }

        public InstructionTextPacket(byte[] value, int offset)
        {
            // Any other byte at this position throws ArgumentOutOfRangeException before any field
            // is read.
            if (value[_packetNumberOffset + offset] != PacketNumber)
            {
                throw new ArgumentOutOfRangeException();
            }

            LineNumber = value[_LineNumberOffset + offset];
            // All 52 bytes are decoded, so unused zero bytes stay in the string as '\0' characters
            // rather than shortening it.
            InstructionLine = System.Text.Encoding.GetEncoding(1252).GetString(value, _LineCharactersOffset + offset, 52);
        }

        public int PacketNumber => 0x08;

        /// <summary>
        /// The line number [0..6]
        /// </summary>
        public int LineNumber
        {
            get
            {
                return _lineNumber;
            }
            set
            {
                if (value >= 0 && value <= 6)
                {
                    _lineNumber = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The packet size thats used in receipt
        /// </summary>
        public static int PacketSize => 63;

        public static int PacketNo => 0x08;

        public string InstructionLine
        {
            get
            {
                return _instructionLine;
            }
            set
            {
                // The limit counts ASCII bytes, one per character, so a 52-character line passes
                // and a 53-character one throws; a null value throws from GetByteCount.
                if ( System.Text.Encoding.ASCII.GetByteCount(value) > 52)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _instructionLine = value;
            }
        }

        public override byte[] GetBytes()
        {
            var bytes = new byte[InstructionTextPacket.PacketSize];
            bytes[_packetNumberOffset] = (byte)PacketNumber;
            bytes[_LineNumberOffset] = (byte)LineNumber;
            // Characters outside ASCII are encoded as '?'; bytes after the copied text stay zero
            // from the new array.
            byte[] stringToBytes = System.Text.Encoding.ASCII.GetBytes(_instructionLine);
            var loopSize = stringToBytes.Length;
            if ( loopSize > 52)
            {
                loopSize = 52;
            }
            Array.Copy(stringToBytes, 0, bytes, _LineCharactersOffset, loopSize);
            return bytes;
        }
    }
}
