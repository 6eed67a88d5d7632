using TORLANOR.WifiLogger.Types;
using System;
using System.ComponentModel;
using System.Text;

namespace TORLANOR.WifiLogger.Packets
{

    /// <summary>
    /// Instructs the Logger to perform a Trim Operation
    /// </summary>
    public class SetTrimsPacket : PacketBase
    {

        /// <summary>
        /// The trim Password (required for a trim UNLESS this is a manufacturer trim which uses DeviceKey)
        /// </summary>
        [Description("The trim password")]
        [Category("Logger Information")]
        public string TrimPassword { get; set; }

        /// <summary>
        /// The trim for sensor 1
        /// </summary>
        [Description("The trim")]
        [Category("Sensor 1")]
        public TrimStorage Sensor1Trim { get; set; }

        /// <summary>
        /// The time sensor 1 was trimmed at
        /// </summary>
        [Description("When the trim was set")]
        [Category("Sensor 1")]
        public DateTime Sensor1TrimSetAt { get; set; }

        /// <summary>
        /// The trim for sensor 2
        /// </summary>
        [Description("The trim")]
        [Category("Sensor 2")]
        public TrimStorage Sensor2Trim { get; set; }

        /// <summary>
        /// The time sensor 2 was trimmed at
        /// </summary>
        [Description("When the trim was set")]
        [Category("Sensor 2")]
        public DateTime Sensor2TrimSetAt { get; set; }

        /// <summary>
        /// Which packet type this clas repesents
        /// </summary>
        public static int PacketNo { get { return 7; } }

        /// <summary>
        /// The packet size
        /// </summary>
        public static int PacketSize { get { return 160; } }

        /// <summary>
        /// The request ID
        /// </summary>
        Guid requestID;

        /// <summary>
        /// The request ID
        /// </summary>
        public override Guid RequestID
        {
            get { return requestID; }
            set { requestID = value; }
        }

        /// <summary>
        /// Class instance constructor (used by the factory)
        /// </summary>
        public SetTrimsPacket()
            : base()
        { }

        /// <summary>
        /// Class instance constructor with value from byte array
        /// </summary>
        /// <param name="value">The byte array to parse in</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException will be thrown if value is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">ArgumentOutOfRangeException will be thrown if value is not of the correct packet type for this class</exception>
        public SetTrimsPacket(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.Length != SetTrimsPacket.PacketSize)
                throw new ArgumentOutOfRangeException("value", "Passed array should be " + SetTrimsPacket.PacketSize + " bytes in length");

            if (value[0] != PacketNo)
                throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo);

            byte[] buffer = new byte[2];

            // Layout: trim 1 to 2, sensor 1 date from 3, trim 5 to 6, sensor 2 date from 7,
            // password 9 to 17, request ID 18 to 33; the remaining bytes up to 160 are zero.
            Array.Copy(value, 1, buffer, 0, 2);
            this.Sensor1Trim = new TrimStorage(buffer);
            Array.Copy(value, 5, buffer, 0, 2);
            this.Sensor2Trim = new TrimStorage(buffer);

            this.Sensor1TrimSetAt = value.GetDateFromArray(3);
            this.Sensor2TrimSetAt = value.GetDateFromArray(7);

            // All 9 bytes are decoded with no trimming, so a shorter password comes back with
            // trailing NUL characters.
            this.TrimPassword = Encoding.UTF8.GetString(value, 9, 9);
            buffer = new byte[16];
            Array.Copy(value, 18, buffer, 0, 16);
            this.requestID = new Guid(buffer);
        }

        /// <summary>
        /// Generates a byte array from the packets contents
        /// </summary>
        /// <returns>Byte array representation</returns>
        public override byte[] GetBytes()
        {
            byte[] result = new byte[PacketSize];
            result[0] = (byte)PacketNo;
            // Each TrimStorage is expected to produce at least 2 bytes.
            Array.Copy(this.Sensor1Trim.GetBytes(), 0, result, 1, 2);
            result.SetDateToArray(3, this.Sensor1TrimSetAt);
            Array.Copy(this.Sensor2Trim.GetBytes(), 0, result, 5, 2);
            result.SetDateToArray(7, this.Sensor2TrimSetAt);
            // TrimPassword must be set first; it is cut to 9 encoded bytes.
            byte[] b = Encoding.UTF8.GetBytes(this.TrimPassword);
            Array.Copy(b, 0, result, 9, b.Length > 9 ? 9 : b.Length);
            Array.Copy(this.RequestID.ToByteArray(), 0, result, 18, 16);
            return result;
        }
    }
}
