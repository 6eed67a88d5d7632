// Stand-in for PInvoke.AdvApi32's AdvApi32 class (not served); 013 names ALG_ID only to keep its assembly at hand.
namespace PInvoke
{
    public static class AdvApi32
    {
        public enum ALG_ID : uint
        {
            CALG_SHA1 = 0x00008004,
            CALG_SHA_256 = 0x0000800c,
        }
    }
}
