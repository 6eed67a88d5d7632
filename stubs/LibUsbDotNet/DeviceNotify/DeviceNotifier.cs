// Stand-in for LibUsbDotNet.DeviceNotify.DeviceNotifier (LibUsbDotNet is not served). The real one hooks the Windows
// device broadcasts or the Linux device folder; here no real device is watched: a simulated device tells of its own
// arrival and removal (Announce, as the system would), and every enabled notifier raises it.
using System;
using System.Collections.Generic;
using System.Linq;
using LibUsbDotNet.DeviceNotify.Info;

namespace LibUsbDotNet.DeviceNotify
{
    public class DeviceNotifier : IDeviceNotifier
    {
        private static readonly HashSet<DeviceNotifier> enabledNotifiers = new HashSet<DeviceNotifier>();

        public static IDeviceNotifier OpenDeviceNotifier()
        {
            return new DeviceNotifier();
        }

        /// <summary>
        /// A simulated device has arrived on the bus or left it.
        /// </summary>
        public static void Announce(EventType eventType, IUsbDeviceNotifyInfo device)
        {
            List<DeviceNotifier> listeners;
            lock (enabledNotifiers)
            {
                listeners = enabledNotifiers.ToList();
            }

            foreach (var notifier in listeners)
            {
                notifier.OnDeviceNotify?.Invoke(notifier, new DeviceNotifyEventArgs(eventType, device));
            }
        }

        public bool Enabled
        {
            get
            {
                lock (enabledNotifiers)
                {
                    return enabledNotifiers.Contains(this);
                }
            }
            set
            {
                lock (enabledNotifiers)
                {
                    if (value)
                    {
                        enabledNotifiers.Add(this);
                    }
                    else
                    {
                        enabledNotifiers.Remove(this);
                    }
                }
            }
        }

        public event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }
}
