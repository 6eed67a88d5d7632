using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    /// <summary>
    /// An instruction-text packet for use when an instrument is in an email-notification state
    /// </summary>
    public class InstructionTextPacket : PacketBase
    {
        /// <summary>
        /// Kept only within 0 to 6 by the LineNumber setter, so it always fits the single
        /// line-number byte.
        /// </summary>
        private int _lineNumber;
        private string _instructionLine;

        private static readonly int _packetNumberOffset;
        private static readonly int _LineNumberOffset;
        private static readonly int _LineCharactersOffset;
        private static readonly int _spareOffset;
        private static List<PacketMemberMetaInformation> _packetInformation;
        static InstructionTextPacket()
        {
            _packetNumberOffset = 0;
            _LineNumberOffset = 1;
            _LineCharactersOffset = 2;
            _spareOffset = 12;
            // Layout table for display only; GetBytes and the byte-array constructor use the
            // offset fields directly. The 52-byte text region begins at 2, so it runs past the
            // spare entry at 12.
            _packetInformation = new List<PacketMemberMetaInformation>
            {
                new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
                new PacketMemberMetaInformation(_LineNumberOffset, 1, "Line Number"),
                new PacketMemberMetaInformation(_LineCharactersOffset, 52, "Characters"),
                new PacketMemberMetaInformation(_spareOffset, 9, "Spare")
            };
        }

        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get => _packetInformation;
        }

        /// <summary>
        /// Creates a default instance
        /// </summary>
        public InstructionTextPacket()
        {
            this.LineNumber = 0;
            this.InstructionLine = string.Empty;
        }

        /// <summary>
        /// Creates an instance from the data in the supplied array at the given offset
        /// </summary>
        /// <param name="value">The array of data containing the instruction text packet</param>
        /// <param name="offset">The offset in the array to start obtaining data from</param>
        public InstructionTextPacket(byte[] value, int offset)
        {
            // The packet number byte must equal 8; any other value is rejected before a field is
            // read.
            if (value[_packetNumberOffset + offset] != this.PacketNumber)
            {
                throw new ArgumentOutOfRangeException();
            }

            // A line byte above 6 makes the LineNumber setter throw, so a stray value fails
            // construction instead of being kept.
            this.LineNumber = value[_LineNumberOffset + offset];
            // All 52 text bytes are decoded with no trimming, so zero padding from GetBytes comes
            // back as trailing NUL characters.
            this.InstructionLine = Encoding.ASCII.GetString(value, _LineCharactersOffset + offset, 52);
        }

        /// <summary>
        /// Gets the packet number
        /// </summary>
        public int PacketNumber
        {
            get => PacketNo;
        }

        /// <summary>
        /// Gets or sets the line number. Only 0 to 6 inclusive are valid
        /// </summary>
        [Description("The line number to write the instruction text to")]
        public int LineNumber 
        {
            get => _lineNumber;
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
        /// Gets the packet size of an instruction text packet
        /// </summary>
        public static int PacketSize
        {
            get => 63;
        }

        /// <summary>
        /// Gets the packet number of an instruction text packet
        /// </summary>
        public static int PacketNo
        {
            get => 8;
        }

        /// <summary>
        /// Gets or sets the instruction line text
        /// </summary>
        [Description("The actual text to be written to the dot-matrix")]
        public string InstructionLine
        {
            get => _instructionLine;
            set
            {
                // The limit is on the ASCII byte count, and ASCII gives one byte per character, so
                // 52 characters is the largest accepted line. Passing null throws from
                // GetByteCount.
                if (Encoding.ASCII.GetByteCount(value) > 52)
                {
                    throw new ArgumentOutOfRangeException();
                }

                _instructionLine = value;
            }
        }


        /// <summary>
        /// Gets the byte array description of this instruction text
        /// </summary>
        /// <returns>A byte array containing this packet in a sendable format</returns>
        public override byte[] GetBytes()
        {
            byte[] result = new byte[PacketSize];
            result[_packetNumberOffset] = (byte)this.PacketNumber;
            result[_LineNumberOffset] = (byte)this.LineNumber;
            byte[] instrBytes = Encoding.ASCII.GetBytes(_instructionLine);
            int len = instrBytes.Length;
            // The setter already keeps the text within 52 bytes; this clamp keeps Array.Copy
            // inside the text region even so.
            if (len > 52)
            {
                len = 52;
            }

            // Bytes after the text stay zero from the new array, so a 10-character line is
            // followed by 42 zero bytes.
            Array.Copy(instrBytes, 0, result, _LineCharactersOffset, len);
            return result;
        }
    }
}
