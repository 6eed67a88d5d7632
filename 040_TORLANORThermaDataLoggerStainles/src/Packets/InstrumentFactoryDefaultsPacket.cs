using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    /// <summary>
    /// A packet that tells the instrument it should restore its factory defaults
    /// </summary>
    internal class InstrumentFactoryDefaultsPacket : PacketBase
    {
        /// <summary>
        /// Gets the packet size of this type
        /// </summary>
        public static int PacketSize
        {
            get => 63;
        }

        /// <summary>
        /// Gets the packet number. Used to identity what type of packet this is when writing to or from an instrument
        /// </summary>
        public static int PacketNo
        {
            get => 9;
        }

        /// <summary>
        /// Gets this packet type as a byte array
        /// </summary>
        /// <returns>The current packet instance in a byte array</returns>
        public override byte[] GetBytes()
        {
            // Every byte the packet does not set stays zero.
            byte[] result = new byte[PacketSize];
            result[_packetNumberOffset] = (byte)PacketNo;
            // The current time is read at the moment the bytes are built, so each call may carry a
            // different clock value.
            UtcDateTimeOrNotSpecified date = UtcDateTimeOrNotSpecified.UtcNow;
            // When the time is not valid, the clock bytes stay zero and only the packet number is
            // sent.
            if (date.State == DateTimeOrNotSpecifiedState.ValidDateTime)
            {
                result.SetDateTimeToArray(_RealTimeClockOffset, date.Value);
            }

            return result;
        }

        /// <summary>
        /// Creates a default instance of the packet
        /// </summary>
        public InstrumentFactoryDefaultsPacket()
        {

        }
        private static readonly int _packetNumberOffset = 0;
        private static readonly int _RealTimeClockOffset = 1;
    }
}
