/*
 * Wraps a received report as event data: the report number picks a fixed payload length, and that
 * many bytes are copied into a private array. Either constructor fills it, from unmanaged memory
 * or from a managed array, and GetReport hands back that copy.
 */
using System;
using System.Runtime.InteropServices;

namespace TORLANOR.GALLAVIA {
    public class ReportReceivedEventArgs : EventArgs, IDisposable {
        private byte[] rawBytes; 
        private int Length { get; set; }

        public byte reportNo {get; set;}

        public ReportReceivedEventArgs(IntPtr rawInfo) {
            reportNo = Marshal.ReadByte(rawInfo);
            Length = GetLengthByPacketType(reportNo);

            if(Length > 0) {
                rawBytes = new byte[Length];
                // The payload starts one byte past the report number, so report 2 reads 191 bytes
                // from rawInfo + 1 through rawInfo + 191.
                Marshal.Copy(rawInfo + 1, rawBytes, 0, Length);
            }
        }
        public ReportReceivedEventArgs(byte packetNo, Byte[] value) {
            reportNo = packetNo;
            Length = GetLengthByPacketType(reportNo);

            if(Length > 0) {
                rawBytes = new byte[Length];
                // The copy starts at index 0 of value, so value holds only the payload; Array.Copy
                // throws if it is shorter than Length.
                Array.Copy(value, 0, rawBytes, 0, Length);
            }
        }

        //Lengths do not have one to one relationship with packetNo.
        private static int GetLengthByPacketType(byte packetNo) {
            switch(packetNo) {
                case 1:
                return 5;
                case 2:
                return 191;
                case 3:
                return 1023;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                return 63;
                case 9:
                return 7;
                default:
                // Unknown numbers give 0, so rawBytes stays null and GetReport returns null.
                return 0;
            }
        }

        public byte[] GetReport() {
            return rawBytes;
        }


        protected virtual void Dispose(bool disposing) {
        }

        ~ReportReceivedEventArgs() {
            Dispose(false);
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
