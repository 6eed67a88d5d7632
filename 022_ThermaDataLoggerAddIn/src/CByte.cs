/*
 * Wraps one byte and shows each of its eight bits as a boolean property. The properties read and
 * write Value through static helpers that test, set or clear a single bit using the mask 1 shifted
 * left by the bit number. Separate static helpers convert packed BCD bytes to and from integers.
 */
namespace ThermaDataLoggerAddIn
{
    public class CByte
    {
        public CByte()
        {
            Value = 0;
        }

        public CByte(byte value)
        {
            Value = value;
        }

        public byte Value { get; set; }
        /// <summary>
        /// Each BitN setter rebuilds Value with only bit N changed, so the other seven bits keep
        /// their state; Bit0 is the least significant bit.
        /// </summary>
        public bool Bit0 { get => CheckBit(Value, 0); set => Value = value ? SetBit(Value, 0) : ClearBit(Value, 0); }
        public bool Bit1 { get => CheckBit(Value, 1); set => Value = value ? SetBit(Value, 1) : ClearBit(Value, 1); }
        public bool Bit2 { get => CheckBit(Value, 2); set => Value = value ? SetBit(Value, 2) : ClearBit(Value, 2); }
        public bool Bit3 { get => CheckBit(Value, 3); set => Value = value ? SetBit(Value, 3) : ClearBit(Value, 3); }
        public bool Bit4 { get => CheckBit(Value, 4); set => Value = value ? SetBit(Value, 4) : ClearBit(Value, 4); }
        public bool Bit5 { get => CheckBit(Value, 5); set => Value = value ? SetBit(Value, 5) : ClearBit(Value, 5); }
        public bool Bit6 { get => CheckBit(Value, 6); set => Value = value ? SetBit(Value, 6) : ClearBit(Value, 6); }
        public bool Bit7 { get => CheckBit(Value, 7); set => Value = value ? SetBit(Value, 7) : ClearBit(Value, 7); }

        /// <summary>
        /// All three bit helpers accept only bit numbers 0 to 7 and throw
        /// ArgumentOutOfRangeException for anything else.
        /// </summary>
        public static bool CheckBit(byte value, int bitNumber)
        {
            if (bitNumber < 0 || bitNumber > 7)
            {
                throw new System.ArgumentOutOfRangeException(nameof(bitNumber));
            }

            return (value & (1 << bitNumber)) != 0;
        }

        public static byte SetBit(byte value, int bitNumber)
        {
            if (bitNumber < 0 || bitNumber > 7)
            {
                throw new System.ArgumentOutOfRangeException(nameof(bitNumber));
            }

            // For example, 0x00 with bit 7 gives 0x80.
            return (byte)(value | (1 << bitNumber));
        }

        public static byte ClearBit(byte value, int bitNumber)
        {
            if (bitNumber < 0 || bitNumber > 7)
            {
                throw new System.ArgumentOutOfRangeException(nameof(bitNumber));
            }

            // Inverting the mask keeps every bit except the chosen one, so 0xFF with bit 3 gives
            // 0xF7.
            return (byte)(value & ~(1 << bitNumber));
        }

        public static int BCDtoInt(byte value)
        {
            // The high nibble holds tens and the low nibble holds units, so 0x42 gives 4*10+2 =
            // 42.
            return ((value >> 4) * 10 + (value & 0xF));
        }

        public static byte IntToBCD(int value)
        {
            // Tens go into the high nibble and units into the low nibble, so 42 becomes (4<<4)|2 =
            // 0x42.
            return (byte)((value / 10 << 4) | (value % 10));
        }
    }
}
