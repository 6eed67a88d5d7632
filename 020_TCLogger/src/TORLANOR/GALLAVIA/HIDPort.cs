/*
 * Wraps one opened HID device, which is either a real USB device opened through HidSharp or a
 * simulated device loaded from a Simulated*.dll file. A real device is read on a background thread
 * that raises ReceivedPacket for each input report. A simulated device forwards the reports it
 * receives to the same event. WriteReport adds the report-number byte for real devices and passes
 * reports straight through to simulated ones. GetActiveDevices lists both kinds, and the simulated
 * devices are discovered once per process and shared by all ports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TCLogger;

namespace TORLANOR.GALLAVIA {
    /// <summary>
    /// An opened HID device. Reports are written with WriteReport; each input report read from the
    /// device is raised through ReceivedPacket on the reading thread.
    /// </summary>
    public class HIDPort : IConnectedDevice {
        private static readonly object simulatedDevicesLock = new object();
        /// <summary>
        /// Built on first use by SimulatedDevices and then reused, so each simulated device
        /// instance is shared by every port and every listing.
        /// </summary>
        private static List<ISimulatedHIDDevice> simulatedDevices;

        private readonly HIDPortInfo info;
        private HidSharp.HidStream stream;
        private Thread readThread;
        /// <summary>
        /// Volatile so that the reading thread sees the flag that Dispose sets on another thread.
        /// </summary>
        private volatile bool closing;

        public HIDPort(HIDPortInfo value) {
            info = value;
            if (info.Simulated != null) {
                info.Simulated.ReportReceived += Simulated_ReportReceived;
            }
            else {
                stream = info.Device.Open();
                // An infinite timeout makes Read block until a report arrives instead of failing
                // when the device is idle.
                stream.ReadTimeout = Timeout.Infinite;
                // A background thread does not keep the process running if the port is never
                // disposed.
                readThread = new Thread(ReadLoop) { IsBackground = true };
                readThread.Start();
            }
        }

        public event EventHandler<ReportReceivedEventArgs> ReceivedPacket;

        /// <summary>
        /// Subscribing through IConnectedDevice adds the handler to ReceivedPacket, so both ways of
        /// subscribing use the same list of handlers.
        /// </summary>
        event EventHandler<ReportReceivedEventArgs> IConnectedDevice.ReportReceived {
            add { ReceivedPacket += value; }
            remove { ReceivedPacket -= value; }
        }

        public string SerialNo {
            get { return info.SerialNumber; }
        }

        /// <summary>
        /// Lists the devices with this vendor and product ID: the USB ones, then the simulated ones
        /// that are on the bus.
        /// </summary>
        public static IList<HIDPortInfo> GetActiveDevices(int vendorID, int productID) {
            var retVal = new List<HIDPortInfo>();
            try {
                foreach (var device in HidSharp.DeviceList.Local.GetHidDevices(vendorID, productID)) {
                    string serialNumber;
                    try {
                        // A device whose serial number cannot be read is still listed, with an
                        // empty serial number.
                        serialNumber = device.GetSerialNumber();
                    }
                    catch {
                        serialNumber = string.Empty;
                    }
                    retVal.Add(new HIDPortInfo { Device = device, Path = device.DevicePath, SerialNumber = serialNumber });
                }
            }
            catch (Exception) {
                // no HID support on this platform: only simulated devices
            }

            // Simulated devices are appended after the USB ones, and only those that match the IDs
            // and report themselves present are included.
            foreach (var simulated in SimulatedDevices) {
                if (simulated.VendorID == vendorID && simulated.ProductID == productID && simulated.IsPresent) {
                    retVal.Add(new HIDPortInfo { Simulated = simulated, Path = simulated.Path, SerialNumber = simulated.SerialNumber });
                }
            }
            return retVal;
        }

        private static IEnumerable<ISimulatedHIDDevice> SimulatedDevices {
            get {
                lock (simulatedDevicesLock) {
                    // The folder is scanned only on the first call. DLL files added later are not
                    // picked up until the process restarts.
                    if (simulatedDevices == null) {
                        var found = new List<ISimulatedHIDDevice>();
                        var folder = System.IO.Path.GetDirectoryName(typeof(HIDPort).Assembly.Location);
                        // Looks next to this assembly for files named Simulated*.dll.
                        foreach (var file in Directory.GetFiles(folder, "Simulated*.dll")) {
                            Type[] types;
                            try {
                                types = Assembly.LoadFrom(file).GetTypes();
                            }
                            catch (ReflectionTypeLoadException ex) {
                                // When some types in an assembly fail to load, the ones that did
                                // load are still used.
                                types = ex.Types.Where(t => t != null).ToArray();
                            }
                            catch (Exception) {
                                continue;
                            }
                            // Keeps concrete classes that have a public parameterless constructor,
                            // since Activator.CreateInstance needs one. One instance is created
                            // per such class.
                            foreach (var type in types.Where(t => typeof(ISimulatedHIDDevice).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)) {
                                found.Add((ISimulatedHIDDevice)Activator.CreateInstance(type));
                            }
                        }
                        simulatedDevices = found;
                    }
                    return simulatedDevices;
                }
            }
        }

        /// <summary>
        /// Sends report reportNo carrying value (the payload, without the report number).
        /// </summary>
        public void WriteReport(UInt32 reportNo, byte[] value) {
            if (info.Simulated != null) {
                info.Simulated.WriteReport((byte)reportNo, value);
                return;
            }
            // The written buffer is the report number followed by the payload, padded with zeros
            // to the device's output report length. For example, a 5-byte payload on a device with
            // 65-byte reports gives byte 0 the report number, bytes 1 to 5 the payload, and bytes
            // 6 to 64 zero.
            var buffer = new byte[Math.Max(info.Device.GetMaxOutputReportLength(), value.Length + 1)];
            buffer[0] = (byte)reportNo;
            Array.Copy(value, 0, buffer, 1, value.Length);
            stream.Write(buffer);
        }

        private void ReadLoop() {
            var buffer = new byte[info.Device.GetMaxInputReportLength()];
            while (!closing) {
                int count;
                try {
                    // A read that fails ends the thread, including when Dispose closes the stream
                    // while Read is waiting.
                    count = stream.Read(buffer, 0, buffer.Length);
                }
                catch (Exception) {
                    return;
                }
                // A report made up of only the report-number byte carries no payload and is not
                // raised.
                if (count > 1) {
                    // The payload drops the report-number byte and is never shorter than 1023
                    // bytes. Any bytes beyond the data that was read stay zero.
                    var payload = new byte[Math.Max(count - 1, 1023)];
                    Array.Copy(buffer, 1, payload, 0, count - 1);
                    OnReceivedPacket(new ReportReceivedEventArgs(buffer[0], payload));
                }
            }
        }

        private void Simulated_ReportReceived(object sender, ReportReceivedEventArgs e) {
            OnReceivedPacket(e);
        }

        private void OnReceivedPacket(ReportReceivedEventArgs e) {
            // Copying the handler to a local first means that a handler removed on another thread
            // between the null check and the call cannot cause a null call.
            var handler = ReceivedPacket;
            if (handler != null) {
                handler(this, e);
            }
        }

        public void Dispose() {
            // Sets closing before disposing the stream, so the reading loop stops instead of
            // reading again. The thread is not joined, so a report may still be raised while
            // Dispose runs.
            closing = true;
            if (info.Simulated != null) {
                info.Simulated.ReportReceived -= Simulated_ReportReceived;
            }
            if (stream != null) {
                stream.Dispose();
                stream = null;
            }
        }
    }
}
