/*
 * Builds the two-byte USB packet 0x65 followed by the trace level's enum value, so Trace_Info
 * becomes {0x65, 0x03}.
 */
using System;
using System.Diagnostics.Eventing;

namespace TORLANOR.WifiLogger.Protocol
{
    public class USBSetTraceLevel : TORLANOR.WifiLogger.Packets.PacketBase
    {
        public override Guid RequestID { get;set;}
        public TraceLevel TraceAt { get; set; }
        public enum TraceLevel
        {
            /// <summary>
            /// Unknown is 0 and the other levels count up from 1 to 4.
            /// </summary>
            Unknown=0,
            Trace_Error,
            Trace_Warning,
            Trace_Info,
            Trace_Verbose
        };

        public override byte[] GetBytes()
        {
            return new byte[2] {0x65, (byte)this.TraceAt };
        }
    }
}
