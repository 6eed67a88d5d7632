using System;
using System.Linq;

namespace TORLANOR.WifiLogger.Packets
{
    /// <summary>
    /// Request that the instrument sends all its information
    /// </summary>
    public class DownloadAllInformationPacket : PacketBase
    {

        /// <summary>
        /// Creates a DownloadAllInformationPacket;
        /// </summary>
        public DownloadAllInformationPacket()
        {
        }

        /// <summary>
        /// For this packet, will not be used.
        /// </summary>
        public override Guid RequestID { get => Guid.Empty; set { /* do not set */ } }
        
        /// <summary>
        /// Create a packet from the linear packet buffer.
        /// </summary>
        /// <param name="value">value what value to assign to this packet. value must be PacketSize bytes</param>
        public DownloadAllInformationPacket(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The length must be exactly one byte; a longer buffer is rejected, not cut short.
            if (value.Length != PacketSize)
            {
                throw new ArgumentOutOfRangeException("value", string.Format("Passed array should be {0} bytes in length", PacketSize));
            }

            // The check compares the byte against the int 0x0a, so only the byte value 10 passes.
            if (value[0] != PacketNo)
            {
                throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo + ".");
            }

        }
        /// <summary>
        /// The size of the packet when serialized.
        /// </summary>
        public static int PacketSize
        {
            // The request holds only the type byte and has no data.
            get { return 1; }
        }

        /// <summary>
        /// Packet type number.
        /// </summary>
        public static int PacketNo
        {
            get
            {
                return 0x0a;
            }
        }

        // packetNo packet No. : 10 (0x0a) 
        //data No data 







        /// <summary>
        /// Returns the packet as a linear byte array.
        /// </summary>
        /// <returns>the byte representation of the packet</returns>
        public override byte[] GetBytes()
        {
            var retVal = new Byte[PacketSize];


            // The cast keeps the low byte of the int packet number, which is enough since 0x0a
            // fits in one byte.
            retVal[0] = (Byte)PacketNo;

            return retVal;
        }
    }
}
