// Stand-in for PInvoke.Hid's Hid class (not served); 013 names Hid.HiddAttributes only to keep its assembly at hand.
namespace PInvoke
{
    public static class Hid
    {
        public struct HiddAttributes
        {
            public int Size;
            public ushort VendorId;
            public ushort ProductId;
            public ushort VersionNumber;
        }
    }
}
