// Stand-in for LibUsbDotNet.DeviceNotify.DeviceNotifyEventArgs (LibUsbDotNet is not served).
using System;
using LibUsbDotNet.DeviceNotify.Info;

namespace LibUsbDotNet.DeviceNotify
{
    /// <summary>
    /// Concrete here, with only two properties; the library's is abstract.
    /// </summary>
    public class DeviceNotifyEventArgs : EventArgs
    {
        public DeviceNotifyEventArgs(EventType eventType, IUsbDeviceNotifyInfo device)
        {
            EventType = eventType;
            Device = device;
        }

        public EventType EventType { get; private set; }

        public IUsbDeviceNotifyInfo Device { get; private set; }
    }
}
