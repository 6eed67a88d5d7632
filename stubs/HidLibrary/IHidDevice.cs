// Stand-in for HidLibrary's IHidDevice (HidLibrary package, not served): the members the 4-channel logger code calls.
using System;

namespace HidLibrary
{
    public delegate void ReadCallback(HidDeviceData data);

    public interface IHidDevice : IDisposable
    {
        IntPtr ReadHandle { get; }
        IntPtr WriteHandle { get; }
        bool IsOpen { get; }
        bool IsConnected { get; }
        string DevicePath { get; }
        HidDeviceAttributes Attributes { get; }

        void OpenDevice();
        void CloseDevice();
        void Read(ReadCallback callback, int timeout);
        bool Write(byte[] data, int timeout);
        bool ReadProduct(out byte[] data);
        bool ReadManufacturer(out byte[] data);
        bool ReadSerialNumber(out byte[] data);
    }
}
