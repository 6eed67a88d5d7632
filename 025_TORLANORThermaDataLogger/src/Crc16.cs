namespace TORLANOR.ThermaDataLogger
{
    /// <summary>
    /// 16-bit CRC using the reflected polynomial 0xA001, starting from 0 and inverted at the end.
    /// Bytes are processed least-significant bit first.
    /// </summary>
    public class Crc16
    {
        public Crc16()
        {
        }

        /// <summary>
        /// Computes the crc16.
        /// </summary>
        /// <param name="bytes">The bytes to be checksummed.</param>
        public ushort ComputeChecksum(byte[] bytes, int numberOfBytesToCheckSum)
        {
            ushort crc = 0;
            for (int i = 0; i < numberOfBytesToCheckSum; ++i)
            {
                CalculateCRC(bytes[i], ref crc);
            }
            return ((ushort)~crc);
        }

        /// <summary>
        /// The shift by 15 has no effect on the test below, which only checks whether the low bit
        /// of value XOR temp was set.
        /// </summary>
        private static void CalculateCRC(byte p, ref ushort crc)
        {
            uint value = crc;
            uint temp = p;
            for (int i = 0; i < 8; ++i)
            {
                uint mix = (value ^ temp) & (1U);
                mix = mix << 15;
                temp >>= 1;
                value >>= 1;
                if (mix != 0)
                {
                    value ^= 0xA001;
                }
            }
            crc = (ushort)value;
        }

        /// <summary>
        /// Computes the crc16 and returns a 2 byte array.
        /// </summary>
        /// <param name="bytes">The bytes to be checksummed.</param>
        public byte[] ComputeChecksumBytes(byte[] bytes, int numberOfBytesToCheckSum)
        {
            ushort crc = ComputeChecksum(bytes, numberOfBytesToCheckSum);
            // The CRC is sent low byte first: 0x1234 goes out as 0x34, 0x12.
            return new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8) };
        }


    }
}
