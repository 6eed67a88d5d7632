/*
 * Converts an acknowledgement to and from a fixed 18-byte array. Byte 0 holds packet number 11,
 * byte 1 holds PacketBeingAcknowledged, and bytes 2 to 17 hold the request Guid in
 * Guid.ToByteArray order. The array constructor reverses that order with new Guid(bytes).
 */
using System;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.WifiLogger.Packets
{
    public class AcknowledgementPacket : PacketBase
    {
        Guid requestID;
        public byte[] SerialNumber { get; set; }
        public override Guid RequestID { get { return requestID; } set { requestID = value; } }
        public byte PacketBeingAcknowledged { get; set; }

        public override byte[] GetBytes() 
        {
            byte[] ret = new byte[PacketSize];
            ret[0] = (byte)PacketNo;
            ret[1] = PacketBeingAcknowledged;
            Array.Copy(RequestID.ToByteArray(), 0, ret, 2, GuidLength);
            return ret;
        }
        /// <summary>
        /// Null, any length other than 18, and a first byte other than 11 are all rejected before
        /// any field is read, so a bad array never yields a half-filled packet.
        /// </summary>
        public AcknowledgementPacket(byte[] value)
        {
            if (value == null)
            { throw new ArgumentNullException("value"); }
            if (value.Length != PacketSize)
            { throw new ArgumentOutOfRangeException("value", "Passed array should be " + PacketSize + " bytes in length"); }
            if (value[0] != PacketNo)
            { throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo); }
            PacketBeingAcknowledged = value[1];
            byte[] guidbytes = new byte[GuidLength];
            Array.Copy(value, 2, guidbytes, 0, GuidLength);
            requestID = new Guid(guidbytes);
        }

        public static int PacketSize { get { return 18; } }
        public static int PacketNo { get { return 11; } }
        const int GuidLength = 16;
    }
}
