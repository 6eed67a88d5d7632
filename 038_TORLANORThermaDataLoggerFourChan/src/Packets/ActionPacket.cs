/*
 * Builds and parses the fixed-layout action packet. A static constructor records each field's
 * offset, name and width once in the shared PacketInformation list. The internal constructor reads
 * the action code from a received buffer. GetBytes writes the packet number, three fixed marker
 * bytes, the action, a unit flag and the current clock starting at offset 6.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
    public class ActionPacket : PacketBase
    {
        /// <summary>
        /// Static and shared by every instance; its offsets match the positions GetBytes writes,
        /// with the clock taking six bytes from offset 6.
        /// </summary>
        public static List<PacketMemberMetaInformation> PacketInformation = new List<PacketMemberMetaInformation>();

        static ActionPacket()
        {
            AddMetaInformation(PacketInformation, 0, "Packet Number", 1);
            AddMetaInformation(PacketInformation, 1, "Character E", 1);
            AddMetaInformation(PacketInformation, 2, "Character T", 1);
            AddMetaInformation(PacketInformation, 3, "Character I", 1);
            AddMetaInformation(PacketInformation, 4, "Action", 1);
            AddMetaInformation(PacketInformation, 5, "Unit", 1);
            AddMetaInformation(PacketInformation, 6, "Real Time Clock", 6);
        }
        
        internal ActionPacket(byte[] source, int offset) : base(source, offset)
        {
            this.Action = (ActionPacketActionsEnum)source[offset + 4];
        }

        public ActionPacket(ActionPacketActionsEnum action, TemperatureReadingType units)
        {
            this.Action = action;
            this.Units = units;
        }
        
        public override uint PacketSize => (uint)PacketSizes.ActionPacket;
        
        public override byte PacketNo => PacketNumbers.ActionPacket;

        public TemperatureReadingType Units { get; set; }

        public ActionPacketActionsEnum Action { get; internal set; }

        public override byte[] GetBytes()
        {
            var ret = new byte[(int)this.PacketSize];

            ret[0] = this.PacketNo;
            // Offsets 1 to 3 carry the fixed bytes that the metadata names Character E, T and I.
            ret[1] = 69;
            ret[2] = 84;
            ret[3] = 73;
            ret[4] = (byte)this.Action;
            // Only DegreesF yields 1, and every other unit value is written as 0.
            ret[5] = this.Units == TemperatureReadingType.DegreesF ? (byte)1 : (byte)0;

            // The clock is read at serialization time, so two GetBytes calls on the same packet
            // can differ from byte 6 onward.
            ret.SetDateTimeToArray(6, DateTime.Now);

            return ret;
        }
    }
}
