using System;
using System.Diagnostics;
using TORLANOR.WifiLogger;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.WifiLogger.Packets
{
    /// <summary>
    /// Contains a packet of sensor data to read saved sensor readings into the logger
    /// </summary>
    public class SavedReadingsPacket : PacketBase
    {
        /// <summary>
        /// Which packet type this clas repesents
        /// </summary>
        public static int PacketNo { get { return 4; } }

        /// <summary>
        /// The packet size.  This is set dynamically based on the number of readings 
        /// in the packet
        /// </summary>
        public static int PacketSize { get { return -1; } }

        /// <summary>
        /// Number of the first reading included in this packet
        /// </summary>
        public UInt16 NumberOfFirstReadingInPacket { get; set; }

        /// <summary>
        /// Number of readings included in this packet
        /// </summary>
        public UInt16 NumberOfReadings { get; set; }


        /// <summary>
        /// The array of readings in this packet
        /// </summary>
        StoredLoggerReading[] reading;

        /// <summary>
        /// The array of readings in this packet
        /// </summary>
        public StoredLoggerReading[] Reading
        {
            // Setting replaces the whole array, so NumberOfReadings must be kept in step with its
            // length or GetBytes indexes past the end or skips entries.
            get { return reading; }
            set { reading = value; }
        }
        
        Guid requestID;
        public override Guid RequestID
        {
            get { return requestID; }
            set { requestID = value;}
        }
        
        /// <summary>
        /// The loggers unique serial number
        /// </summary>
        public byte[] SerialNumber { get; set; }

        /// <summary>
        /// Class instance constructor (used by the factory)
        /// </summary>
        public SavedReadingsPacket() : base()
        {
            // create the initial (max number of readings) array
            this.Reading = new StoredLoggerReading[113];
         }

        /// <summary>
        /// Class instance constructor from a packet byte stream
        /// </summary>
        /// <param name="value">Packet byte stream</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException will be thrown if value is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">ArgumentOutOfRangeException will be thrown if value is not of the correct packet type for this class</exception>
        public SavedReadingsPacket(byte[] value, int offset = 0): this()
        {
            // The packet is 21 header bytes at offset: type, first reading number (2), reading
            // count (2) and request ID (16), then 7 bytes per reading.
            if (value == null)
                throw new ArgumentNullException("value");
            
            if (value[offset] != PacketNo)
                throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo);

            // Both counters are read in machine byte order, as GetBytes writes them.
            NumberOfFirstReadingInPacket = BitConverter.ToUInt16(value, 1 + offset);
            NumberOfReadings = BitConverter.ToUInt16(value, 3 + offset);

            byte[] guidBytes = new byte[16];
            Array.Copy(value, 5 + offset, guidBytes, 0, 16);
            RequestID = new Guid(guidBytes);
            // Replaces the 113-slot array made by the default constructor, so the array length
            // always matches the count read from the header.
            reading = new StoredLoggerReading[NumberOfReadings];

            // The count comes from the header, not the buffer length; readings that do not fit are
            // logged and left null rather than failing the whole packet.
            for (int count = 0; count < NumberOfReadings; count++)
            {
                var reading = new byte[StoredLoggerReading.Length];
                // Example: with offset 0, reading #2 starts at 21 + 2 * 7 = 35 and needs the
                // buffer to hold at least 42 bytes.
                if ((21 + (count * StoredLoggerReading.Length)) + 7 + offset <= value.Length)
                { 
                    Array.Copy(value, 21 + count * StoredLoggerReading.Length + offset, reading, 0, StoredLoggerReading.Length);
                    try
                    {
                        // A reading that fails to parse is logged and left null, so callers must
                        // expect null entries.
                        this.reading[count] = new StoredLoggerReading(reading);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e);
                    }
                }
                else
                    Trace.TraceInformation("Failed to fill reading #" + count + " as received packet was too short");

            }
        }
        /// <summary>
        /// Generates a byte array from the packets contents
        /// </summary>
        /// <returns>Byte array representation</returns>
        public override byte[] GetBytes()
        {
            // Example: 3 readings give 21 + 3 * 7 = 42 bytes.
            byte[] result = new byte[21 + (NumberOfReadings * 7)];

            result[0] = (byte)PacketNo;
            Array.Copy(BitConverter.GetBytes(NumberOfFirstReadingInPacket), 0, result, 1, 2);
            Array.Copy(BitConverter.GetBytes(NumberOfReadings), 0, result, 3, 2);
            Array.Copy(RequestID.ToByteArray(), 0, result, 5, 16);


            for (int loop = 0; loop < NumberOfReadings; loop++)
            {
                // Null readings leave their 7 bytes as zeros, so the packet length still matches
                // NumberOfReadings.
                if (reading[loop] != null)
                {
                    try
                    {
                        // Only the first 7 bytes of each reading's representation are copied; an
                        // exception is logged and that slot stays zero.
                        Array.Copy(reading[loop].GetByteRepresentation(), 0, result, 21 + (loop * 7), 7);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e);
                    }
                }
            }
            return result;
        }
    }
}
