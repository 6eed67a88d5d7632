/*
 * Packs a date and time into one 32-bit word: day in bits 0-4, month in 5-8, years since 2015 in
 * 9-14, seconds in 15-20, minutes in 21-26 and hours in 27-31. Each setter masks its value and ORs
 * it in without clearing the old bits, so each field must be set once, on a zero word.
 */
using System;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
	public struct DateTime_PackedForSavedReading
	{
		public UInt32 bitvector1;

		public UInt32 seconds
		{
			get
			{
				return (bitvector1 & 0b_00000_000000_111111_000000_0000_00000) >> 15;
			}
			set
			{
				bitvector1 = bitvector1 | ((value & 0b111111) << 15);
			}
		}
		public UInt32 minutes
		{
			get
			{
				return (bitvector1 & 0b_00000_111111_000000_000000_0000_00000) >> 21;
			}
			set
			{
				bitvector1 = bitvector1 | ((value & 0b111111) << 21);
			}
		}
		public UInt32 hours
		{
			get
			{
				return (bitvector1 & 0b_11111_000000_000000_000000_0000_00000) >> 27;
			}
			set
			{
				bitvector1 = bitvector1 | ((value & 0b11111) << 27);
			}
		}

		public UInt32 day
		{
			get
			{
				return (bitvector1 & 0b_00000_000000_000000_000000_0000_11111);
			}
			set
			{
				bitvector1 = bitvector1 | (value & 0b11111);
			}
		}

		public UInt32 month
		{
			get
			{
				return (bitvector1 & 0b_00000_000000_000000_000000_1111_00000) >> 5;
			}
			set
			{
				bitvector1 = bitvector1 | ((value & 0b1111) << 5);
			}
		}

		public UInt32 year
		{
			get
			{
				// Six bits cover the years 2015 to 2078.
				return ((bitvector1 & 0b_00000_000000_000000_111111_0000_00000) >> 9) + 2015;
			}
			set
			{
				bitvector1 = bitvector1 | (((value - 2015) & 0b111111) << 9);

			}
		}
	}
}
