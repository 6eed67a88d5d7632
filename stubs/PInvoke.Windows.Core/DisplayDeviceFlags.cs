// Stand-in for PInvoke.Windows.Core's DisplayDeviceFlags (not served); 013 names it only to keep its assembly at hand.
using System;

namespace PInvoke
{
    [Flags]
    public enum DisplayDeviceFlags : uint
    {
        DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x00000001,
        DISPLAY_DEVICE_PRIMARY_DEVICE = 0x00000004,
    }
}
