/*
 * Describes one packet field as an offset, a length in bytes and a name, stored in a Tuple and
 * exposed under readable property names.
 */
using System;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    public class PacketMemberMetaInformation : Tuple<int, int, string>
    {
        public PacketMemberMetaInformation(int item1, int item2, string item3)
            : base(item1, item2, item3)
        {

        }

        public int Offset => Item1;

        public int Length => Item2;

        public string Description => Item3;
    }
}
