using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol
{
    /// <summary>
    /// This is the saved reading record.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SavedReading
    {
        /// <summary>
        /// Bytes of one saved reading: four 2-byte inputs, the 4-byte packed time and the log number.
        /// </summary>
        public const int SavedReadingSize = 13;

        /// <summary>
        /// These sections are laid out from the low bit upward: hours 5 bits, minutes 6, seconds 6,
        /// years since 2000 6, month 4, day 5. That fills all 32 bits. The order of creation fixes
        /// the wire layout, so reordering them changes the format.
        /// </summary>
        internal static BitVector32.Section hoursSection =
            BitVector32.CreateSection(31);

        internal static BitVector32.Section minutesSection =
            BitVector32.CreateSection(63, hoursSection);

        internal static BitVector32.Section secondsSection =
            BitVector32.CreateSection(63, minutesSection);

        internal static BitVector32.Section yearSection =
            BitVector32.CreateSection(63, secondsSection);

        internal static BitVector32.Section monthSection =
            BitVector32.CreateSection(15, yearSection);

        internal static BitVector32.Section daySection =
            BitVector32.CreateSection(31, monthSection);

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SavedReading()
        {

        }
        /// <summary>
        /// Create from a source array at a given offset
        /// </summary>
        /// <param name="source"></param>
        /// <param name="offset"></param>
        public SavedReading(byte[] source, int offset)
        {
            this.Input1Reading = new TemperatureStorage(source, offset);
            offset += 2;
            this.Input2Reading = new TemperatureStorage(source, offset);
            offset += 2;
            this.Input3Reading = new TemperatureStorage(source, offset);
            offset += 2;
            this.Input4Reading = new TemperatureStorage(source, offset);
            offset += 2;

            // This reads in host byte order, which matches GetBytes on the same machine.
            BitVector32 bits = new BitVector32(BitConverter.ToInt32(source, offset));
            try
            {
                int year = bits[yearSection] + 2000;
                int month = bits[monthSection];
                int day = bits[daySection];
                int hours = bits[hoursSection];
                int minutes = bits[minutesSection];
                int seconds = bits[secondsSection];
                bool isValid = true;
                // Six bits allow years 2000-2063, so anything before 2019 is treated as no time.
                if ((year < 2019) || (year > 2099))
                {
                    isValid = false;
                }
                if ((month < 1) || (month > 12))
                {
                    isValid = false;
                }
                // Day is checked only against 1-31, and an impossible date such as 30 February is
                // caught by the handler below.
                if ((day < 1) || (day > 31))
                {
                    isValid = false;
                }
                if ((hours < 0) || (hours > 23))
                {
                    isValid = false;
                }
                if ((minutes < 0) || (minutes > 59))
                {
                    isValid = false;
                }
                if ((seconds < 0) || (seconds > 59))
                {
                    isValid = false;
                }

                if (isValid)
                {
                    this.ReadingTime = new DateTime(year, month, day, hours, minutes, seconds);
                }
                else
                {
                    this.ReadingTime = null;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                this.ReadingTime = null;
            }
            offset += 4;
            // Only the low 6 bits are kept. GetBytes writes the whole int cast to a byte, so
            // values above 63 do not round-trip.
            this.LogNumber = source[offset + 0] & 63;
        }

        /// <summary>
        /// Create the raw bytes that this instance represents.
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            byte[] rv = new byte[13];
            Array.Copy(this.Input1Reading.GetBytes(), 0, rv, 0, 2);
            Array.Copy(this.Input2Reading.GetBytes(), 0, rv, 2, 2);
            Array.Copy(this.Input3Reading.GetBytes(), 0, rv, 4, 2);
            Array.Copy(this.Input4Reading.GetBytes(), 0, rv, 6, 2);
            if (this.ReadingTime.HasValue)
            {
                BitVector32 bits;
                // Setting a BitVector32 section value larger than its mask throws. The stored year
                // must be 0-63, which means 2000-2063, and a later year throws here.
                bits = new BitVector32();
                bits[hoursSection] = this.ReadingTime.Value.Hour;
                bits[minutesSection] = this.ReadingTime.Value.Minute;
                bits[secondsSection] = this.ReadingTime.Value.Second;
                bits[daySection] = this.ReadingTime.Value.Day;
                bits[monthSection] = this.ReadingTime.Value.Month;
                bits[yearSection] = this.ReadingTime.Value.Year - 2000;
                Array.Copy(BitConverter.GetBytes(bits.Data), 0, rv, 8, 4);
            }
            else
            {
                // Filling the four bytes with 0xde marks a missing time. On reading it decodes to
                // year 55, month 13, which fails the month check and gives null.
                rv[8] = 0xde;
                rv[9] = 0xde;
                rv[10] = 0xde;
                rv[11] = 0xde;
            }

            rv[12] = (byte)this.LogNumber;
            return rv;
        }


        /// <summary>
        /// The reading timestamp (stored as packed date and time bit fields) or null if the time isn't valid.
        /// </summary>
        public DateTime? ReadingTime { get; set; }

        /// <summary>
        /// Number of logs since last cleared (only the low 6 bits of the stored byte are used, so up to 63).
        /// </summary>
        public int LogNumber { get; set; }

        /// <summary>
        /// Input 1's reading at the time of the record being saved
        /// </summary>
        public TemperatureStorage Input1Reading { get; set; }

        /// <summary>
        /// Input 2's reading at the time of the record being saved
        /// </summary>
        public TemperatureStorage Input2Reading { get; set; }

        /// <summary>
        /// Input 3's reading at the time of the record being saved
        /// </summary>
        public TemperatureStorage Input3Reading { get; set; }

        /// <summary>
        /// Input 4's reading at the time of the record being saved
        /// </summary>
        public TemperatureStorage Input4Reading { get; set; }
    }
}
