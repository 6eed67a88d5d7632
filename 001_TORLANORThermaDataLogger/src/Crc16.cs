using System;

namespace TORLANOR.ThermaDataLogger
{
    /////<summary>
    ///// Handles Cyclic Redundancy Check operations.
    /////</summary>
	public class Crc16
	{
	    /////<summary>
	    ///// Calculates the CRC
	    /////</summary>
	    /////<param name="bytes">Bytes to be checksummed.</param>
	    /////<param name="numberOfBytesToCheckSum">The length of the data buffer.</param>
	    /////<returns>CRC16 result.</returns>
		public ushort ComputeChecksum(byte[] bytes, int numberOfBytesToCheckSum) // byte-by-byte
		{
			// Starts from zero and the result is inverted at the end.
			ushort crc = 0;		// start with 0
			for (int i = 0; i < numberOfBytesToCheckSum; ++i)
			{
				var p = bytes[i];
				CalculateCRC(p, ref crc);
			}
			ulong uCRC = crc;
			// Widening, inverting and masking give the 16-bit one's complement. Example: a running
			// value of 0x0000 gives 0xFFFF.
			uCRC = ~uCRC;
			uCRC &= 0xFFFF;
			return (ushort)uCRC;
		}
        /////<summary>
        ///// Calculates the CRC
        /////</summary>
        /////<param name="p">Individual byte to be checksummed.</param>
        /////<param name="crc">The previous Crc result.</param>
        /////<caller name="ComputeChecksum"/>
        private static void CalculateCRC(byte p, ref ushort crc)
        {
			uint crcu = crc;
			uint pu = p;
			for (int ctr = 0; ctr < 8; ctr++)
			{
				// Processes the byte least-significant bit first. When the feedback bit is set,
				// the shifted register is XORed with the reflected polynomial 0xA001.
				uint LSB = ((crcu ^ pu) & 0x01) << 15;
				pu = pu >> 1;
				crcu = crcu >> 1;
				if (LSB != 0x00)
				{
					crcu = crcu ^ 0xA001;
				}
			}
			crc = (UInt16)crcu;
		}

	    /////<summary>
	    ///// Calculates the CRC
	    /////</summary>
	    /////<param name="bytes">Bytes to be checksummed.</param>
	    /////<param name="numberOfBytesToCheckSum">The length of the data buffer.</param>
	    /////<returns>CRC16 result as bytes.</returns>
        public byte[] ComputeChecksumBytes(byte[] bytes, int numberOfBytesToCheckSum)
        {
			// construct a byte array, low byte first
            ushort checksum = ComputeChecksum(bytes, numberOfBytesToCheckSum);
			byte[] checksumByte = new byte[2];
			// Low byte first, matching the order verifyCRC expects on the wire.
			checksumByte[0] = (byte)(checksum & 0xFF);
			checksumByte[1] = (byte)(checksum >> 8);
			return checksumByte;
		}
	}
}
