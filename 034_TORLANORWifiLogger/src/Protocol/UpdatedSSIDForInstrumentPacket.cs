/*
 * Carries an instrument's new SSID with a request ID in a 49-byte packet: type byte 0x14, the 16
 * GUID bytes from Guid.ToByteArray, then up to 32 SSID bytes. The string constructor stores the
 * UTF-8 encoding of the text. The byte constructor reads the same positions back without checking
 * the type byte.
 */
using TORLANOR.WifiLogger.Packets;
using TORLANOR.WifiLogger.Types;
using System;
using System.Text;

namespace TORLANOR.WifiLogger.Protocol
{
    public class UpdatedSSIDForInstrumentPacket : PacketBase
    {
        Guid requestID;
        public UpdatedSSIDForInstrumentPacket(string ssid, Guid requestId)
        {
            this.SSID = Encoding.UTF8.GetBytes(ssid);
            this.requestID = requestId;
        }

        public UpdatedSSIDForInstrumentPacket(byte[] value, int offset)
        {
            this.requestID = new Guid(value.GetSubArray(offset + 1, 16));
            this.SSID = value.GetSubArray(offset + 1 + 16, 32);
        }

        public override Guid RequestID
        {
            get { return requestID; }
            set { requestID = value; }
        }

        public override byte[] GetBytes()
        {
            byte[] retValue = new byte[49];
            retValue[0] = (byte)UpdatedSSIDForInstrumentPacket.PacketNo;
            Array.Copy(this.RequestID.ToByteArray(), 0, retValue, 1, 16);
            // SSID bytes past 32 are dropped and shorter values leave zero padding, so a parsed
            // SSID is always 32 bytes long.
            Array.Copy(this.SSID, 0, retValue, 17, (SSID.Length < 32) ? SSID.Length : 32);
            return retValue;
        }

        public Byte[] SSID { get; set; }

        public string SSID_AsUTF8
        {
            get
            {
                // Decodes every byte, so padding read from a packet stays in the text as NUL
                // characters.
                return Encoding.UTF8.GetString(this.SSID);
            }
        }

        #region Statics
        public static int PacketSize { get { return 49; } }
        /// <summary>
        /// Usb looping back
        /// </summary>
        public static int PacketNo { get { return 0x14; } }
        #endregion
    }
}
