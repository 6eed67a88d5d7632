// Stand-in for HidLibrary's DeviceMode (HidLibrary package, not served).
namespace HidLibrary
{
    public enum DeviceMode
    {
        NonOverlapped = 0,
        Overlapped = 1
    }
}
