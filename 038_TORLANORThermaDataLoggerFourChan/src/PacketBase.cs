/*
 * Holds the logger protocol's packet number and packet size tables, a base class that checks a
 * received buffer before a derived packet reads it, and byte-array helpers for dates, times and
 * versions. A derived packet supplies PacketSize and PacketNo, and the base constructor reads both
 * while validating, before any derived constructor body has run. Field layouts can be recorded as
 * offset, length and description entries. Dates use two encodings: a six-byte day, month, year,
 * second, minute, hour form and a two-byte packed date.
 */
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol
{
    public static class PacketNumbers
    {
        /// <summary>
        /// Each value is the byte a packet starts with; PacketBase compares source[index] with a
        /// derived class's PacketNo.
        /// </summary>
        public static byte ActionPacket = 6;
        public static byte RequestInformationPacket = 1;
        public static byte InstrumentConfigurationPacket = 2;
        public static byte InstrumentStatusPacket = 3;
        public static byte SavedReadingsPacket = 5;
        public static byte AlarmSettingsPacket = 4;
        public static byte InstrumentFactoryConfiguration = 7;
        public static byte ProductionPacket = 8;
        public static byte InputNames12Packet = 10;
        public static byte TrimSettingsPacket = 11;
        public static byte InputNames34Packet = 12;

    }

    /// <summary>
    /// Item1 holds the field offset, Item2 its length and Item3 its description; the properties
    /// below only rename them.
    /// </summary>
    public class PacketMemberMetaInformation : Tuple<int, int, string>
    {
        public PacketMemberMetaInformation(int item1, int item2, string item3)
            : base(item1, item2, item3)
        {
        }

        public int Offset
        {
            get
            {
                return base.Item1;
            }
        }

        public int Length
        {
            get
            {
                return base.Item2;
            }
        }

        public string Description
        {
            get
            {
                return base.Item3;
            }
        }
    }

    public abstract class PacketBase : IPacketBase
    {
        internal static int _PacketNumberOffset;

        public abstract uint PacketSize { get; }

        public abstract byte PacketNo { get; }

        public PacketBase()
        {

        }

        /// <summary>
        /// Only validates and does not parse. For example, with index 10 and a PacketSize of 47,
        /// source must hold at least 57 bytes and source[10] must equal PacketNo.
        /// </summary>
        public PacketBase(byte[] source, int index)
        {
            if(source == null)
            {
                throw new ArgumentNullException("source", "source should not be null");
            }
            if(source.Length < index)
            {
                throw new ArgumentOutOfRangeException("source", "Source array isn't long enough");
            }
            // index + PacketSize mixes int and uint, so the sum is computed as a long and cannot
            // wrap.
            if(source.Length < (index + PacketSize))
            {
                throw new ArgumentOutOfRangeException("source", "Source array isn't long enough - should be at least " + (index + PacketSize) + " bytes in size");
            }
            if(source[index] != PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Doesn't start with packet number");
            }
        }

        /// <summary>
        /// Parameters come as offset, description, length but are stored in the tuple as offset,
        /// length, description; the accessors undo this reordering.
        /// </summary>
        public static void AddMetaInformation(List<PacketMemberMetaInformation> packetInformation, int offset, string description, int length)
        {
            if(packetInformation == null)
            {
                throw new ArgumentNullException("packetInformation");
            }
            if(description == null)
            {
                throw new ArgumentNullException("description");
            }
            packetInformation.Add(new PacketMemberMetaInformation(offset, length, description));
        }

        public abstract byte[] GetBytes();
    }

    public static class PacketCommonExtensions
    {
        /// <summary>
        /// A null time fills only the four bytes p to p+3 with 0xff. A real time goes to the
        /// DateTime overload, which writes six bytes starting at p.
        /// </summary>
        public static void SetDateTimeToArray(this byte[] rv, int p, DateTime? nullable)
        {
            if (rv == null)
            {
                throw new ArgumentNullException("rv");
            }
            if (!nullable.HasValue)
            {
                rv[p] = rv[p + 1] = rv[p + 2] = rv[p + 3] = 0xff;
            }
            else
            {
                SetDateTimeToArray(rv, p, nullable.Value);
            }
        }

        /// <summary>
        /// Packs the day into bits 0-4, the month into bits 5-8 and the year minus 0x7df into bits
        /// 9-14. For example, day 17 and month 3 give 17 | (3 &lt;&lt; 5) = 113 before the year
        /// bits are added. The result is written in BitConverter's platform byte order.
        /// </summary>
        public static void SetDateToArray(this byte[] rv, int p1, DateTime rtc)
        {
            ushort bits = (ushort)(rtc.Day & 31);
            ushort num = (ushort)((rtc.Month << 5) & 480);
            ushort num2 = (ushort)(((rtc.Year - 0x7df) << 9) & 0x7e00);
            Array.Copy(BitConverter.GetBytes((ushort)(bits | num | num2)), 0, rv, p1, 2);
        }

        public static Version GetVersionFromArray(this byte[] rv, int offset)
        {
            if (rv == null)
            {
                throw new ArgumentNullException("rv");
            }

            // The four bytes become major, minor, build and revision, in that order.
            return new Version((int)rv[offset + 0], (int)rv[offset + 1], (int)rv[offset + 2], (int)rv[offset + 3]);
        }

        /// <summary>
        /// Returns null instead of throwing for bad values. The range checks reject out-of-range
        /// fields, such as a year byte above 99. A day that passes those checks but does not exist
        /// in its month, such as 31 in month 4, makes the DateTime constructor throw, and the catch
        /// turns that into null as well.
        /// </summary>
        public static DateTime? GetDateTimeFromArray(this byte[] rv, int offset)
        {
            if (rv == null)
            {
                throw new ArgumentNullException("rv");
            }

            int day = rv[offset + 0];
            int month = rv[offset + 1];
            int year = 2000 + rv[offset + 2];
            int second = rv[offset + 3];
            int minute = rv[offset + 4];
            int hour = rv[offset + 5];

            if ((year < 2000) || (year > 2099))
            {
                return null;
            }

            if ((month < 1) || (month > 12))
            {
                return null;
            }

            if ((day < 1) || (day > 31))
            {
                return null;
            }

            if ((hour < 0) || (hour > 23))
            {
                return null;
            }

            if ((minute < 0) || (minute > 59))
            {
                return null;
            }

            if ((second < 0) || (second > 59))
            {
                return null;
            }

            DateTime? dt;
            try
            {
                // The result is marked as local time, so it carries no time-zone offset.
                dt = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
            return dt;
        }

        /// <summary>
        /// Uses the same byte order as GetDateTimeFromArray, so the two round-trip for years
        /// 2000-2099. The caller must provide six bytes starting at p1.
        /// </summary>
        public static void SetDateTimeToArray(this byte[] rv, int p1, DateTime rtc)
        {
            if (rv == null)
            {
                throw new ArgumentNullException("rv");
            }

            rv[p1 + 0] = (byte)rtc.Day;
            rv[p1 + 1] = (byte)rtc.Month;
            // A year of 2023 is stored as 23. Years outside 2000-2255 do not fit in a byte and are
            // cut to the low 8 bits by the cast.
            rv[p1 + 2] = (byte)(rtc.Year - 2000);
            rv[p1 + 3] = (byte)rtc.Second;
            rv[p1 + 4] = (byte)rtc.Minute;
            rv[p1 + 5] = (byte)rtc.Hour;
        }

        /// <summary>
        /// Reverses SetDateToArray. Two zero bytes, or fields that form no real date (for example,
        /// day 0 with a nonzero month), both yield DateTime.MinValue.
        /// </summary>
        public static DateTime GetDateFromArray(this byte[] rv, int offset)
        {
            if (rv == null)
            {
                throw new ArgumentNullException("rv");
            }

            if ((rv[offset + 0] == 0) && (rv[offset + 1] == 0))
            {
                return DateTime.MinValue;
            }

            try
            {
                ushort value = BitConverter.ToUInt16(rv, offset);
                int day = value & 0x1f;
                int month = (value & 480) >> 5;
                int year = ((value & 0x7e00) >> 9) + 0x7df;
                return new DateTime(year, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            return DateTime.MinValue;
        }
    }

    public static class PacketSizes
    {
        public static uint ActionPacket
        {
            get
            {
                return 12;
            }
        }

        public static uint InstrumentConfigurationPacket
        {
            get
            {
                return 63;
            }
        }

        public static uint RequestInformationReport
        {
            get
            {
                return 5;
            }
        }

        public static uint InstrumentStatusPacket
        {
            get
            {
                return 47;
            }
        }

        public static uint SavedReadingsPacket
        {
            get
            {
                return 251;
            }
        }
        public static uint AlarmSettingsPacket
        {
            get
            {
                return 34;
            }
        }

        public static uint InstrumentFactoryConfiguration
        {
            get
            {
                return 52;
            }
        }

        public static uint ProductionPacket
        {
            get
            {
                return 41;
            }
        }

        public static uint InputNames12Packet
        {
            get
            {
                return 63;
            }
        }
        public static uint InputNames34Packet
        {
            get
            {
                return 63;
            }
        }

        /// <summary>
        /// Unlike the other sizes, this one is a public static field and not a read-only property,
        /// so other code can assign it.
        /// </summary>
        public static uint TrimSettingsPacket = 47;
    }
}
