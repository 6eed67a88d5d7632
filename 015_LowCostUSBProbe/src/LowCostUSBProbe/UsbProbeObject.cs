/*
 * Converts a probe's settings and readings to and from fixed 64-byte packets.
 * GetRetrieveInformationStructure yields a cached request packet. SetRetrieveInformationStructure
 * decodes a 64-byte reply into the properties, and GetSetInformationStructure encodes those
 * properties back into a packet whose header bytes and field set depend on its flag. Temperatures
 * travel as 16-bit counts of (value + 250) × 40, type and units share one byte as two nibbles, and
 * the calibration time is seconds since 1 January 2005. Properties with private setters are filled
 * only by decoding, so encoding an object that was never decoded writes their default values.
 */
using System;
using System.Linq;
using System.Text;

namespace LowCostUSBProbe
{
    /// <summary>
    /// Kept in the high nibble of bytes 58 and 59; a decoded nibble outside 0–2 yields an unnamed
    /// enum value.
    /// </summary>
    enum SensorTypes
    {
        NotPresent,
        Temperature,
        Humidity
    }

    /// <summary>
    /// Kept in the low nibble of bytes 58 and 59, so at most 16 codes fit; for example RH is code
    /// 3.
    /// </summary>
    enum Units
    {
        Unknown,
        DegreesC,
        DegreesF,
        RH
    }

    class UsbProbeObject
    {


        /// <summary>
        /// Built once on first request and then shared: every caller gets the same array instance,
        /// so writing into it changes all later requests.
        /// </summary>
        private static byte[] retrieveInformationStore;

        /// <summary>
        /// This is the default retrieve information structure
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static byte[] GetRetrieveInformationStructure()
        {
            if (retrieveInformationStore == null)
            {
                retrieveInformationStore = new byte[64];
                // Only bytes 0–3 are set (1, 1, 0xFF, 0xFF); the remaining 60 bytes stay zero.
                retrieveInformationStore[0] = 1;
                retrieveInformationStore[1] = 1;
                retrieveInformationStore[2] = 0xFF;
                retrieveInformationStore[3] = 0xFF;
            }
            return retrieveInformationStore;
        }

        [System.ComponentModel.Browsable(false)]
        public byte[] GetSetInformationStructure(bool monitoringStudioSetting)
        {
            // Unwritten bytes stay zero, which matters when the flag is true: serial, readings,
            // calibration counts, type/units and timestamp are then all left as zeros.
            byte[] createLoggingStructure = new byte[64];

            createLoggingStructure[0] = (byte)2;
            createLoggingStructure[1] = (byte)1;

            // Byte 0 is 2 here, where the retrieve request uses 1; only bytes 2 and 3 differ
            // between the two modes.
            if (monitoringStudioSetting)
            {
                createLoggingStructure[2] = (byte)0x38;
                createLoggingStructure[3] = (byte)7;
            }
            else
            {
                createLoggingStructure[2] = (byte)0xFF;
                createLoggingStructure[3] = (byte)0xFF;
            }

            if (!monitoringStudioSetting)
            {
                // UTF-16 little-endian takes two bytes per character, so the 20-byte cap keeps at
                // most 10 characters at offsets 4–23; a null SerialNumber makes GetBytes throw.
                var serialNumberBytes = Encoding.Unicode.GetBytes(this.SerialNumber);
                int byteSize = serialNumberBytes.Length;
                if (byteSize > 20)
                    byteSize = 20;
                Array.Copy(serialNumberBytes, 0, createLoggingStructure, 4, byteSize);

                // Only the first two bytes of the converted array are copied, so
                // MakeTemperatureArray's four-byte 0xFF result still lands here as 0xFF 0xFF.
                Array.Copy(MakeTemperatureArray(this.Sensor1Reading), 0, createLoggingStructure, 30, 2);
                // The raw count is written unchanged; BitConverter uses the machine's byte order,
                // which matches the decoder's ToUInt16.
                Array.Copy(BitConverter.GetBytes(this.Sensor1RawReading), 0, createLoggingStructure, 32, 2);
            }
            // Limits and trims are written in both modes; a value from -6000 up to but below -250,
            // or one above 1388.375, makes MakeTemperatureArray throw.
            Array.Copy(MakeTemperatureArray(this.Sensor1HighLimit), 0, createLoggingStructure, 34, 2);
            Array.Copy(MakeTemperatureArray(this.Sensor1LowLimit), 0, createLoggingStructure, 36, 2);
            Array.Copy(MakeTemperatureArray(this.Sensor1Trim), 0, createLoggingStructure, 38, 2);

            if (!monitoringStudioSetting)
            {
                Array.Copy(MakeTemperatureArray(this.Sensor2Reading), 0, createLoggingStructure, 40, 2);
                Array.Copy(BitConverter.GetBytes(this.Sensor2RawReading), 0, createLoggingStructure, 42, 2);
            }
            Array.Copy(MakeTemperatureArray(this.Sensor2HighLimit), 0, createLoggingStructure, 44, 2);
            Array.Copy(MakeTemperatureArray(this.Sensor2LowLimit), 0, createLoggingStructure, 46, 2);
            Array.Copy(MakeTemperatureArray(this.Sensor2Trim), 0, createLoggingStructure, 48, 2);

            if (!monitoringStudioSetting)
            {
                Array.Copy(BitConverter.GetBytes(this.MinusFortyCal), 0, createLoggingStructure, 50, 2);
                Array.Copy(BitConverter.GetBytes(this.OneFiftyCal), 0, createLoggingStructure, 52, 2);

                // For example, a Temperature sensor in DegreesC encodes as 0x11.
                createLoggingStructure[58] = MakeTypeAndUnits(Sensor1Type, this.Sensor1Units);
                createLoggingStructure[59] = MakeTypeAndUnits(Sensor2Type, this.Sensor2Units);

                // Stored as a four-byte count of whole seconds since 2005-01-01; DateTime.Kind is
                // ignored.
                Array.Copy(BitConverter.GetBytes(MakeDateTime(this.CalibratedAt)), 0, createLoggingStructure, 60, 4);
            }

            return createLoggingStructure;
        }



        /// <summary>
        /// The uint cast truncates fractional seconds; for example, 2005-01-02 00:00:30.7 becomes
        /// 86430.
        /// </summary>
        private static uint MakeDateTime(DateTime value)
        {
            var span = value - new DateTime(2005, 1, 1);
            return (uint)span.TotalSeconds;
        }

        /// <summary>
        /// Inverse of MakeDateTime: 86430 gives 2005-01-02 00:00:30.
        /// </summary>
        private static DateTime MakePcDateTime(uint value)
        {
            var span = new TimeSpan(0, 0, (int)value);
            return new DateTime(2005, 1, 1) + span;
        }

        /// <summary>
        /// This should decode an information array
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public void SetRetrieveInformationStructure(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            // Every offset below is fixed for a 64-byte reply, so any other length is refused
            // before reading begins.
            if (value.Length != 64)
                throw new ArgumentException("the array must be 64 bytes in length", "value");

            //modelname - use this for serial number - F13080-001 1214
            const int UNICODE_MESSAGE_LENGTH = 13 * 2;
            // Defaults to the full 26 bytes (13 characters, offsets 4–29) when no terminator is
            // found.
            int missedTheNull = UNICODE_MESSAGE_LENGTH;

            //looping to 30 - because that is where we want to stop! 
            for (int x = 4; x < 30; x += 2)
            {
                // Only the low byte of each UTF-16 character is tested, so the first character
                // with a zero low byte ends the name; for example, "AB" followed by a zero at
                // offset 8 gives length 4.
                if (value[x] == 0)
                {
                    //found it - update the length
                    missedTheNull = x - 4;
                    break;
                }
            }

            // Characters that are not letters or numbers become spaces, and Trim drops the ones at
            // the ends, so "F13080-001" reads back as "F13080 001".
            this.SerialNumber = StripOfInvalidCharacters(Encoding.Unicode.GetString(value, 4, missedTheNull)).Trim();




            //sensor1Reading
            int index = 30;
            // Readings are converted but not range-checked, unlike the limits and trims fixed up
            // at the end.
            this.Sensor1Reading = ConvertToTemperature(BitConverter.ToUInt16(value, index));

            this.Sensor1RawReading = BitConverter.ToUInt16(value, index + 2);

            //sensor1HighLimit //34
            this.Sensor1HighLimit = ConvertToTemperature(BitConverter.ToUInt16(value, 34));
            this.Sensor1LowLimit = ConvertToTemperature(BitConverter.ToUInt16(value, 36));


            //sensor1Trim
            this.Sensor1Trim = ConvertToTemperature(BitConverter.ToUInt16(value, 38));

            //sensor2Reading
            this.Sensor2Reading = ConvertToTemperature(BitConverter.ToUInt16(value, 40));

            this.Sensor2RawReading = BitConverter.ToUInt16(value, 42);

            //sensor2HighLimit
            this.Sensor2HighLimit = ConvertToTemperature(BitConverter.ToUInt16(value, 44));
            this.Sensor2LowLimit = ConvertToTemperature(BitConverter.ToUInt16(value, 46));

            //sensor2Trim
            this.Sensor2Trim = ConvertToTemperature(BitConverter.ToUInt16(value, 48));


            this.MinusFortyCal = BitConverter.ToUInt16(value, 50);
            this.OneFiftyCal = BitConverter.ToUInt16(value, 52);

            // The four bytes give major, minor, build and revision; for example, 1, 2, 0, 5
            // becomes 1.2.0.5.
            this.FirmwareVersion = new System.Version(value[54], value[55], value[56], value[57]);

            // Reverses MakeTypeAndUnits: 0x21 gives type Humidity with units DegreesC, and the
            // casts do not check that a nibble names a member.
            this.Sensor1Type = (SensorTypes)((value[58] & 0b11110000) >> 4);
            this.Sensor1Units = (Units)(value[58] & 0b00001111);

            this.Sensor2Type = (SensorTypes)((value[59] & 0b11110000) >> 4);
            this.Sensor2Units = (Units)(value[59] & 0b00001111);

            this.CalibratedAt = MakePcDateTime(BitConverter.ToUInt32(value, 60));


            // These range fixes run only after every field is decoded; a trim beyond ±5 is reset
            // to 0, so a word of 0xFFFF, which decodes to 1388.375, becomes 0.
            if (Sensor1Trim > 5 || Sensor1Trim < -5)
                Sensor1Trim = 0;

            if (Sensor2Trim > 5 || Sensor2Trim < -5)
                Sensor2Trim = 0;

            // A limit outside -40 to 125 falls back to an end of that range, whichever side it
            // overshot: a high limit becomes 125 and a low limit becomes -40.
            if (Sensor1HighLimit > 125.0m || Sensor1HighLimit < -40.0m)
                Sensor1HighLimit = 125.0m;

            if (Sensor1LowLimit > 125.0m || Sensor1LowLimit < -40.0m)
                Sensor1LowLimit = -40.0m;

            if (Sensor2HighLimit > 125.0m || Sensor2HighLimit < -40.0m)
                Sensor2HighLimit = 125.0m;

            if (Sensor2LowLimit > 125.0m || Sensor2LowLimit < -40.0m)
                Sensor2LowLimit = -40.0m;
        }

        /// <summary>
        /// Replaces each disallowed character with a space instead of removing it, so the string
        /// keeps its length and the gaps between parts.
        /// </summary>
        private string StripOfInvalidCharacters(string p)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var character in p)
            {
                // Letters are checked as ASCII only, but Char.IsNumber also accepts non-ASCII
                // numeric characters.
                if (IsLetter(character) || Char.IsNumber(character))
                    builder.Append(character);
                else
                    builder.Append((char)0x20);
            }
            return builder.ToString();
        }

        private bool IsLetter(char value)
        {
            return ((value >= 'A' && value <= 'Z') || (value >= 'a' && value <= 'z'));
        }

        private static decimal ConvertToTemperature(ushort value)
        {
            // Counts step 0.025 degrees up from -250: 0 gives -250.0, 11000 gives 25.0 and 65535
            // gives 1388.375.
            return ((decimal)value) / 40.0m - 250.0m;
        }


        private static byte[] MakeTemperatureArray(decimal value)
        {
            // Returns four 0xFF bytes; callers copy only the first two.
            if (value < -6000m)
                return new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };


            // Reverse of ConvertToTemperature: 25.0 gives 11000. A fraction of a count is
            // truncated, and a result outside 0–65535 throws OverflowException because
            // decimal-to-integer conversions are always checked.
            ushort realValue = (ushort)((value + 250.0m) * 40.0m);
            return BitConverter.GetBytes(realValue);
        }

        private static byte MakeTypeAndUnits(SensorTypes sensorTypes, Units units)
        {
            // Type goes in the upper four bits and units in the lower four, so the units code must
            // stay below 16 or it spills into the type bits.
            return (byte)(0x00 + ((int)sensorTypes << 4) + (int)units);
        }

        /// <summary>
        /// The Category and Description attributes group and label these properties in a property
        /// grid; private setters mark values that only SetRetrieveInformationStructure fills.
        /// </summary>
        [System.ComponentModel.Category("Probe Configuration")]
        [System.ComponentModel.Description("The version of the firmware in the probe")]
        public Version FirmwareVersion { get; private set; }

        [System.ComponentModel.Category("Probe Configuration")]
        [System.ComponentModel.Description("The date and time that the probe was calibrated")]
        public DateTime CalibratedAt { get; set; }

        /// <summary>
        /// Stored as raw counts at offsets 50 and 52, with no temperature conversion in either
        /// direction.
        /// </summary>
        [System.ComponentModel.Category("Probe Configuration")]
        [System.ComponentModel.Description("The AtoD reading at -40°C")]
        public ushort MinusFortyCal { get; set; }

        [System.ComponentModel.Category("Probe Configuration")]
        [System.ComponentModel.Description("The AtoD reading at 150°C")]
        public ushort OneFiftyCal { get; set; }



        [System.ComponentModel.Category("Sensor 1")]
        [System.ComponentModel.Description("The high limit for sensor 1")]
        public decimal Sensor1HighLimit { get; set; }

        [System.ComponentModel.Category("Sensor 1")]
        [System.ComponentModel.Description("The low limit for sensor 1")]
        public decimal Sensor1LowLimit { get; set; }

        [System.ComponentModel.Category("Sensor 1")]
        [System.ComponentModel.Description("The raw reading for sensor 1")]
        public ushort Sensor1RawReading { get; private set; }

        [System.ComponentModel.Category("Sensor 1")]
        [System.ComponentModel.Description("The reading for sensor 1")]
        public decimal Sensor1Reading { get; private set; }

        [System.ComponentModel.Category("Sensor 1")]
        [System.ComponentModel.Description("The trim for sensor 1")]
        public decimal Sensor1Trim { get; set; }

        [System.ComponentModel.Category("Sensor 1")]
        [System.ComponentModel.Description("The type of sensor 1")]
        public SensorTypes Sensor1Type { get; private set; }

        [System.ComponentModel.Category("Sensor 1")]
        [System.ComponentModel.Description("The units for sensor 1")]
        public Units Sensor1Units { get; set; }


        [System.ComponentModel.Category("Sensor 2")]
        [System.ComponentModel.Description("The high limit for sensor 2")]
        public decimal Sensor2HighLimit { get; set; }

        [System.ComponentModel.Category("Sensor 2")]
        [System.ComponentModel.Description("The low limit for sensor 2")]
        public decimal Sensor2LowLimit { get; set; }

        [System.ComponentModel.Category("Sensor 2")]
        [System.ComponentModel.Description("The raw reading for sensor 2")]
        public ushort Sensor2RawReading { get; private set; }

        [System.ComponentModel.Category("Sensor 2")]
        [System.ComponentModel.Description("The reading for sensor 2")]
        public decimal Sensor2Reading { get; private set; }

        [System.ComponentModel.Category("Sensor 2")]
        [System.ComponentModel.Description("The trim for sensor 2")]
        public decimal Sensor2Trim { get; set; }

        [System.ComponentModel.Category("Sensor 2")]
        [System.ComponentModel.Description("The type of sensor 2")]
        public SensorTypes Sensor2Type { get; private set; }

        [System.ComponentModel.Category("Sensor 2")]
        [System.ComponentModel.Description("The units for sensor 2")]
        public Units Sensor2Units { get; set; }

        /// <summary>
        /// Encoded as at most 10 characters but decoded as up to 13.
        /// </summary>
        [System.ComponentModel.Category("Probe Configuration")]
        [System.ComponentModel.Description("The serial Number of the probe")]
        public string SerialNumber { get; set; }
    }
}
