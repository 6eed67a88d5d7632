namespace TORLANOR.WifiLogger.Packets
{
	using System;

	/// <summary>
	/// Base Packet Class
	/// </summary>
	public abstract class PacketBase
    {
        /// <summary>
        /// gets or sets a value indicating the Request ID relating to this packet
        /// </summary>
        public abstract Guid RequestID { get; set; }

		/// <summary>
		/// Gets the packet as an array for resending as is
		/// </summary>
		/// <returns>byte array</returns>
		public abstract byte[] GetBytes();

        #region Constants

        /// <summary>
        /// Gets the pack size
        /// </summary>
        public new static int PacketSize { get { return 0; } }

        /// <summary>
        /// Gets the packet type of the packet
        /// </summary>
        public new static int PacketNo { get { return 0; } }
        #endregion
    }
}
