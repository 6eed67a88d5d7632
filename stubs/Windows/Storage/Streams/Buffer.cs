// Stand-in for Windows.Storage.Streams.Buffer (Windows Runtime): a buffer over a byte array.
namespace Windows.Storage.Streams
{
    public class Buffer : IBuffer
    {
        internal Buffer(byte[] bytes)
        {
            Bytes = bytes ?? new byte[0];
        }

        internal byte[] Bytes { get; }

        public uint Capacity => (uint)Bytes.Length;

        public uint Length
        {
            get { return (uint)Bytes.Length; }
            set { }
        }
    }
}
