/*
 * Parses and builds a 32-byte packet. Byte 0 is type 0x09, bytes 1–3 hold the ASCII letters E, T
 * and I, bytes 4–15 hold a 12-byte ASCII key, and a date-time starts at 16. RequestID is always
 * Guid.Empty, and its setter discards the value.
 */
using System;
using System.Text;
using TORLANOR.WifiLogger.Packets;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.WifiLogger.Packets
{
	public class WritePairingKeyReturn : PacketBase
	{
		public WritePairingKeyReturn()
		{
		}
		
		public WritePairingKeyReturn(byte[] value)
		{
			if(value == null)
				throw new ArgumentNullException("value");
			// The length must be exactly 32, not merely at least 32.
			if(value.Length != PacketSize)
				throw new ArgumentOutOfRangeException("value", "Passed array should be " + PacketSize + " bytes in length");
			if(value[0] != PacketNo)
				throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo);
			if(value[1] != 'E')
				throw new ArgumentOutOfRangeException("value", "invalid key");
			if(value[2] != 'T')
				throw new ArgumentOutOfRangeException("value", "invalid key");
			if(value[3] != 'I')
				throw new ArgumentOutOfRangeException("value", "invalid key");
			// Trailing zero bytes in the 12-byte key remain in the string as '\0' characters.
			this.WritePairingKey = Encoding.ASCII.GetString(value, 4, 12);
			var date = value.GetDateTimeFromArray(16);
			// When the helper returns no date, KeyValidUntil keeps its default DateTime value.
			if(date.HasValue)
				this.KeyValidUntil = date.Value;
		}

		public static int PacketSize {
			get
			{
				return 32;
			}
		}
			
		public override Guid RequestID {
			get {
				return Guid.Empty;
			}
			set {
					
			}
		}

		public static int PacketNo
		{
			get
			{
				return 0x09;
			}
		}

		public override byte[] GetBytes()
		{
			var ret = new byte[PacketSize];
			ret[0] = (byte)PacketNo;
			ret[1] = (byte)'E';
			ret[2] = (byte)'T';
			ret[3] = (byte)'I';
			// Keys longer than 12 characters are cut to 12, and shorter ones leave zero bytes.
			// Each character keeps only its low eight bits.
			var length = this.WritePairingKey.Length;
			if(length > 12)
				length = 12;
			for(int i=0;i<length;i++)
			{
				ret[i+4] = (byte)this.WritePairingKey[i];
			}
			ret.SetDateTimeToArray(16, this.KeyValidUntil);
			return ret;
		}

		public DateTime KeyValidUntil
		{
			get;
			set;
		}
		public string WritePairingKey
		{
			get;
			set;
		}

	}
}
