/*
 * Reads an eight-character ASCII write code from bytes 2 to 9 of a received buffer, which must
 * hold at least 10 bytes, and keeps the buffer reference.
 */
using TORLANOR.WifiLogger.Packets;
using System;
using System.Text;

namespace TestWINUSBComms
{
    public class USBGotWriteCodePacket :PacketBase
    {
        private byte[] buffer;

        public USBGotWriteCodePacket(byte[] buffer)
        {
            this.buffer = buffer;
            WriteCode = Encoding.ASCII.GetString(buffer, 2,8);
        }

        public string WriteCode { get; private set; }


        public override byte[] GetBytes()
        {
            throw new NotImplementedException();
        }

        public override Guid RequestID
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }
    }
}
