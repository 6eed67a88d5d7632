using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using TORLANOR.WifiLogger.Types;


namespace TORLANOR.WifiLogger.Packets
{
    /// <summary>
    /// Sent in broadcast mode
    /// </summary>
    public class BroadcastInformationPacket : PacketBase
    {
        #region offsets
        // 1 byte
        private const int PacketTypeOffset = 0;
        
        // 2 bytes 
        private const int NumberOfReadingsAppendedOffset = 1;

        // 7 bytes
        private const int Sensor1MaximumOffset = 3;
        
        // 7 bytes
        private const int Sensor1MinimumOffset = 10;
    
        // 7 bytes
        private const int Sensor2MaximumOffset = 17;
        
        // 7 bytes
        private const int Sensor2MinimumOffset = 24;

        // 1 byte
        private const int SensorTypesOffset = 31;

        // 1 byte
        private const int SignalStrengthOffset = 32;

        // 1 byte
        private const int BatteryLevelOffset = 33;

        // 1 byte
        private const int InstrumentSettings2Offset = 35;
        
        // 1 byte
        private const int LoggerStatusOffset = 34;
        
        // 4 bytes
        private const int Sensor1HighAlarmCountOffset = 36;
        
        // 4 bytes
        private const int Sensor1LowAlarmCountOffset = 40;
        
        // 4 bytes
        private const int Sensor2HighAlarmCountOffset = 44;
        
        // 4 bytes
        private const int Sensor2LowAlarmCountOffset = 48;
        
        // 4 bytes
        private const int TotalNumberOfReadingsOffset = 52;
        
        // 7 bytes each
        private const int readingOffset = 56;
        #endregion
        

        /// <summary>
        /// Creates a Broadcast information packet.
        /// </summary>
        public BroadcastInformationPacket()
        {
            
        }


        /// <summary>
        /// For this packet, will not be used.
        /// </summary>
        public override Guid RequestID { get => Guid.Empty; set { /* do not set */ } }

        /// <summary>
        /// The serial number of the device.
        /// </summary>
        public byte[] SerialNumber { get; set; }

        /// <summary>
        /// The size of the packet
        /// </summary>
        public static int PacketSize
        { 
            // PacketSize is the fixed header length negated, so it returns -56; callers multiply
            // by -1 to get the 56 bytes before the appended readings.
            get { return -1 * readingOffset;  }
        }

        /// <summary>
        /// Packet type number.
        /// </summary>
        public static byte PacketNo { get { return 0x03; } }
        

        /// <summary>
        /// Create a packet from the linear packet buffer.
        /// </summary>
        /// <param name="value">The byte array to assign to this packet. Must be at least PacketSize long, from the offset</param>
        /// <param name = "offset" >the offset from the start of the packet to begin constructing</param>
        public BroadcastInformationPacket(byte[] value, int offset = 0)
            : this()
        {

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Only the fixed 56-byte header is checked here, because the reading count that sets
            // the full length is read from that header below.
            if ((value.Length - offset) < (PacketSize * -1))
            {
                throw new ArgumentOutOfRangeException("value", "Passed array should be at least " + PacketSize + " bytes in length from the offset");
            }

            // The type byte is checked before any field is read, so a different packet type is
            // rejected early.
            if (value[offset] != PacketNo)
            {
                throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo);
            }

            // The reading count is read from bytes 1 and 2 in the machine's byte order, so it is
            // up to 65535 readings.
            this.NumberOfReadingsIncluded = BitConverter.ToUInt16(value, 1 + offset);

            // The full length is 56 plus 7 bytes for each appended reading when
            // StoredLoggerReading.Length is 7; for example, 3 readings need 56 + 21 = 77 bytes
            // from the offset.
            if ((value.Length - offset) < ((PacketSize * -1) + (this.NumberOfReadingsIncluded * StoredLoggerReading.Length)))
            {
                throw new ArgumentOutOfRangeException("value", "Passed array should be at least " + PacketSize + " bytes in length from the offset");
            }

            // The 4-byte counters fill bytes 36 to 55 in the machine's byte order, which ends
            // right before the first appended reading at 56.
            this.Sensor1HighAlarmCount = BitConverter.ToUInt32(value, Sensor1HighAlarmCountOffset + offset);
            this.Sensor1LowAlarmCount = BitConverter.ToUInt32(value, Sensor1LowAlarmCountOffset + offset);
            this.Sensor2HighAlarmCount = BitConverter.ToUInt32(value, Sensor2HighAlarmCountOffset + offset);
            this.Sensor2LowAlarmCount = BitConverter.ToUInt32(value, Sensor2LowAlarmCountOffset + offset);
            this.TotalNumberOfReadings = BitConverter.ToUInt32(value, TotalNumberOfReadingsOffset + offset);

            this.Sensors = (SensorTypes) value[SensorTypesOffset + offset];
            this.BatteryLevel = value[BatteryLevelOffset + offset];
            // The layout puts logger status at 34 and instrument settings at 35, so the offset
            // constants are not in layout order.
            this.Status = (LoggerStatus) value[LoggerStatusOffset + offset];
            this.SignalStrength = value[SignalStrengthOffset + offset];

            // The four 7-byte extremes fill bytes 3 to 30, between the reading count and the
            // sensor types byte.
            this.Sensor1MaximumReading = new  StoredLoggerReading(value.GetSubArray(Sensor1MaximumOffset + offset, 7));
            this.Sensor1MinimumReading = new StoredLoggerReading(value.GetSubArray(Sensor1MinimumOffset + offset, 7));
            this.Sensor2MaximumReading = new StoredLoggerReading(value.GetSubArray(Sensor2MaximumOffset + offset, 7));
            this.Sensor2MinimumReading = new StoredLoggerReading(value.GetSubArray(Sensor2MinimumOffset + offset, 7));
            this.InstrumentSettings2 = new InstrumentSettings2(value[InstrumentSettings2Offset + offset]);


            // A zero count gives an empty array rather than null.
            Readings = new StoredLoggerReading[NumberOfReadingsIncluded];

            // One buffer is reused for every reading, so each StoredLoggerReading is built from
            // the bytes in it at the time of the call.
            var tmpBytes = new byte[StoredLoggerReading.Length];
            for (int i = 0; i < NumberOfReadingsIncluded; i++)
            {
                // Reading i starts at 56 + i × Length; for example, with a 7-byte reading, reading
                // 2 starts at byte 70.
                Array.Copy(value, offset + readingOffset + (i * StoredLoggerReading.Length), tmpBytes, 0, StoredLoggerReading.Length);

                this.Readings[i] = new StoredLoggerReading(tmpBytes);
            }

        }

        /// <summary>
        /// The embedded instrument settings
        /// </summary>
        public InstrumentSettings2 InstrumentSettings2 { get; set; }

        /// <summary>
        /// An array of the readings packed into the packet.
        /// </summary>
        [Description("The readings included")]
        [Category("Information")]
        public StoredLoggerReading[] Readings { get; set; }


        /// <summary>
        /// The number of readings included in the packet.
        /// </summary>
        [Description("The number of readings included")]
        [Category("Information")]
        public ushort NumberOfReadingsIncluded { get; set; }
        
        /// <summary>
        /// The signal strength reported by the logger.
        /// </summary>
        [Description("The signal strength according to the logger")]
        [Category("Information")]
        public byte SignalStrength { get; set; }
   
        /// <summary>
        /// The maximum sensor 1 reading 
        /// </summary>
        [Description("The maximum sensor 1 reading")]
        [Category("Sensor 1")]
        public StoredLoggerReading Sensor1MaximumReading { get; set; }

        /// <summary>
        /// The minimum sensor 1 reading
        /// </summary>
        [Description("The minimum sensor 1 reading")]
        [Category("Sensor 1")]
        public StoredLoggerReading Sensor1MinimumReading { get; set; }

        /// <summary>
        /// The maximum sensor 2 reading
        /// </summary>
        [Description("The maximum sensor 2 reading")]
        [Category("Sensor 2")]
        public StoredLoggerReading Sensor2MaximumReading { get; set; }

        /// <summary>
        /// The minimum sensor 2 reading 
        /// </summary>
        [Description("The minimum sensor 2 reading")]
        [Category("Sensor 2")]
        public StoredLoggerReading Sensor2MinimumReading { get; set; }

        /// <summary>
        /// The number of times channel 1 went above the high alarm threshold
        /// </summary>
        [Description("The number of high alarms that have occurred")]
        [Category("Sensor 1")]
        public uint Sensor1HighAlarmCount { get; set; }

        /// <summary>
        /// The number of times channel 1 went below the low alarm threshold
        /// </summary>
        [Description("The number of low alarms that have occurred")]
        [Category("Sensor 1")]
        public uint Sensor1LowAlarmCount { get; set; }

        /// <summary>
        /// The number of times channel 2 when above the high alarm threshold
        /// </summary>
        [Description("The number of high alarms that have occurred")]
        [Category("Sensor 2")]
        public uint Sensor2HighAlarmCount { get; set; }

        /// <summary>
        /// The number of times channel 2 when below the low alarm threshold 
        /// </summary>
        [Description("The number of low alarms that have occurred")]
        [Category("Sensor 2")]
        public uint Sensor2LowAlarmCount { get; set; }

        /// <summary>
        /// The number of readings since the start of the log
        /// </summary>
        [Description("The total number of readings since the start of the log")]
        [Category("Information")]
        public uint TotalNumberOfReadings { get; set; }

        /// <summary>
        /// The logger status as a bit array. 
        /// </summary>
        [Description("The logger status")]
        [Category("Information")]
        public LoggerStatus Status { get; set; }

        /// <summary>
        /// The type of the sensors
        /// </summary>
        [Description("The type of the sensors")]
        [Category("Information")]
        public SensorTypes Sensors { get; set; }

        /// <summary>
        /// The battery level
        /// </summary>
        [Description("The battery level")]
        [Category("Information")]
        public byte BatteryLevel { get; set; }

        /// <summary>
        /// Returns the packet as a linear byte array.
        /// </summary>
        /// <returns>the byte representation of the packet</returns>
        public override byte[] GetBytes()
        {


            // The count is a ushort, so it is never negative and the length is always at least 56.
            int numberOfItems = NumberOfReadingsIncluded;
            if (numberOfItems < 0)
                numberOfItems = 0;

            // to get the length we need to multiple the number of readings by the reading size
            // then add the static length. We then need to take that value away as the packet size
            // returns a negative value
            var retVal = new byte[PacketSize * -1 + (numberOfItems * StoredLoggerReading.Length)];

            // copy 1 byte
            retVal[0] = PacketNo;

            // copy 4bytes
            Array.Copy(BitConverter.GetBytes(Sensor1HighAlarmCount), 0, retVal, Sensor1HighAlarmCountOffset, 4);
            // copy 4 bytes
            Array.Copy(BitConverter.GetBytes(Sensor1LowAlarmCount), 0, retVal, Sensor1LowAlarmCountOffset, 4);
            // copy 4 bytes
            Array.Copy(BitConverter.GetBytes(Sensor2HighAlarmCount), 0, retVal, Sensor2HighAlarmCountOffset, 4);
            // copy 4 bytes
            Array.Copy(BitConverter.GetBytes(Sensor2LowAlarmCount), 0, retVal, Sensor2LowAlarmCountOffset, 4);
            // copy 4 bytes
            Array.Copy(BitConverter.GetBytes(TotalNumberOfReadings), 0, retVal, TotalNumberOfReadingsOffset, 4);

            // copy 2 bytes
            Array.Copy(BitConverter.GetBytes(NumberOfReadingsIncluded), 0, retVal, 1, 2);

            // copy 1 byte
            retVal[SensorTypesOffset] = (byte) Sensors;
            // copy 1 byte
            retVal[BatteryLevelOffset] = BatteryLevel;
            // copy 1 bytes
            retVal[LoggerStatusOffset] = (byte) Status;
            // copy 1 bytes
            retVal[SignalStrengthOffset] = SignalStrength;
            // copy 1 bytes
            retVal[InstrumentSettings2Offset] = InstrumentSettings2.AsByte();

            // copy 7 bytes
            Array.Copy(Sensor1MaximumReading.GetByteRepresentation(), 0, retVal, Sensor1MaximumOffset, 7);
            // copy 7 bytes
            Array.Copy(Sensor1MinimumReading.GetByteRepresentation(), 0, retVal, Sensor1MinimumOffset, 7);
            // copy 7 bytes
            Array.Copy(Sensor2MaximumReading.GetByteRepresentation(), 0, retVal, Sensor2MaximumOffset, 7);
            // copy 7 bytes
            Array.Copy(Sensor2MinimumReading.GetByteRepresentation(), 0, retVal, Sensor2MinimumOffset, 7);
            
            // copy 7 bytes
            for (int i = 0; i < NumberOfReadingsIncluded; i++)
            {
                // This loop runs for NumberOfReadingsIncluded, so Readings must hold at least that
                // many entries and the count must match the array.
                Array.Copy(Readings[i].GetByteRepresentation(), 0, retVal, readingOffset + (i*StoredLoggerReading.Length), StoredLoggerReading.Length);
            }

            // Bytes not written stay zero; with the shown offsets every header byte from 0 to 55
            // is written.
            return retVal;
        }


        /// <summary>
        /// Raw packet bytes representation
        /// </summary>
        [Category("Raw Packet")]
        [Obsolete("This is for use in the property grid only, use the GetBytes method instead")]
        public byte[] Bytes
        {
            // This serializes the packet again on every read, so each access returns a new array.
            get { return GetBytes();  }
        }


    }
}
