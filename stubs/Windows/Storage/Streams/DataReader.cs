// Stand-in for Windows.Storage.Streams.DataReader (Windows Runtime): reads bytes out of a buffer.
using System;

namespace Windows.Storage.Streams
{
    public class DataReader
    {
        private readonly byte[] bytes;
        private int position;

        private DataReader(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public uint UnconsumedBufferLength => (uint)(bytes.Length - position);

        public static DataReader FromBuffer(IBuffer buffer)
        {
            // Other IBuffer types fail this cast; Windows accepts any IBuffer.
            return new DataReader(((Buffer)buffer).Bytes);
        }

        public void ReadBytes(byte[] value)
        {
            Array.Copy(bytes, position, value, 0, value.Length);
            position += value.Length;
        }
    }
}
