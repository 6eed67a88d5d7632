// ReSharper disable once CheckNamespace
namespace TORLANOR.WifiLogger.Packets
{
	using System;

	/// <summary>
	/// Logger Commands Packet, to Start/Stop the data logger
	/// <list type="table">
	/// <item>
	/// <term>Field</term>
	/// <description>Description</description>
	/// </item>
	/// <item>
	/// <term>0x06</term>
	/// <description>Command Code - Packet Number</description>
	/// </item>
	/// <item>
	/// <term>0x45, 0x54, 0x49</term>
	/// <description>Unused Spec</description>
	/// </item>
	/// <item>
	/// <term>0x00 - No Operation, Ignored. <br />0x10 - Start Logger<br/>0x20 - Stop Logger</term>
	/// <description>Status Code</description>
	/// </item>
	/// <item>
	/// <term>Request GUID</term>
	/// <description>16 bytes</description>
	/// </item>
	/// </list>
	/// </summary>
	public class LoggerCommandsPacket : PacketBase
	{
        /// <summary>
        /// Gets the size of the packet
        /// </summary>
		public static new int PacketSize { get { return 21; } }

        /// <summary>
        /// Gets the packet type of the packet
        /// </summary>
        public static new int PacketNo { get { return 0x06; } }
        
        /// <summary>
        /// Gets or sets the action to take
        /// </summary>
		public CommandRequested ActionToTake { get; set; }

        /// <summary>
        /// Gets or sets the Request ID relating to this packet
        /// </summary>
        public override Guid RequestID { get; set; }

        /// <summary>
		/// Command Requested
		/// </summary>
		public enum CommandRequested
		{
            /// <summary>
            /// No Op
            /// </summary>
			Unknown = 0x00,

            /// <summary>
            /// Start the logger
            /// </summary>
			StartLogger = 0x10,

            /// <summary>
            /// Stop the Logger
            /// </summary>
			StopLogger = 0x20
		}

        /// <summary>
        /// Initialises a new instance of the <see cref="LoggerCommandsPacket"/> class from packet data
        /// </summary>
        /// <param name="source">byte array containing packet data</param>
        public LoggerCommandsPacket(byte[] source)
        {
            // Layout: command at 4 and GUID at 5 to 20. Bytes 1 to 3 are fixed constants that are
            // written on send but not checked on receive.
            var requestArray = new byte[16];

            // The source is not checked for null, length or type byte. Arrays shorter than 21
            // bytes throw from the indexer or from Array.Copy.
            ActionToTake = (CommandRequested)source[4];
            Array.Copy(source, 5, requestArray, 0, 16);
            RequestID = new Guid(requestArray);
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="LoggerCommandsPacket"/> class
        /// </summary>
        public LoggerCommandsPacket()
		{
			ActionToTake = CommandRequested.Unknown;
		}

        /// <summary>
        /// Gets the byte array representation of this packet, ready for transmitting
        /// </summary>
        /// <returns>byte array</returns>
        public override byte[] GetBytes()
        {
            var result = new byte[PacketSize];

            // PacketNo is an int here, so it is cast down to one byte. The value 0x06 fits.
            result[0] = (byte)PacketNo;
            result[1] = 0x45;
            result[2] = 0x54;
            result[3] = 0x49;
            result[4] = (byte)ActionToTake;

            Array.Copy(RequestID.ToByteArray(), 0, result, 5, 16);

            return result;
        }
	}
}
