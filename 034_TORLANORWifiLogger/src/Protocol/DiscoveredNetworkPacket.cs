/*
 * Maps one discovered network to and from a fixed 39-byte record whose first byte is the 0x61 type
 * code. The parsing constructor first chains to the parameterless one so the 32-byte ssid buffer
 * exists, then checks the source and copies each field from its offset. GetBytes writes the same
 * fields back at the same offsets, so a parsed packet round-trips byte for byte. ToString shows
 * the SSID text for display.
 */
using System;
using System.Text;

namespace TORLANOR.WifiLogger.Protocol
{
    /// <summary>
    /// A packet for sending to the host computer for each discovered network
    /// </summary>
    public class DiscoveredNetworkPacket
    {
        //offsets within the source byte array for the contents
        const int PacketTypeOffset = 0;
        const int DiscoveredNetworkNumberOffset = 1;
        const int TotalNumberInScanOffset = 2;
        const int IsCurrentlyConfiguredNetworkOffset = 3;
        const int ssidOffset = 4;
        /// <summary>
        /// The ssid fills bytes 4 to 35, so its length byte sits at 36 and the last three fields
        /// take bytes 36 to 38 of the 39.
        /// </summary>
        const int ssid_lengthOffset = 36;
        const int sec_typeOffset = 37;
        const int rssiOffset = 38;

        /// <summary>
        /// Creates from a USB packet
        /// </summary>
        /// <param name="source"></param>
        /// <param name="offset"></param>
        public DiscoveredNetworkPacket(byte[] source, int offset)
            : this()
        {
            if (source == null)
                throw new ArgumentNullException("source");

            // The whole record must lie inside the array from offset on; with offset 10 the array
            // needs at least 49 bytes.
            if (source.Length < offset + PacketSize)
                throw new ArgumentOutOfRangeException("source", "Passed array should be at least " + PacketSize + " bytes in length from the offset");

            if (source[offset] != PacketNo)
                throw new ArgumentOutOfRangeException("source", "must be a packet of type " + PacketNo);

            // PacketType is always 0x61 here, since the check above rejects any other first byte.
            PacketType = source[offset];
            DiscoveredNetworkNumber = source[offset + 1];
            TotalNumberInScan = source[offset + 2];
            IsCurrentlyConfiguredNetwork = source[offset + 3];
            // Needs the chained constructor to have allocated ssid; the copy takes all 32 bytes,
            // padding included.
            Array.Copy(source, offset + ssidOffset, ssid, 0, 32);
            ssid_length = source[offset + ssid_lengthOffset];
            sec_type = source[offset + sec_typeOffset];
            // The signed cast turns a raw byte such as 0xC4 into -60.
            rssi = (sbyte)source[offset + rssiOffset];
        }

        public DiscoveredNetworkPacket()
        {
            ssid = new byte[32];
        }

        public static int PacketSize { get { return 39; } }

        /// <summary>
        /// USB 1 Byte header for this packet
        /// </summary>
        public static byte PacketNo { get { return 0x61; } }

        public byte PacketType { get; set; }
        public byte DiscoveredNetworkNumber { get; set; }
        public byte TotalNumberInScan { get; set; }
        public byte IsCurrentlyConfiguredNetwork { get; set; }
        public byte[] ssid { get; set; }
        public byte ssid_length { get; set; }
        public byte sec_type { get; set; }
        public sbyte rssi { get; set; }

        #region To string override
        /// <summary>
        /// Provides friendly ToString for WPF display
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Decodes only the first ssid_length bytes, which must be at most 32, then strips any
            // NUL padding.
            return Encoding.UTF8.GetString(this.ssid, 0, this.ssid_length).Trim('\0');
        }
        #endregion

        /// <summary>
        /// ssid must hold at least 32 bytes; PacketType is copied as stored and is 0 after the
        /// parameterless constructor.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] retValue = new byte[39];

            retValue[0] = this.PacketType;
            retValue[1] = this.DiscoveredNetworkNumber;
            retValue[2] = this.TotalNumberInScan;
            retValue[3] = this.IsCurrentlyConfiguredNetwork;

            Array.Copy(this.ssid, 0, retValue, 4, 32);
            retValue[ssid_lengthOffset] = this.ssid_length;
            retValue[sec_typeOffset] = this.sec_type;
            // Casting back reverses the sbyte read, so -60 is written as 0xC4.
            retValue[rssiOffset] = (byte)this.rssi;
            return retValue;
        }
    }


}
