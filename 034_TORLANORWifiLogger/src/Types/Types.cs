/*
 * Builds the byte and XML forms of logger data. StoredLoggerReading packs a reading into seven
 * bytes: three for a TemperatureStorage and four for a bit-packed timestamp. Its byte constructor
 * and ReadXml decode that same layout, and WriteXml stores GetByteRepresentation as base64.
 * TrimStorage packs an offset into two bytes, a 12-bit scaled value plus a 4-bit unit code.
 * UnpackedWithermMeasurement reads and writes five bytes: a flag byte followed by a
 * single-precision float.
 */
using System;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;

namespace TORLANOR.WifiLogger.Types
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand the reading into its properties.
    /// </summary>
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class StoredLoggerReading : IXmlSerializable
    {
        private DateTime time;
        private TemperatureStorage temperature;

        /// <summary>
        /// Unlike the byte constructor, which copies temperature.Sensor, this stores the sensor
        /// passed in, so Sensor and Temperature.Sensor can differ.
        /// </summary>
        public StoredLoggerReading(DateTime time, TemperatureStorage temperature, TemperatureStorage.SensorSource sensor)
        {
            this.time = time;
            this.temperature = temperature;
            this.Sensor = sensor;
        }

        public TemperatureStorage Temperature
        {
            get
            {
                return temperature;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
        }
        public TemperatureStorage.SensorSource Sensor { get; private set; }
        /// <summary>
        /// Bytes 0 to 2 hold the temperature and bytes 3 to 6 hold the packed date.
        /// </summary>
        public static int Length { get { return 7; } }

        public StoredLoggerReading(byte[] value)
        {
            if (value == null)
            { throw new ArgumentNullException("value"); }
            if (value.Length != Length)
            { throw new ArgumentException("this object needs a seven byte value passed in", "value"); }
            // IsEmpty turns true as soon as any byte is nonzero. An all-zero array skips decoding
            // and leaves Time at DateTime.MinValue, Temperature null and Sensor at its default.
            bool IsEmpty = false;
            foreach (byte b in value.Where(b => b != 0))
            {
                IsEmpty = true;
            }
            if (IsEmpty)
            {
                StringBuilder sbe = new StringBuilder();
                try
                {
                    DateTime_PackedForSavedReading dt;
                    dt = new DateTime_PackedForSavedReading();
                    // The four date bytes are read in machine byte order into the struct, whose
                    // fields then yield the date parts.
                    dt.bitvector1 = BitConverter.ToUInt32(value, 3);
                    // A word of all zeros or all ones is taken as no timestamp and maps to
                    // DateTime.MinValue instead of being decoded.
                    if (dt.bitvector1 == 0x00000000 || dt.bitvector1 == 0xFFFFFFFF)
                    {
                        this.time = DateTime.MinValue;
                    }
                    else
                    {
                        sbe.AppendLine("Attempting to create date" + dt.day + "/" + dt.month + "/" + (dt.year + 2015) + " " + dt.hours + ":" + dt.minutes + ":" + dt.seconds);
                        // Field values outside DateTime's ranges, such as month 0 or day 31 in a
                        // 30-day month, make this throw ArgumentOutOfRangeException, which is
                        // caught below.
                        this.time = new DateTime((int)(dt.year), (int)(dt.month), (int)(dt.day), (int)(dt.hours), (int)(dt.minutes), (int)(dt.seconds));
                    }
                    // The temperature is decoded after the date, so a failed date leaves
                    // Temperature null.
                    byte[] temp = new byte[3];
                    Array.Copy(value, 0, temp, 0, 3);
                    this.temperature = new TemperatureStorage(temp);
                    this.Sensor = temperature.Sensor;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    // The log joins the raw bytes in hex, any date message built so far and the
                    // exception. Construction still completes with whatever fields were set before
                    // the throw.
                    StringBuilder sbex = new StringBuilder();
                    sbex.AppendLine("Failed to convert StoredLoggerReading");
                    sbex.AppendLine(BitConverter.ToString(value));
                    sbex.AppendLine(sbe.ToString());
                    sbex.AppendLine(ex.ToString());
                    Trace.TraceError(sbex.ToString());
                }
                catch (Exception ex)
                {
                    // Other exceptions go to the trace without the raw bytes. Here too,
                    // construction completes.
                    Trace.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Rebuilds the layout read by the byte constructor and ReadXml. A null temperature leaves
        /// bytes 0 to 2 zero, and the packed date word is copied to bytes 3 to 6 in machine byte
        /// order.
        /// </summary>
        public byte[] GetByteRepresentation()
        {
            byte[] b = new byte[Length];
            if (this.temperature != null)
                Array.Copy(this.temperature.GetBytes(), 0, b, 0, 3);
            DateTime_PackedForSavedReading dt;
            dt = new DateTime_PackedForSavedReading();
            dt.day = (uint)(this.Time.Day);
            dt.month = (uint)(this.Time.Month);
            dt.year = (uint)(this.Time.Year);
            dt.hours = (uint)(this.Time.Hour);
            dt.minutes = (uint)(this.Time.Minute);
            dt.seconds = (uint)(this.Time.Second);
            Array.Copy(BitConverter.GetBytes(dt.bitvector1), 0, b, 3, 4);
            return b;
        }

        /// <summary>
        /// No schema is supplied, and IXmlSerializable allows GetSchema to return null.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before
        /// calling ReadXml; it leaves every field at its default.
        /// </summary>
        [Obsolete]
        public StoredLoggerReading()
        {
        }
        public void ReadXml(XmlReader reader)
        {
            // An element shorter than seven bytes leaves the remaining bytes zero.
            byte[] bytes = new byte[Length];
            reader.ReadElementContentAsBase64(bytes, 0, Length);
            // Further reads drain any leftover content until one returns 0, which also moves the
            // reader past the end element so the next sibling can be read.
            while (reader.ReadElementContentAsBase64(new byte[Length], 0, Length) > 0) { }
            // Decoding from here matches the byte constructor, including the all-zero skip and the
            // error logging.
            bool IsEmpty = false;
            foreach (byte b in bytes.Where(b => b != 0))
            {
                IsEmpty = true;
            }
            if (IsEmpty)
            {
                StringBuilder sbe = new StringBuilder();
                try
                {
                    DateTime_PackedForSavedReading dt;
                    dt = new DateTime_PackedForSavedReading();
                    dt.bitvector1 = BitConverter.ToUInt32(bytes, 3);
                    if (dt.bitvector1 == 0x00000000 || dt.bitvector1 == 0xFFFFFFFF)
                    {
                        this.time = DateTime.MinValue;
                    }
                    else
                    {
                        sbe.AppendLine("Attempting to create date" + dt.day + "/" + dt.month + "/" + (dt.year + 2015) + " " + dt.hours + ":" + dt.minutes + ":" + dt.seconds);
                        this.time = new DateTime((int)(dt.year), (int)(dt.month), (int)(dt.day), (int)(dt.hours), (int)(dt.minutes), (int)(dt.seconds));
                    }
                    byte[] temp = new byte[3];
                    Array.Copy(bytes, 0, temp, 0, 3);
                    this.temperature = new TemperatureStorage(temp);
                    this.Sensor = temperature.Sensor;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    StringBuilder sbex = new StringBuilder();
                    sbex.AppendLine("Failed to convert StoredLoggerReading");
                    sbex.AppendLine(BitConverter.ToString(bytes));
                    sbex.AppendLine(sbe.ToString());
                    sbex.AppendLine(ex.ToString());
                    Trace.TraceError(sbex.ToString());
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
        }
        /// <summary>
        /// The seven bytes are written as base64 text, the form ReadXml reads back.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            byte[] data = GetByteRepresentation();
            writer.WriteBase64(data, 0, data.Length);
        }
    }
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class TrimStorage
    {
        /// <summary>
        /// The two bytes are widened to a 32-bit word with zero upper bytes and read in machine
        /// byte order. On a little-endian machine {0xB8, 0x1B} gives 0x1BB8: the low 12 bits are
        /// 3000, so Reading is 3000 / 300 - 6 = 4.0, and the top four bits give unit code 1.
        /// </summary>
        public TrimStorage(byte[] value)
        {
            if (value == null)
            { throw new ArgumentNullException("value"); }
            if (value.Length != 2)
            { throw new ArgumentException("this object needs a two byte value passed in", "value"); }
            byte[] fullset = new byte[4];
            Array.Copy(value, 0, fullset, 0, 2);
            UInt32 Combined = BitConverter.ToUInt32(fullset, 0);
            uint RawReading = Combined & 0xFFF; //this is first 12 bits
            uint RawType = Combined & 0xF000; //this is last 4 bits
            // Each raw step is 1/300 of a unit, so raw 0 decodes to -6 and raw 1800 to 0.
            decimal mymeasurement = RawReading;
            mymeasurement /= 300;
            mymeasurement -= 6;
            // The unit bits are shifted down before the cast, so 0x1000 becomes code 1.
            RawType >>= 12;
            Units = (TemperatureReadingType)RawType;
            this.Reading = mymeasurement;
        }
        public TrimStorage(decimal value, TemperatureReadingType Units)
        {
            this.Reading = value;
            this.Units = Units;
        }

        public decimal Reading { get; set; }
        public TemperatureReadingType Units { get; set; }

        /// <summary>
        /// A trim is an offset, so a Fahrenheit trim is only scaled to Celsius.
        /// </summary>
        public decimal ToDegreesCForStudio()
        {
            if (Units == TemperatureReadingType.DegreesF)
                return Reading / 1.8m;
            return Reading;
        }

        /// <summary>
        /// This is the inverse of the byte constructor. (Reading + 6) * 300 is rounded, so 4.0
        /// gives 3000 and 0.0 gives 1800, and a reading decoded from raw 1 (-5.99666...) gives 1
        /// again. Readings below -6 or above 7.65 are not clamped, so they can spill into the unit
        /// bits or wrap.
        /// </summary>
        public byte[] GetBytes()
        {
            decimal temp = (Reading + 6) * 300;
            uint converted = (uint)Math.Round(temp);
            uint reading = (uint)Units;
            reading <<= 12;
            // The unit code lands in bits 12 to 15, and only the two low bytes are kept, in
            // machine byte order.
            byte[] fullset = BitConverter.GetBytes(converted | reading);
            byte[] myset = new byte[2];
            Array.Copy(fullset, 0, myset, 0, 2);
            return myset;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The format always shows one decimal and at least one integer digit, so 4 prints as
            // 4.0 and 12.345 as 12.3.
            sb.Append(Reading.ToString("###0.0"));
            // A unit code other than these three gets no suffix.
            switch (Units)
            {
                case TemperatureReadingType.DegreesC:
                    sb.Append("°C");
                    break;
                case TemperatureReadingType.DegreesF:
                    sb.Append("°F");
                    break;
                case TemperatureReadingType.RelativeHumidity:
                    sb.Append(" %RH");
                    break;
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reads the two trim bytes at offset within a larger buffer. Array.Copy throws if fewer
        /// than two bytes remain past offset.
        /// </summary>
        internal static TrimStorage FromArray(byte[] value, int offset)
        {
            byte[] vals = new byte[2];
            Array.Copy(value, offset, vals, 0, 2);
            return new TrimStorage(vals);
        }
    }
    /// <summary>
    /// The public fields hold the decoded state. The parameterless constructor leaves the flags
    /// false and Units at its default for callers that fill them in before GetBytes.
    /// </summary>
    public class UnpackedWithermMeasurement
    {
        public UnpackedWithermMeasurement()
        { }
        /// <summary>
        /// Byte offset holds the flags, and the next four bytes hold a float in machine byte order.
        /// Converting that float to decimal throws OverflowException for NaN, infinity or values
        /// beyond decimal's range.
        /// </summary>
        public UnpackedWithermMeasurement(byte[] source, int offset)
        {
            this.Measurement = (decimal)BitConverter.ToSingle(source, offset + 1);
            this.IsError = (source[offset] & 0x01) > 0;
            this.IsAudit = (source[offset] & 0x02) > 0;
            this.SensorTwo = (source[offset] & 0x04) > 0;
            // Bits 3 and 4 form the unit code: 0x08 Celsius, 0x10 Fahrenheit, 0x18 relative
            // humidity. With both bits clear, Units keeps its default.
            if ((source[offset] & 0x18) == 0x18)
                this.Units = TemperatureReadingType.RelativeHumidity;
            if ((source[offset] & 0x18) == 0x10)
                this.Units = TemperatureReadingType.DegreesF;
            if ((source[offset] & 0x18) == 0x08)
                this.Units = TemperatureReadingType.DegreesC;
        }
        public decimal Measurement;
        public TemperatureReadingType Units;
        /// <summary>
        /// The unit cases are exclusive, so the additions never carry into another flag bit. The
        /// measurement is narrowed to float, so digits beyond single precision are lost:
        /// 21.123456789 reads back as about 21.12346.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] flagsandMeasurement = new byte[5];
            if (this.IsError) flagsandMeasurement[0] += 0x01;
            if (this.IsAudit) flagsandMeasurement[0] += 0x02;
            if (this.SensorTwo) flagsandMeasurement[0] += 0x04;
            if (this.Units == TemperatureReadingType.DegreesC) flagsandMeasurement[0] += 0x08;
            if (this.Units == TemperatureReadingType.DegreesF) flagsandMeasurement[0] += 0x10;
            if (this.Units == TemperatureReadingType.RelativeHumidity) flagsandMeasurement[0] += 0x18;
            Array.Copy(BitConverter.GetBytes((float)this.Measurement), 0, flagsandMeasurement, 1, 4);
            return flagsandMeasurement;
        }
        public bool IsError;
        public bool IsAudit;
        public bool SensorTwo;
    }
}
