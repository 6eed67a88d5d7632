using TORLANOR.WifiLogger.Types;
using System;
using System.Text;

namespace TORLANOR.WifiLogger.Packets
{

    /// <summary>
    /// A pairing code with an expiry time, in a fixed 17-byte packet: type, code from byte 1, and a
    /// 4-byte time at 13.
    /// </summary>
    public class TimeLimitedWriteKeyPacket : PacketBase
    {
        #region Private Fields

        /// <summary>
        /// The offset of the packet type
        /// </summary>
        private const int PacketNoOffset = 0;

        /// <summary>
        /// The offset of the pairing code
        /// </summary>
        private const int PairingCodeOffset = 1;

        /// <summary>
        /// The offset of the valid until time
        /// </summary>
        private const int ValidUntilOffset = 13;

        #endregion

        #region Public Properties

        /// <summary>
        /// The packet size
        /// </summary>
        public static int PacketSize { get { return 17; } }

        /// <summary>
        /// Which packet type this class repesents
        /// </summary>
        public static int PacketNo { get { return 9; } }

        #endregion

        #region .ctor
        /// <summary>
        /// Initializaes a new instance of the TimeLimitedWriteKeyPacket
        /// </summary>
        /// <param name="source"></param>
        public TimeLimitedWriteKeyPacket(byte[] source)
        {
            if (source == null)
                throw new ArgumentNullException("value");

            if (source.Length != TimeLimitedWriteKeyPacket.PacketSize)
                throw new ArgumentOutOfRangeException("value", "Passed array should be " + TimeLimitedWriteKeyPacket.PacketSize + " bytes in length");

            if (source[PacketNoOffset] != TimeLimitedWriteKeyPacket.PacketNo)
                throw new ArgumentOutOfRangeException("value", "must be a packet of type " + TimeLimitedWriteKeyPacket.PacketNo);

            // The code is read as ASCII, so bytes above 127 decode as '?'.
            this.PairingCode = Encoding.ASCII.GetString(source, PairingCodeOffset, ValidUntilOffset - PairingCodeOffset).TrimEnd('\0');
            this.ValidUntil = source.GetDateTimeFromArray(ValidUntilOffset);
        }
        #endregion

        #region PacketBase Implementation
        /// <summary>
        /// The request ID
        /// </summary>
        public override Guid RequestID
        {
            get;
            set;
        }

        /// <summary>
        /// Unwritten bytes stay zero, so a short pairing code is zero-padded.
        /// </summary>
        public override byte[] GetBytes()
        {
            byte[] b = new byte[PacketSize];
            b[PacketNoOffset] = (byte)PacketNo;
            // ASCII encoding turns non-ASCII characters into '?', and the code must be non-null.
            var source = Encoding.ASCII.GetBytes(this.PairingCode);
            var bytesToCopy = source.Length > 12 ? 12 : source.Length;
            Array.Copy(source, 0, b, PairingCodeOffset, bytesToCopy);
            b.SetDateTimeToArray(ValidUntilOffset, this.ValidUntil);
            return b;
        }
        #endregion

        #region Public Fields

        public DateTime? ValidUntil { get; set; }

        public string PairingCode { get; set; }

        #endregion
    }
}
