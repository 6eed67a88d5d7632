// Stand-in for PInvoke.SetupApi's SetupApi class (not served); 013 names DeviceInterfaceDataFlags only to keep its assembly at hand.
using System;

namespace PInvoke
{
    public static class SetupApi
    {
        [Flags]
        public enum DeviceInterfaceDataFlags : uint
        {
            SPINT_ACTIVE = 0x1,
            SPINT_DEFAULT = 0x2,
            SPINT_REMOVED = 0x4,
        }
    }
}
