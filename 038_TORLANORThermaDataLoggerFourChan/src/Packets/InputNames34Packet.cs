/*
 * Applies the same layout and rules as InputNames12Packet to inputs 3 and 4: the packet number
 * byte, then the input 3 name in bytes 1 to 31 and the input 4 name in bytes 32 to 62, each up to
 * 31 UTF-8 bytes with zero padding. Parsing cleans each slot with SanityOrEmpty and passes it
 * through the setters. GetBytes writes each name back with CopyStringToArray. The
 * control-character set is InputNames12Packet's array, so changing that array changes both
 * packets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;

// ReSharper disable once CheckNamespace
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
    /// <summary>A packet for storing the input 3&amp;4 names within.</summary>
    public class InputNames34Packet : PacketBase
    {
        /// <summary>
        /// Input 4's slot comes second in the packet even though it is declared first: input 3
        /// starts at byte 1 and input 4 at 1 + 31 = 32.
        /// </summary>
        private static int _SensorFourNameOffset = 32;

        private static int _SensorThreeNameOffset = 1;

        /// <summary>A collection of metainformation that describes the protocol used in this packet.</summary>
        public static List<PacketMemberMetaInformation> PacketInformation = new List<PacketMemberMetaInformation>();

        private string input3Name;

        private string input4Name;

        /// <summary>
        /// Fills this type's own PacketInformation list, which is separate from
        /// InputNames12Packet's.
        /// </summary>
        static InputNames34Packet()
        {
            AddMetaInformation(
                PacketInformation, _PacketNumberOffset, "Packet Number",
                sizeof(byte));
            AddMetaInformation(
                PacketInformation, _SensorThreeNameOffset,
                "Sensor 3 Name", 31);
            AddMetaInformation(
                PacketInformation, _SensorFourNameOffset, "Sensor 4 Name",
                31);
        }

        /// <summary>Initializes a new instance of the <see cref="InputNames34Packet" /> class.</summary>
        public InputNames34Packet()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="InputNames34Packet" /> class.</summary>
        /// <param name="source">The source.</param>
        /// <param name="offset">The offset.</param>
        public InputNames34Packet(byte[] source, int offset)
            : base(source, offset)
        {
            // Decodes a fixed 31 bytes per slot; the zero padding turns into '\0' characters that
            // SanityOrEmpty skips.
            Input3Name = SanityOrEmpty(Encoding.UTF8.GetString(
                source,
                offset + _SensorThreeNameOffset,
                31));
            Input4Name = SanityOrEmpty(Encoding.UTF8.GetString(
                source,
                offset + _SensorFourNameOffset,
                31));
        }

        /// <summary>
        /// Returns empty if the decoded text re-encodes to more than 31 UTF-8 bytes. Otherwise it
        /// drops '\0' and turns other control characters into spaces, so 'T3\nTank' becomes 'T3
        /// Tank'.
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

                if (InputNames12Packet.charsToTrimOutOfInputNames.Contains(c))
                {
                    builder.Append(' ');
                    continue;
                }

                builder.Append(c);
            }

            return builder.ToString();
        }

        /// <summary>Gets and sets the name of the input3.</summary>
        /// <value>The name of the input3.</value>
        public string Input3Name
        {
            get
            {
                return input3Name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // Strips control characters only at the ends, before the byte-length check; null
                // has already been rejected with ArgumentNullException.
                value = value.Trim(InputNames12Packet.charsToTrimOutOfInputNames);

                var size = Encoding.UTF8.GetBytes(value).Length;
                if (size > 31)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                input3Name = value;
            }
        }

        /// <summary>Gets and sets the name of the input4.</summary>
        /// <value>The name of the input4.</value>
        public string Input4Name
        {
            get
            {
                return input4Name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                value = value.Trim(InputNames12Packet.charsToTrimOutOfInputNames);

                // A name over 31 UTF-8 bytes throws and leaves the stored name unchanged.
                var size = Encoding.UTF8.GetBytes(value).Length;
                if (size > 31)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                input4Name = value;
            }
        }

        /// <inheritdoc />
        public override uint PacketSize => PacketSizes.InputNames34Packet;

        /// <inheritdoc />
        public override byte PacketNo => PacketNumbers.InputNames34Packet;

        /// <summary>Gets the packet as a byte array, in the packets format.</summary>
        /// <returns>The packet as a byte array.</returns>
        public override byte[] GetBytes()
        {
            // Zero-filled buffer of PacketSize bytes; only the packet number and the two name
            // slots are written into it.
            var rv = new byte[PacketSize];

            rv[_PacketNumberOffset] = PacketNo;
            CopyStringToArray(rv, Input3Name, 31, _SensorThreeNameOffset);
            CopyStringToArray(rv, Input4Name, 31, _SensorFourNameOffset);

            return rv;
        }

        /// <summary>
        /// Copies at most maxLength bytes of the UTF-8 form of source and treats null as empty.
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
