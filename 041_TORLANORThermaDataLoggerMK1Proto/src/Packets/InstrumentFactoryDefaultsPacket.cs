using System;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    /// <summary>
    /// The request carries only the packet number and the current UTC time for the instrument
    /// clock.
    /// </summary>
    internal class InstrumentFactoryDefaultsPacket : PacketBase
    {
        // 1 + 7 = 8
        // Byte 0      = Packet Number
        // Bytes 1  - 7   = Real Time Clock
        // Spare (bytes 8 - 63)

        /// <summary>
        /// The packet size thats used in receipt
        /// </summary>
        public static int PacketSize => 63;

        public static int PacketNo => 9;

        /// <summary>
        /// Serialise the factory defaults request, with the current time, into an array of bytes
        /// </summary>
        /// <returns>The serialised array of bytes</returns>
        public override byte[] GetBytes()
        {
            var data = new byte[InstrumentFactoryDefaultsPacket.PacketSize];
            data[_packetNumberOffset] = (byte)InstrumentFactoryDefaultsPacket.PacketNo;
            var dateTime = UtcDateTimeOrNotSpecified.UtcNow;
            // If the current time is not valid, the clock bytes are left as zero.
            if (dateTime.State == DateTimeOrNotSpecifiedState.ValidDateTime)
            {
                data.SetDateTimeToArray(_RealTimeClockOffset, dateTime.Value);
            }
            return data;
        }

        private static readonly int _packetNumberOffset = 0;
        private static readonly int _RealTimeClockOffset = 1;
    }
}
