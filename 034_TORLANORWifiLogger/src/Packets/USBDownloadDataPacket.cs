using TORLANOR.WifiLogger;
using TORLANOR.WifiLogger.Types;
using System;
using System.Collections.Generic;
namespace TORLANOR.WifiLogger.Packets
{
    public class USBDownloadDataPacket : PacketBase
    {
        public ushort NumberOfFirstReadingInPacket { get; private set; }
        public ushort NumberOfReadings { get; private set; }
        public List<StoredLoggerReading> readings { get; private set; }

        Guid _requestId;
        /// <summary>
        /// The request ID
        /// </summary>
        public override Guid RequestID
        {
            get { return _requestId; }
            set { this._requestId = value; }
        }

        /// <summary>
        /// The readings are not counted from a header field. 7-byte records are taken from offset +
        /// 3 while a whole record still fits. For example, offset 0 with a 24-byte buffer gives
        /// records at 3, 10 and 17, so 3 readings.
        /// </summary>
        public USBDownloadDataPacket(byte[] buffer, int offset): base()
        {
            readings = new List<StoredLoggerReading>();
            NumberOfFirstReadingInPacket = System.BitConverter.ToUInt16(buffer, offset + 1);
            NumberOfReadings = 0;
            //for some reason the buffer here has an extra few bytes at the end, so we validate that we actually have a loggerreading to add before adding it
            for (var loop = (offset + 3); loop + 6 < buffer.Length; loop += 7)
            {
                readings.Add(new StoredLoggerReading(buffer.GetSubArray(loop, 7)));
                // NumberOfReadings counts the records actually parsed, not a count sent by the
                // device.
                NumberOfReadings++;
            }
        }

        public override byte[] GetBytes()
        {
            // This packet is only parsed from received data and is never built for sending.
            throw new NotSupportedException("This packet can only be read from a received buffer");
        }
    }
}
