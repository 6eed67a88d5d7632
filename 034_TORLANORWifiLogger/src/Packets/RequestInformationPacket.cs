namespace TORLANOR.WifiLogger.Packets
{
    using System;

    /// <summary>
    /// <para>
    /// Represents a Flash Memory read request packet
    /// </para>
    /// <list type="table">
    /// <item>
    /// <term>Field</term>
    /// <description>Description</description>
    /// </item>
    /// <item>
    /// <term>byte 0</term>
    /// <description>Packet type, always 94</description>
    /// </item>
    /// <item>
    /// <term>byte 1</term>
    /// <description>request type</description>
    /// </item>
    /// <item>
    /// <term>bytes 2-5</term>
    /// <description>Index of first reading</description>
    /// </item>
    /// <item>
    /// <term>byte 6</term>
    /// <description>Number of readings valid</description>
    /// </item>
    /// <item>
    /// <term>bytes 7-22</term>
    /// <description>Request GUID</description>
    /// </item>
    /// </list>
    /// </summary>
    public class RequestInformationPacket : PacketBase
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="RequestInformationPacket"/> class
        /// </summary>
        public RequestInformationPacket()
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="RequestInformationPacket"/> class from packet data
        /// </summary>
        /// <param name="value">byte array containing packet data</param>
        /// <exception cref="ArgumentNullException">thrown if the array is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">thrown if the array did not match the correct packet structure</exception>
        public RequestInformationPacket(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (value.Length != PacketSize)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(value),
                    "Passed array should be " + PacketSize + " bytes in length");
            }

            if (value[0] != PacketNo)
            {
                // The message text reports type 32, but the byte actually compared is PacketNo,
                // 0x5E.
                throw new ArgumentOutOfRangeException(nameof(value), "must be a packet of type 32");
            }

            // Layout: request type at 1, start index at 2 to 5 in native byte order, count at 6,
            // GUID at 7 to 22. That adds up to exactly 23 bytes.
            PacketRequested = value[1];
            IndexOfFirstReadingInPacket = BitConverter.ToUInt32(value, 2);
            // A single byte, so one packet can report at most 255 valid readings.
            NumberOfReadingsValid = value[6];

            var requestIdBytes = new byte[16];
            Array.Copy(value, 7, requestIdBytes, 0, 16);
            RequestID = new Guid(requestIdBytes);
        }

        #endregion

        #region Constants

        /// <summary>
        /// Gets the packet size
        /// </summary>
        public new static int PacketSize
        {
            get
            {
                return 23;
            }
        }

        /// <summary>
        /// Gets the packet type for the packet
        /// </summary>
        public new static int PacketNo
        {
            get
            {
                return 0x5E;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the index of the first reading in the packet
        /// </summary>
        public uint IndexOfFirstReadingInPacket { get; set; }

        /// <summary>
        /// Gets or sets the number of readings contained in the packet
        /// </summary>
        public byte NumberOfReadingsValid { get; set; }

        /// <summary>
        /// Gets or sets the type of request for information, 0x01 or 0x02 for probe 1 or 2 respectively
        /// </summary>
        public byte PacketRequested { get; set; }

        /// <summary>
        /// gets or sets the Request ID relating to this packet
        /// </summary>
        public override Guid RequestID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the byte array for the packet
        /// </summary>
        /// <returns>The byte array for the packet</returns>
        public override byte[] GetBytes()
        {
            var result = new byte[PacketSize];

            result[0] = (byte)PacketNo;

            result[1] = PacketRequested;
            // BitConverter writes the index in the same native byte order used for parsing. For
            // example, index 300 becomes 2C 01 00 00 on a little-endian machine.
            Array.Copy(BitConverter.GetBytes(IndexOfFirstReadingInPacket), 0, result, 2, 4);
            result[6] = NumberOfReadingsValid;
            Array.Copy(RequestID.ToByteArray(), 0, result, 7, 16);

            return result;
        }

        #endregion
    }
}
