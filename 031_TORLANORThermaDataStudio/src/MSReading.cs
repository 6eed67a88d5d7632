/*
 * Packs one probe reading into a 17-byte buffer. Byte 0 holds the probe ID, bytes 1–8 hold the
 * reading as a long counting thousandths, and bytes 9–16 hold the time as an OLE Automation date
 * double. The constructor writes through the property setters, so the buffer is filled when the
 * object is created.
 */
using MSDataViewer.AddInViews.Standard;
using System;
using System.Text;

namespace TORLANOR.ThermaDataStudio
{
    public class MSReading : IMSReading
    {

        public byte[] storage = new byte[17];

        public MSReading(int probeID, decimal reading, DateTime time, decimal offset)
        {
            this.iProbeID = probeID;
            this.Reading = reading;
            this.Time = time;
            this.Offset = offset;
        }
        public int iProbeID
        {
            get
            {
                return storage[0];
            }
            set
            {
                // The ID is cut to its low byte, so 300 is stored and read back as 44.
                storage[0] = (byte)value;
            }
        }
        public decimal Reading
        {
            get
            {
                return ((decimal)BitConverter.ToInt64(storage, 1)) / 1000;
            }
            set
            {
                // The cast to long truncates past three decimals, so 12.3456 is stored as 12345
                // and read back as 12.345.
                Array.Copy(BitConverter.GetBytes((long)(value * 1000)), 0, storage, 1, 8);
            }
        }
        public DateTime Time
        {
            get
            {
                return DateTime.FromOADate(BitConverter.ToDouble(storage, 9));
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value.ToOADate()), 0, storage, 9, 8);
            }
        }
        public decimal Offset
        {
            get
            {
                return 0.0m;
            }
            set
            {

            }
        }
    }
}
