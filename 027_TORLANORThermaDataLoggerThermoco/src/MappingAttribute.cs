/*
 * Attribute that places a packet property in a byte array. It holds an offset, and either a byte
 * length or a bit number (both kept in Length), a decoding mode and a failure mode. Bit mappings
 * can also give the values that a 1 and a 0 bit stand for. Each constructor rejects a negative
 * offset, and the bit forms accept bit numbers only from 0 to 7.
 */
using System;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public class MappingAttribute : Attribute
    {
        #region Constructors

        /// <summary>
        /// For fields that span several bytes, such as strings: Mapping(0, 32) covers bytes 0 to
        /// 31.
        /// </summary>
        public MappingAttribute(Int32 offset, Int32 length)
        {
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            this.Offset = offset;
            this.Length = length;
            this.Mode = MappingMode.OffsetAndLength;
        }

        /// <summary>
        /// Length stays 0 and Failure stays Unknown with this form.
        /// </summary>
        public MappingAttribute(Int32 offset)
        {
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            this.Offset = offset;
            this.Mode = MappingMode.OffsetOnly;
        }

        /// <summary>
        /// Chains to the offset-only check, then overrides the OffsetOnly mode with the given one.
        /// </summary>
        public MappingAttribute(Int32 offset, MappingMode mode, FailureMode failure)
            : this(offset)
        {
            Failure = failure;
            this.Mode = mode;
        }

        /// <summary>
        /// Argument order is the value for a set bit, then the value for a clear bit. Mapping(32,
        /// 0, 2, 1) reads bit 0 of byte 32 and gives 2 when it is set and 1 when it is clear.
        /// </summary>
        public MappingAttribute(Int32 offset, Int32 bitNumber, Int32 setTo1Value, Int32 Setto0Value)
        {
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            if (bitNumber < 0)
            {
                throw new ArgumentOutOfRangeException("bitNumber");
            }

            if (bitNumber > 7)
            {
                throw new ArgumentOutOfRangeException("bitNumber");
            }

            this.Offset = offset;
            this.Length = bitNumber;
            this.Mode = MappingMode.BitWiseA;
            this.ValueThatIsRepresentedBy0 = Setto0Value;
            this.ValueThatIsRepresentedBy1 = setTo1Value;
        }

        /// <summary>
        /// Only modes that make sense for a bit may be used here. OffsetOnly, OffsetAndLength and
        /// DateOnly are rejected. Both represented values stay 0.
        /// </summary>
        public MappingAttribute(Int32 offset, Int32 bitNumber, MappingMode mm)
        {
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            if (bitNumber < 0)
            {
                throw new ArgumentOutOfRangeException("bitNumber");
            }

            if (bitNumber > 7)
            {
                throw new ArgumentOutOfRangeException("bitNumber");
            }

            if ((mm == MappingMode.OffsetOnly) || (mm == MappingMode.OffsetAndLength) || (mm == MappingMode.DateOnly))
            {
                throw new ArgumentOutOfRangeException("mm");
            }

            this.Offset = offset;
            this.Length = bitNumber;
            this.Mode = mm;

        }

        #endregion

        /// <summary>
        /// Numbering skips 5: Unknown is 0, BitWiseA 1, OffsetOnly 2, OffsetAndLength 3, DateOnly
        /// 4, DateFormatShortArm 6 and DateFormatNumberOfSeconds 7.
        /// </summary>
        public enum MappingMode
        {
            Unknown,
            BitWiseA,
            OffsetOnly,
            OffsetAndLength,
            DateOnly,
            DateFormatShortArm = 6,
            DateFormatNumberOfSeconds
        }

        public enum FailureMode
        {
            Unknown,
            ThrowException,
            SetAsNull
        }

        public Int32 Offset { get; private set; }

        /// <summary>
        /// Holds the byte count for OffsetAndLength and the bit number (0 to 7) for bit mappings.
        /// </summary>
        public Int32 Length { get; private set; }

        public MappingMode Mode { get; private set; }

        public FailureMode Failure { get; private set; }

        public int ValueThatIsRepresentedBy1 { get; private set; }

        public int ValueThatIsRepresentedBy0 { get; private set; }
    }
}
