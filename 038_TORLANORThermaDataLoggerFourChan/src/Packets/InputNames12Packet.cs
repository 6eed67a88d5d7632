/*
 * Holds the names of inputs 1 and 2 and converts them to and from a fixed byte layout: the packet
 * number byte, then the first name in bytes 1 to 31 and the second in bytes 32 to 62, each up to
 * 31 UTF-8 bytes with zero padding. The parsing constructor decodes each slot, cleans it with
 * SanityOrEmpty and stores it through the property setters, which trim control characters and
 * reject names over 31 bytes. GetBytes writes the names back with CopyStringToArray. The
 * control-character table is shared with InputNames34Packet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;

// ReSharper disable once CheckNamespace
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
    /// <summary>A packet for storing the input 1&amp;2 names within.</summary>
    public class InputNames12Packet : PacketBase
    {
        /// <summary>
        /// Name slot 1 starts right after the packet number byte and spans 31 bytes, so it ends at
        /// byte 31 and slot 2 begins at 1 + 31 = 32.
        /// </summary>
        private static int _SensorOneNameOffset = 1;

        private static int _SensorTwoNameOffset = 32;

        internal static char[] charsToTrimOutOfInputNames =
        {
            '\0',
            '\u0001',
            '\u0002',
            '\u0003',
            '\u0004',
            '\u0005',
            '\u0006',
            '\u0007',
            '\u0008',
            '\t',
            '\n',
            '\u000b',
            '\u000c',
            '\r',
            '\u000e',
            '\u000f',
            '\u0010',
            '\u0011',
            '\u0012',
            '\u0013',
            '\u0014',
            '\u0015',
            '\u0016',
            '\u0017',
            '\u0018',
            '\u0019',
            '\u001a',
            '\u001b',
            '\u001c',
            '\u001d',
            '\u001e',
            '\u001f'
        };

        /// <summary>A collection of metainformation that describes the protocol used in this packet.</summary>
        public static List<PacketMemberMetaInformation> PacketInformation = new List<PacketMemberMetaInformation>();

        private string input1Name;

        private string input2Name;

        static InputNames12Packet()
        {
            // Registers each field's offset, label and byte length in PacketInformation once,
            // before the type is first used.
            AddMetaInformation(
                PacketInformation, _PacketNumberOffset, "Packet Number",
                sizeof(byte));
            AddMetaInformation(
                PacketInformation, _SensorOneNameOffset, "Sensor 1 Name",
                31);
            AddMetaInformation(
                PacketInformation, _SensorTwoNameOffset, "Sensor 2 Name",
                31);
        }

        /// <summary>Initializes a new instance of the <see cref="InputNames12Packet" /> class.</summary>
        public InputNames12Packet()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="InputNames12Packet" /> class.</summary>
        /// <param name="source">The source.</param>
        /// <param name="offset">The offset.</param>
        public InputNames12Packet(byte[] source, int offset)
            : base(source, offset)
        {
            // Each slot is decoded as exactly 31 bytes, so trailing zero padding arrives as '\0'
            // characters that SanityOrEmpty drops.
            Input1Name = SanityOrEmpty(Encoding.UTF8.GetString(
                source,
                offset + _SensorOneNameOffset,
                31));
            Input2Name = SanityOrEmpty(Encoding.UTF8.GetString(
                source,
                offset + _SensorTwoNameOffset,
                31));
        }

        /// <summary>
        /// If the decoded text re-encodes to more than 31 UTF-8 bytes, as when invalid bytes decode
        /// to three-byte replacement characters, the whole name becomes empty. Otherwise '\0' is
        /// dropped and every other control character becomes a space.
        /// </summary>
        private static string SanityOrEmpty(string value)
        {
            if (Encoding.UTF8.GetBytes(value).Length > 31)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();

            foreach (var c in value)
            {
                if (c == '\0')
                {
                    continue;
                }

                // Inner control characters become spaces rather than being removed, so 'A\tB'
                // becomes 'A B'. A trailing '\r' also becomes a space, which the setter's trim
                // then keeps.
                if (charsToTrimOutOfInputNames.Contains(c))
                {
                    builder.Append(' ');
                    continue;
                }

                builder.Append(c);
            }

            return builder.ToString();
        }

        /// <summary>Gets and sets the name of the input1.</summary>
        /// <value>The name of the input1.</value>
        public string Input1Name
        {
            get
            {
                return input1Name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // Trim strips control characters only at the ends, so 'Probe\r\n' becomes 'Probe'
                // before the length check.
                value = value.Trim(charsToTrimOutOfInputNames);

                // The limit counts UTF-8 bytes, not characters: 16 two-byte characters make 32
                // bytes and are rejected.
                var size = Encoding.UTF8.GetBytes(value).Length;
                if (size > 31)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                input1Name = value;
            }
        }

        /// <summary>Gets and sets the name of the input2.</summary>
        /// <value>The name of the input2.</value>
        public string Input2Name
        {
            get
            {
                return input2Name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                value = value.Trim(charsToTrimOutOfInputNames);

                var size = Encoding.UTF8.GetBytes(value).Length;
                if (size > 31)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                input2Name = value;
            }
        }

        /// <inheritdoc />
        public override uint PacketSize => PacketSizes.InputNames12Packet;

        /// <inheritdoc />
        public override byte PacketNo => PacketNumbers.InputNames12Packet;

        /// <summary>Gets the packet as a byte array, in the packets format.</summary>
        /// <returns>The packet as a byte array.</returns>
        public override byte[] GetBytes()
        {
            // A new array is all zero, so slot bytes that a name does not fill stay as padding.
            var rv = new byte[PacketSize];

            rv[_PacketNumberOffset] = PacketNo;
            // Names left null by the parameterless constructor are written as empty, all-zero
            // slots.
            CopyStringToArray(rv, Input1Name, 31, _SensorOneNameOffset);
            CopyStringToArray(rv, Input2Name, 31, _SensorTwoNameOffset);

            return rv;
        }

        /// <summary>
        /// Copies the UTF-8 bytes of source into rv at offset, cut to maxLength bytes; a null
        /// source copies nothing.
        /// </summary>
        private static void CopyStringToArray(
            byte[] rv,
            string source,
            int maxLength,
            int offset)
        {
            var bytes = Encoding.UTF8.GetBytes(source ?? string.Empty);

            var size = bytes.Length;
            if (size > maxLength)
            {
                size = maxLength;
            }

            Array.Copy(bytes, 0, rv, offset, size);
        }
    }
}
