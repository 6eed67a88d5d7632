// Stand-in for LibUsbDotNet.DeviceNotify.DeviceNotifier (LibUsbDotNet is not served). The real one hooks the Windows
// device broadcasts or the Linux device folder; here nothing announces USB hot-plug, so an opened notifier keeps its
// listeners and raises no event.
using System;

namespace LibUsbDotNet.DeviceNotify
{
    public class DeviceNotifier : IDeviceNotifier
    {
        public static IDeviceNotifier OpenDeviceNotifier()
        {
            return new DeviceNotifier();
        }

        public bool Enabled { get; set; }

        public event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }
}
