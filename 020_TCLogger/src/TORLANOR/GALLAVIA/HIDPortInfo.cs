/*
 * Holds what is known about one listed HID device before it is opened: its path, its serial
 * number, and a HidSharp device or a simulated one.
 */
using TCLogger;

namespace TORLANOR.GALLAVIA {
    /// <summary>
    /// One HID device found by HIDPort.GetActiveDevices, not yet opened.
    /// </summary>
    public class HIDPortInfo : IDeviceAvailableToConnect {
        internal HidSharp.HidDevice Device { get; set; }
        internal ISimulatedHIDDevice Simulated { get; set; }

        public string Path { get; internal set; }

        public string SerialNumber { get; internal set; }

        public string DisplayName {
            // This is built on each read, so a serial number set later still shows. For example,
            // serial 1234 gives "TC Logger #1234".
            get { return "TC Logger #" + SerialNumber; }
        }

        public override string ToString() {
            return DisplayName;
        }
    }
}
