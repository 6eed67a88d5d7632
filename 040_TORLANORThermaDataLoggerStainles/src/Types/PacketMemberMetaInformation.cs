using System;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
    /// <summary>
    /// Class indicating the offset, length, and description for member in a packet
    /// </summary>
    public class PacketMemberMetaInformation : Tuple<int, int, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PacketMemberMetaInformation"/> class.
        /// </summary>
        /// <param name="item1">The offset of this member in a packet.</param>
        /// <param name="item2">The length of this member in a packet.</param>
        /// <param name="item3">The description of this member in a packet.</param>
        public PacketMemberMetaInformation(int item1, int item2, string item3)
            : base(item1, item2, item3)
        {

        }

        /// <summary>
        /// Gets the offset of this member in a packet.
        /// </summary>
        /// <value>The offset of this member in a packet.</value>
        public int Offset
        {
            get
            {
                // Item1 to Item3 come from Tuple, so equality and hashing compare offset, length
                // and description together.
                return Item1;
            }
        }

        /// <summary>
        /// Gets the length of this member in a packet.
        /// </summary>
        /// <value>The length of this member in a packet.</value>
        public int Length
        {
            get
            {
                return Item2;
            }
        }

        /// <summary>
        /// Gets the description of this member in a packet.
        /// </summary>
        /// <value>The description of this member in a packet.</value>
        public string Description
        {
            get
            {
                return Item3;
            }
        }
    }
}
