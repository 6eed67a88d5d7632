/*
 * Packs a date and time into one 32-bit word: day in bits 0–4, month in 5–8, year minus 2015 in
 * 9–14, seconds in 15–20, minutes in 21–26 and hours in 27–31. Setters OR their bits in without
 * clearing, so each field should be set once on a zeroed value.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
	public struct DateTime_PackedForSavedReading
	{
		public uint bitvector1;

		public uint seconds
		{
			get
			{
				return ((bitvector1 & 0x1F8000) >> 15);
			}
			set
			{
				bitvector1 |= (value & 0x3F) << 15;
			}
		}

		public uint minutes
		{
			get
			{
				return ((bitvector1 & 0x7E00000) >> 21);
			}
			set
			{
				bitvector1 |= (value & 0x3F) << 21;
			}
		}

		public uint hours
		{
			get
			{
				return ((bitvector1 & 0xF8000000) >> 27);
			}
			set
			{
				bitvector1 |= (value & 0x1F) << 27;
			}
		}

		public uint day
		{
			get
			{
				return (bitvector1 & 0x1F);
			}
			set
			{
				bitvector1 |= (value & 0x1F);
			}
		}

		public uint month
		{
			get
			{
				return ((bitvector1 & 0x1E0) >> 5);
			}
			set
			{
				bitvector1 |= (value & 0xf) << 5;
			}
		}

		public uint year
		{
			get
			{
				// For example, 15 March 2021 10:20:30 packs to 0x528F0C6F, and this getter turns
				// its bits 0x0C00 back into 2021.
				return ((bitvector1 & 0x7E00) >> 9) + 2015;
			}
			set
			{
				bitvector1 |= ((value - 2015) & 0x3f) << 0x09;
			}
		}
	}
}
