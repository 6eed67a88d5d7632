/*
 * Converts between DateTime values and the logger's packed byte fields: a four-byte date-and-time
 * field and a two-byte date-only field. Writers shift the UTC value by the PC's current local
 * offset before packing. Readers unpack and shift back, by a supplied offset for the four-byte
 * field and by the current one for the date-only field. On write, a field of all 0xFF bytes marks
 * no value. On read, all 0xFF or all 0x00 gives RepresentsInvalidValue or NotSpecified instead of
 * a date. Byte order is the machine's, as BitConverter uses it.
 */
using System;
using System.Runtime.CompilerServices;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataLoggerMK1.Protocol;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol
{
	public static class PacketCommonExtensions
    {
		public static void SetDateTimeToArray(this byte[] rv, int p, DateTime? nullable)
		{
			// A null value writes the four-byte no-value marker instead of packing a date.
			if (nullable == null)
			{
				rv[p + 0] = 0xFF;
				rv[p + 1] = 0xFF;
				rv[p + 2] = 0xFF;
				rv[p + 3] = 0xFF;
			}
			else
			{
				rv.SetDateTimeToArray(p, new UtcDateTimeOrNotSpecified()
				{
					Value = nullable.Value,
					State = DateTimeOrNotSpecifiedState.ValidDateTime
				});
			}
		}

		public static void SetDateTimeToArray(this byte[] rv, int p, UtcDateTimeOrNotSpecified nullable)
		{
			// A null wrapper leaves the four bytes untouched, and Unknown state is rejected as an
			// argument error.
			if (nullable == null)
				return;

			if (nullable.State == DateTimeOrNotSpecifiedState.Unknown)
				throw new ArgumentException();
			if (nullable.State == DateTimeOrNotSpecifiedState.RepresentsInvalidValue)
			{
				rv[p + 0] = 0xFF;
				rv[p + 1] = 0xFF;
				rv[p + 2] = 0xFF;
				rv[p + 3] = 0xFF;
				return;
			}

			// The device fields hold local wall-clock time, so the UTC value is shifted by the
			// PC's offset at the moment of writing.
			DateTime dt = nullable.Value + TimeZoneHelper.Current;

			// The setters only OR bits in, so this relies on starting from a fresh zero struct.
			DateTime_PackedForSavedReading dp = new DateTime_PackedForSavedReading()
			{
				day = unchecked((UInt32)dt.Day),
				month = unchecked((UInt32)dt.Month),
				year = unchecked((UInt32)dt.Year),
				hours = unchecked((UInt32)dt.Hour),
				minutes = unchecked((UInt32)dt.Minute),
				seconds = unchecked((UInt32)dt.Second),
			};

			Array.Copy(BitConverter.GetBytes(dp.bitvector1), 0, rv, p, 4);
		}

		public static void SetDateToArray(this byte[] rv, int p1, UtcDateTimeOrNotSpecified rtc)
		{
			if (rtc.State == DateTimeOrNotSpecifiedState.ValidDateTime)
			{
				DateTime dt = rtc.Value + TimeZoneHelper.Current;

				// These bits match the low 15 bits of the four-byte field: day in bits 0-4, month
				// in 5-8 and years since 2015 in 9-14. Example: 2024-03-15 gives 15 | 3<<5 (96) |
				// 9<<9 (4608) = 4719, which is 0x126F.
				int day   = dt.Day & 0b_00000_00000_11111;
				int month =	(dt.Month << 5) & 0b_00000_01111_00000;
				int year  = ((dt.Year - 2015) << 9) & 0b_111111_0000_00000;
			
				ushort v = unchecked((ushort)(
					day 
					| month
					| year
					));

				Array.Copy(BitConverter.GetBytes(v), 0, rv, p1, 2);
			}
			else
			{
				rv[p1 + 0] = 0xFF;
				rv[p1 + 1] = 0xFF;
			}
		}

		public static Version GetVersionFromArray(this byte[] rv, int offset)
		{
			return new Version(rv[offset + 0], rv[offset + 1], rv[offset + 2], rv[offset + 3]);
		}

		public static UtcDateTimeOrNotSpecified GetDateTimeFromArray(this byte[] rv, int offset, TimeSpan instrumentOffsetFromUTC)
		{
			if (rv[offset + 3] == 0xFF && rv[offset + 2] == 0xFF && rv[offset + 1] == 0xFF && rv[offset + 0] == 0xFF)
				return new UtcDateTimeOrNotSpecified() { State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue };

			// An all-zero field is treated the same as the 0xFF no-value marker.
			if (rv[offset + 3] == 0x00 && rv[offset + 2] == 0x00 && rv[offset + 1] == 0x00 && rv[offset + 0] == 0x00)
				return new UtcDateTimeOrNotSpecified() { State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue };

			DateTime_PackedForSavedReading pdt = new DateTime_PackedForSavedReading()
			{
				bitvector1 = BitConverter.ToUInt32(rv, offset)
			};

			// Out-of-range fields, such as month 0 or 13, make the DateTime constructor throw, and
			// the caller then gets null rather than a NotSpecified instance.
			try
			{
				DateTime rtc = new DateTime(
					unchecked((int)pdt.year),
					unchecked((int)pdt.month),
					unchecked((int)pdt.day),
					unchecked((int)pdt.hours),
					unchecked((int)pdt.minutes),
					unchecked((int)pdt.seconds));
		
					return new UtcDateTimeOrNotSpecified()
				{
					State = DateTimeOrNotSpecifiedState.ValidDateTime,
					Value = rtc - instrumentOffsetFromUTC
				};
			}
			catch
			{
				return null;
			}
		}

		public static UtcDateTimeOrNotSpecified GetDateFromArray(this byte[] rv, int offset)
		{
			if (rv[offset] == 0x00 && rv[offset + 1] == 0x00)
			{
				return UtcDateTimeOrNotSpecified.NotSpecified;
			}
			else if (rv[offset] == 0xFF && rv[offset + 1] == 0xFF)
			{
				return UtcDateTimeOrNotSpecified.NotSpecified;
			}

			try {
				ushort rvRtc = BitConverter.ToUInt16(rv, offset);

				int day	  = rvRtc & 0b_00000_00000_11111;
				int month = (rvRtc & 0b_00000_01111_00000) >> 5;
				int year  = (rvRtc & 0b_111111_0000_00000) >> 9;

				// Subtracts the local offset that encoding adds, so a round trip restores the
				// original instant.
				return new UtcDateTimeOrNotSpecified()
				{
					Value = new DateTime(year + 2015, month, day, 0, 00, 00) - TimeZoneHelper.Current,
					State = DateTimeOrNotSpecifiedState.ValidDateTime
				};
		}
			catch
			{
				return UtcDateTimeOrNotSpecified.NotSpecified;
			}
		}
	}
}
