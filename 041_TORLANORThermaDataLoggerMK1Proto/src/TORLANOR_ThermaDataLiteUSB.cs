/*
 * Converts dates, date-times and version numbers to and from the byte layouts the logger uses. A
 * date-time takes four bytes holding a DateTime_PackedForSavedReading bit field, a date takes two
 * bytes with a year counted from 2015, and a version takes four single-byte parts. A missing or
 * invalid value is written as all 0xFF bytes, and on reading, both all-0xFF and all-zero count as
 * invalid. Values are stored as wall-clock time: writing adds the current local UTC offset, and
 * reading subtracts either a supplied instrument offset or the current local offset.
 */
using System;
using System.Text;
using LibUsbDotNet.Main;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using LibUsbDotNet.DeviceNotify;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
    public static class TimeZoneHelper
    {
        public static TimeSpan Current
        {
            get
            {
                // Read at each call, so it follows daylight-saving changes on this machine.
                return DateTimeOffset.Now.Offset;
            }
        }
    }
    #pragma warning disable CA1040
    public static class PacketCommonExtensions
    {
		public static void SetDateTimeToArray(this byte[] rv, int p, DateTime? nullable)
		{
            // A null DateTime becomes the four-byte 0xFF invalid marker.
            if(!nullable.HasValue)
            {
                rv[p] = 0xff;
                rv[p + 1] = 0xff;
                rv[p + 2] = 0xff;
                rv[p + 3] = 0xff;
            }
            else
            {
                rv.SetDateTimeToArray(p, new UtcDateTimeOrNotSpecified() { Value = nullable.Value, State = DateTimeOrNotSpecifiedState.ValidDateTime });
            }
		}

		public static void SetDateTimeToArray(this byte[] rv, int p, UtcDateTimeOrNotSpecified nullable)
		{
            // A null wrapper leaves the four bytes unchanged.
            if (nullable == null)
            {
                return;
            }

			// Unknown is rejected; only ValidDateTime and RepresentsInvalidValue can be encoded.
			if (nullable.State == DateTimeOrNotSpecifiedState.Unknown)
				throw new ArgumentException();

			if (nullable.State == DateTimeOrNotSpecifiedState.RepresentsInvalidValue)
            {
                rv[p] = 0xff;
                rv[p + 1] = 0xff;
                rv[p + 2] = 0xff;
                rv[p + 3] = 0xff;
                return;
            }

			// Shifts the value by this machine's current UTC offset, so the packed fields hold
			// local wall-clock time. For example, 08:00 UTC at offset +02:00 packs hour 10.
			var utcDateTime = nullable.Value + TimeZoneHelper.Current; 

			// The struct starts at zero, which its OR-only setters rely on. Years outside 2015 to
			// 2078 wrap, because only six bits of the year are kept.
			DateTime_PackedForSavedReading tmp = new DateTime_PackedForSavedReading()
			{
				day = (uint)utcDateTime.Day,
				month = (uint)utcDateTime.Month,
				year = (uint)utcDateTime.Year,
				hours = (uint)utcDateTime.Hour,
				minutes = (uint)utcDateTime.Minute,
				seconds = (uint)utcDateTime.Second,
			};

			// Copies the bit field in machine byte order.
			Array.Copy(BitConverter.GetBytes(tmp.bitvector1), 0, rv, p, 4);
        }

        public static void SetDateToArray(this byte[] rv, int p1, UtcDateTimeOrNotSpecified rtc)
        {
            if(rtc.State == DateTimeOrNotSpecifiedState.ValidDateTime)
            {
                var instrument = rtc.Value + TimeZoneHelper.Current;
                int d = (instrument.Day) & 0x1f;
                int m = (instrument.Month << 5) & 0x01E0;
                // Subtraction binds before the shift, so this is (Year - 2015) << 9. For example,
                // 15 March 2021 gives 15 | 3<<5 | 6<<9 = 0x0C6F, stored as 6F 0C on a
                // little-endian machine.
                int y = (instrument.Year - 2015 << 9) & 0x7E00;
				ushort nv = (ushort)(d | m | y);
                Array.Copy(BitConverter.GetBytes(nv), 0, rv, p1, 2);
            }
            else
            {
                // Any state other than ValidDateTime, including Unknown, writes the two-byte 0xFF
                // marker.
                rv[p1] = 0xff;
                rv[p1 + 1] = 0xff;
            }
        }

        public static Version GetVersionFromArray(this byte[] rv, int offset)
        {
            // Each byte becomes one version part, so every part ranges from 0 to 255.
            return new Version(rv[offset + 0], rv[offset + 1], rv[offset + 2], rv[offset + 3]);
        }

        public static UtcDateTimeOrNotSpecified GetDateTimeFromArray(this byte[] rv, int offset, TimeSpan instrumentOffsetFromUTC)
		{
            // because of the use of the old Logger time stamping in here some may have been saved with FF FF FF FF

            if (rv[offset + 3] == 0xff && rv[offset + 2] == 0xff && rv[offset + 1] == 0xff && rv[offset + 0] == 0xff)
			{
				return new UtcDateTimeOrNotSpecified() { State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue };
			}

			// All-zero bytes are treated the same as the 0xFF marker.
			if (rv[offset + 3] == 0x00 && rv[offset + 2] == 0x00 && rv[offset + 1] == 0x00 && rv[offset + 0] == 0x00)
			{
				return new UtcDateTimeOrNotSpecified() { State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue };
			}

			var x = new DateTime_PackedForSavedReading()
			{
				bitvector1 = BitConverter.ToUInt32(rv, offset),
			};

			try
			{
				return new UtcDateTimeOrNotSpecified()
				{
					State = DateTimeOrNotSpecifiedState.ValidDateTime,
					Value = new DateTime((int)x.year, (int)x.month, (int)x.day,
						(int)x.hours, (int)x.minutes, (int)x.seconds) - instrumentOffsetFromUTC
				};
			}
			catch
			{
				// Field values the DateTime constructor rejects, such as month 0 or day 31 in
				// April, return null rather than an invalid marker, so callers must check for
				// null.
				return null;
			}
		}

		public static UtcDateTimeOrNotSpecified GetDateFromArray(this byte[] rv, int offset)
        {
			// in case of devices programmed with old firmware.
			if (rv[offset] == 0x00 && rv[offset + 1] == 0x00)
				return UtcDateTimeOrNotSpecified.NotSpecified;
			// Both 0x0000 and 0xFFFF mean no date. Decoding failures also return NotSpecified,
			// unlike GetDateTimeFromArray, which returns null.
			if (rv[offset] == 0xff && rv[offset + 1] == 0xff)
				return UtcDateTimeOrNotSpecified.NotSpecified;
			try
			{
				var number = BitConverter.ToUInt16(rv, offset);

				int d = ((number & 0x1f));
				int m = (((number & 0x01E0) >> 5));
				int y = (((number & 0x7E00) >> 9));
				// The decoded midnight is treated as local time and converted with the current
				// machine offset, not with an instrument offset.
				var result = new DateTime(y + 2015, m, d, 0, 0, 0) - TimeZoneHelper.Current;

				return new UtcDateTimeOrNotSpecified() { Value = result, State = DateTimeOrNotSpecifiedState.ValidDateTime };
			}
			catch
			{
				return UtcDateTimeOrNotSpecified.NotSpecified;
			}
		}
	}
    #pragma warning restore CA1040
}
