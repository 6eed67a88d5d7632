/*
 * Holds a weekly logging schedule as seven 32-bit masks, one per day, where bit n enables logging
 * in hour n. The byte-array constructor fills the masks from a 28-byte packet, four bytes per day
 * from Monday at offset 0 to Sunday at offset 24, matching the Mapping offsets on the properties.
 * GetLoggingEnabled and SetLoggingEnabled pick the mask for a DayOfWeek, then test, set or clear
 * one hour's bit in it.
 */
using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	public class TCLoggerSelectiveLogging : TCLoggerPacketBase
	{
		public TCLoggerSelectiveLogging() :
			base(28)
		{
			NumberOfBytesInArray = 28;
		}

		public TCLoggerSelectiveLogging(byte[] value) :
			base(value.Length)
		{
			// Any other length is rejected before reading, since seven four-byte reads need
			// exactly 28 bytes.
			if (value.Length != 28) {
				throw new ArgumentException("The array of byte passed into this was not 28 bytes in length", "value");
			}
			NumberOfBytesInArray = value.Length;
			// Each mask is read with BitConverter, so its bytes are taken in the machine's byte
			// order.
			Monday = BitConverter.ToUInt32(value, 0);
			Tuesday = BitConverter.ToUInt32(value, 4);
			Wednesday = BitConverter.ToUInt32(value, 8);
			Thursday = BitConverter.ToUInt32(value, 12);
			Friday = BitConverter.ToUInt32(value, 16);
			Saturday = BitConverter.ToUInt32(value, 20);
			Sunday = BitConverter.ToUInt32(value, 24);
		}

		[Category("Day Selections"), Mapping(0), Description("The Monday selections")]
		public uint Monday { get; set; }

		[Category("Day Selections"), Mapping(4), Description("The Tuesday selections")]
		public uint Tuesday { get; set; }

		[Category("Day Selections"), Mapping(8), Description("The Wednesday selections")]
		public uint Wednesday { get; set; }

		[Category("Day Selections"), Mapping(12), Description("The Thursday selections")]
		public uint Thursday { get; set; }

		[Category("Day Selections"), Mapping(16), Description("The Friday selections")]
		public uint Friday { get; set; }

		[Category("Day Selections"), Mapping(20), Description("The Saturday selections")]
		public uint Saturday { get; set; }

		[Category("Day Selections"), Mapping(24), Description("The Sunday selections")]
		public uint Sunday { get; set; }

		/// <summary>
		/// Returns false for a DayOfWeek outside Sunday to Saturday. Example: hour 9 tests mask
		/// 0x200, so with Monday = 0x200, Monday at hour 9 gives true.
		/// </summary>
		public Boolean GetLoggingEnabled(DayOfWeek dow, int hour)
		{
			UInt32 test = 0xffff;
			switch (dow)
			{
				case DayOfWeek.Sunday:
					test = Sunday;
					break;
				case DayOfWeek.Monday:
					test = Monday;
					break;
				case DayOfWeek.Tuesday:
					test = Tuesday;
					break;
				case DayOfWeek.Wednesday:
					test = Wednesday;
					break;
				case DayOfWeek.Thursday:
					test = Thursday;
					break;
				case DayOfWeek.Friday:
					test = Friday;
					break;
				case DayOfWeek.Saturday:
					test = Saturday;
					break;
				default:
					return false;
			}
			return (test & (1 << hour)) > 0;
		}

		/// <summary>
		/// Sets the hour's bit in that day's mask when state is true and clears it when false,
		/// leaving the other hours unchanged. An undefined DayOfWeek changes nothing. Example:
		/// clearing hour 0 when Sunday = 0x3 leaves 0x2.
		/// </summary>
		public void SetLoggingEnabled(DayOfWeek dow, int hour, Boolean state)
		{
			if (state)
			{
				switch (dow)
				{
					case DayOfWeek.Sunday:
						Sunday = Sunday | (UInt32)(1 << hour);
						break;
					case DayOfWeek.Monday:
						Monday = Monday | (UInt32)(1 << hour);
						break;
					case DayOfWeek.Tuesday:
						Tuesday = Tuesday | (UInt32)(1 << hour);
						break;
					case DayOfWeek.Wednesday:
						Wednesday = Wednesday | (UInt32)(1 << hour);
						break;
					case DayOfWeek.Thursday:
						Thursday = Thursday | (UInt32)(1 << hour);
						break;
					case DayOfWeek.Friday:
						Friday = Friday | (UInt32)(1 << hour);
						break;
					case DayOfWeek.Saturday:
						Saturday = Saturday | (UInt32)(1 << hour);
						break;
				}
			}
			else
			{
				switch (dow)
				{
					case DayOfWeek.Sunday:
						Sunday = Sunday & (UInt32)~(1 << hour);
						break;
					case DayOfWeek.Monday:
						Monday = Monday & (UInt32)~(1 << hour);
						break;
					case DayOfWeek.Tuesday:
						Tuesday = Tuesday & (UInt32)~(1 << hour);
						break;
					case DayOfWeek.Wednesday:
						Wednesday = Wednesday & (UInt32)~(1 << hour);
						break;
					case DayOfWeek.Thursday:
						Thursday = Thursday & (UInt32)~(1 << hour);
						break;
					case DayOfWeek.Friday:
						Friday = Friday & (UInt32)~(1 << hour);
						break;
					case DayOfWeek.Saturday:
						Saturday = Saturday & (UInt32)~(1 << hour);
						break;
				}
			}

		}



	}
}
