/*
 * Carries a device's static IP settings in an 18-byte USB packet: byte 0 is a routing byte, byte 1
 * the enabled flag, then IP address, mask, gateway and DNS as four bytes each at 2, 6, 10 and 14.
 * The parsing constructor fills the four tuples only when the flag is nonzero. GetBytes writes
 * them only when StaticEnabled is set, and leaves bytes 2 to 17 zero otherwise.
 */
using System;
using TORLANOR.WifiLogger.Packets;

namespace TORLANOR.WifiLogger.Protocol
{
    public class USBSetStaticIPOptionsPacket:PacketBase
    {
        private Guid _requestID;
        public bool StaticEnabled;
        /// <summary>
        /// The four tuples stay null after parsing a disabled packet, and GetBytes needs all four
        /// set whenever StaticEnabled is true.
        /// </summary>
        public Tuple<byte, byte, byte, byte> IPAddress;
        public Tuple<byte, byte, byte, byte> IPAddressMask;
        public Tuple<byte, byte, byte, byte> Gateway;
        public Tuple<byte, byte, byte, byte> DNS;

        public USBSetStaticIPOptionsPacket() 
        {
        }

        public USBSetStaticIPOptionsPacket(byte[] source,int offset)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            // Only the 18 bytes from offset are read, so an offset of 4 needs a 22-byte array.
            if (source.Length < offset + 18)
                throw new ArgumentOutOfRangeException("source", offset, "The source array needs to be at least " + (offset + 18) + " bytes in length");
            
            //first byte ignored as this is the USB routing byte
            this.StaticEnabled = source[offset + 1] != 0;

            if (this.StaticEnabled)
            {           
                // For example bytes C0 A8 01 0A at offset 2 give the tuple (192, 168, 1, 10).
                IPAddress = CMakeTuple(source, offset + 2);
                IPAddressMask = CMakeTuple(source, offset + 6);
                Gateway = CMakeTuple(source, offset + 10);
                DNS = CMakeTuple(source, offset + 14);
            }
        }

        private static Tuple<byte, byte, byte, byte> CMakeTuple(byte[] source, int offset)
        {
            // The wire bytes are in tuple order, as GetBytes writes them.
            return new Tuple<byte, byte, byte, byte>(source[offset], source[offset + 1], source[offset + 2], source[offset + 3]);
        }

        [Obsolete("Request ID doesn't flow as this is a USB packet",true)]
        public override Guid RequestID
        {
            get
            {
                return this._requestID;
            }
            set
            {
                this._requestID = value;
            }
        }

        public override byte[] GetBytes()
        {
            // Bytes not written stay zero, so a disabled packet is 0x66, 0x00 and sixteen zeros.
            byte[] retValue = new byte[18];
            retValue[0] = 0x66;     //applies only when used by old firmware
            // Any nonzero byte parses as enabled, but 0xFF is what is written.
            retValue[1] = (byte)(this.StaticEnabled ? 0xff : 0x00);
            // Writes the tuple items in order, as the parsing constructor reads them.
            if (this.StaticEnabled)
            {
                retValue[2] = this.IPAddress.Item1;
                retValue[3] = this.IPAddress.Item2;
                retValue[4] = this.IPAddress.Item3;
                retValue[5] = this.IPAddress.Item4;
                retValue[6] = IPAddressMask.Item1;
                retValue[7] = IPAddressMask.Item2;
                retValue[8] = IPAddressMask.Item3;
                retValue[9] = IPAddressMask.Item4;
                retValue[10] = Gateway.Item1;
                retValue[11] = Gateway.Item2;
                retValue[12] = Gateway.Item3;
                retValue[13] = Gateway.Item4;
                retValue[14] = DNS.Item1;
                retValue[15] =DNS.Item2;
                retValue[16] = DNS.Item3;
                retValue[17] = DNS.Item4;
            }
            return retValue;
        }

    }
}
