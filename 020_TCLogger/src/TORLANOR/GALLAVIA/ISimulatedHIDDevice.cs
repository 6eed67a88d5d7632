using System;

namespace TORLANOR.GALLAVIA {
    /// <summary>
    /// A device that answers HID reports in place of a USB one. HIDPort lists, beside the USB
    /// devices, every public type implementing this found in a Simulated*.dll next to its own
    /// assembly (the simulated loggers in stubs/).
    /// </summary>
    public interface ISimulatedHIDDevice {
        int VendorID { get; }
        int ProductID { get; }
        string Path { get; }
        string SerialNumber { get; }

        /// <summary>False while the device is off the bus (e.g. in its bootloader).</summary>
        bool IsPresent { get; }

        void WriteReport(byte reportNo, byte[] value);

        event EventHandler<ReportReceivedEventArgs> ReportReceived;
    }
}
