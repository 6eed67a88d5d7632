/*
 * Puts a connected four-channel logger into its bootloader and flashes firmware from a stream once
 * the bootloader device appears. DoWork runs on a BackgroundWorker. It opens the logger, enables
 * the USB device notifier, sets requestedEnterDFU and sends the bootloader request, then polls
 * every 100 ms until removed becomes true. The notifier callback runs separately from that loop.
 * When the 0x0483/0xDF11 device arrives, it starts FirmwareUpdate with the stream, asking the user
 * first if no request was made; when that device is removed, it clears the status bar and releases
 * the loop. Progress events from the updater are forwarded to the status-bar callback.
 */
using HidLibrary;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using TORLANOR.ThermaDataStudio.FourInputLogger.DFU;
using LibUsbDotNet.DeviceNotify;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
    internal class DoDFUOperation : MustInitialize<IHidDevice>, ICommsStateMachine<DoDFUOperation.EnterDFUOperationReturnValue>, IDisposable
    {
        private readonly IFirmwareUpdate firmwareUpdater;
        /// <summary>
        /// Set by the notifier callback and read by DoWork's polling loop on another thread, hence
        /// volatile. Once true it is never reset, so each instance serves one DFU cycle.
        /// </summary>
        private volatile bool removed;
        /// <summary>
        /// True only after DoWork has sent the bootloader request. It decides whether an arriving
        /// bootloader device is flashed at once or the user is asked first.
        /// </summary>
        private bool requestedEnterDFU;
        private readonly Action<bool, int, int, string> updateProgressInStatusBar;
        /// <summary>
        /// Firmware image passed unchanged to each UpdateFirmware call; it is not disposed here.
        /// </summary>
        private readonly System.IO.Stream source;

        public new IHidDevice Device { get; set; }

        // If shown, user click would abort
        public bool ShowCancelButton => false;

        public string OverrideTitleAs => "Entering DFU Mode";

        public Type returnType => typeof(EnterDFUOperationReturnValue);

        /// <summary>
        /// Instrument, progress callback, source and resolver must all be non-null, or
        /// ArgumentNullException is thrown; the resolver is only handed to FirmwareUpdate. The
        /// notifier is opened and subscribed here but is not enabled until DoWork runs.
        /// </summary>
        public DoDFUOperation(IHidDevice instrument, Action<bool, int, int, string> updateProgressInStatusBar, System.IO.Stream source, ResolveEventHandler resolver)
            : base(instrument)
        {
            if (resolver == null)
                throw new ArgumentNullException(nameof(resolver));

            firmwareUpdater = new FirmwareUpdate(resolver);
            Device = instrument ?? throw new ArgumentNullException(nameof(instrument));
            this.updateProgressInStatusBar = updateProgressInStatusBar ?? throw new ArgumentNullException(nameof(updateProgressInStatusBar));
            this.source = source ?? throw new ArgumentNullException(nameof(source));
            deviceNotifier = DeviceNotifier.OpenDeviceNotifier();
            deviceNotifier.OnDeviceNotify += NotifyOfUSBDeviceChanges;
            firmwareUpdater.OnFirmwareUpdateProgress += FirmwareUpdater_OnFirmwareUpdateProgress;
        }

        private void FirmwareUpdater_OnFirmwareUpdateProgress(object sender, FirmwareUpdateProgressEventArgs e)
        {
            // The cast truncates, so 99.9 becomes 99. The first flag is false only at exactly 100,
            // so 40 gives (true, 40, 100, message).
            int value = (int)e.Percentage;
            updateProgressInStatusBar?.Invoke(value == 100 ? false : true, value, 100, e.Message);
        }

        private readonly IDeviceNotifier deviceNotifier = null;

        public void DoWork(object sender, DoWorkEventArgs e)
        {
            using (var logger = new TORLANOR4ChannelLogger(Device))
            {
                try
                {
                    if (!logger.TryOpenDevice())
                    {
                        e.Result = new EnterDFUOperationReturnValue(false, "Failed opening device");
                        return;
                    }
                    // Enabled before the bootloader request so the arrival and removal of the
                    // bootloader device are reported to this instance.
                    deviceNotifier.Enabled = true;
                    // Set before the request so an arrival that fires immediately is treated as
                    // requested rather than prompting the user.
                    requestedEnterDFU = true;
                    logger.RequestEnterBootloader();
                    // Blocks until the removal handler sees the 0x0483/0xDF11 device go away,
                    // or until the worker is asked to cancel.
                    var worker = sender as BackgroundWorker;
                    while (!removed)
                    {
                        if (worker != null && worker.CancellationPending)
                        {
                            // Notification is switched off on cancel so a later arrival no longer
                            // reaches this instance's handler.
                            deviceNotifier.Enabled = false;
                            e.Cancel = true;
                            return;
                        }
                        Thread.Sleep(100);
                    }
                    deviceNotifier.Enabled = false;
                    e.Result = new EnterDFUOperationReturnValue(true, "Done");
                }
                catch (Exception ex)
                {
                    // Any exception, including one from opening the device or sending the request,
                    // becomes a failed result carrying the full exception text instead of
                    // propagating to the worker.
                    e.Result = new EnterDFUOperationReturnValue(false, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Removes event handler and disables device notification
        /// </summary>
        public void Dispose()
        {
            // Unhooks both subscriptions so this instance stops reacting to progress and USB
            // events; the notifier itself is only disabled here.
            firmwareUpdater.OnFirmwareUpdateProgress -= FirmwareUpdater_OnFirmwareUpdateProgress;
            if (deviceNotifier != null)
            {
                deviceNotifier.OnDeviceNotify -= NotifyOfUSBDeviceChanges;
                deviceNotifier.Enabled = false;
            }
        }

        /// <summary>
        /// Only the arrival and completed removal of a device with that vendor/product pair do
        /// anything. Every other event type, and any event with a null device, is ignored.
        /// </summary>
        private void NotifyOfUSBDeviceChanges(object sender, DeviceNotifyEventArgs e)
        {
            switch (e.EventType)
            {
                case EventType.DeviceArrival:
                    if (e.Device != null)
                    {
                        if (e.Device.IdVendor == 0x0483 && e.Device.IdProduct == 0xDF11)
                        {
                            if (requestedEnterDFU)
                            {
                                updateProgressInStatusBar?.Invoke(true, 0, 100, "Starting DFU");
                                // UpdateFirmware is called from inside the notifier callback, so
                                // flashing runs on whatever thread raises the device event.
                                firmwareUpdater.UpdateFirmware(source, false);
                            }
                            else
                            {
                                // Reached when the bootloader device arrives without a prior
                                // request while notification is enabled; flashing only proceeds if
                                // the user answers Yes.
                                var yes = System.Windows.Forms.MessageBox
                                    .Show($"An instrument in Firmware Update mode has just been plugged in to your machine.{Environment.NewLine}{Environment.NewLine}If this is a 4 channel Logger, do you wish to update this instrument?",
                                    "Upgrade Firmware in instrument?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (yes == DialogResult.Yes)
                                {
                                    updateProgressInStatusBar?.Invoke(true, 0, 100, "Starting DFU");
                                    firmwareUpdater.UpdateFirmware(source, false);
                                }
                            }

                        }
                    }
                    break;
                case EventType.DeviceQueryRemove:
                    break;
                case EventType.DeviceQueryRemoveFailed:
                    break;
                case EventType.DeviceRemoveComplete:
                    if (e.Device != null)
                    {
                        if (e.Device.IdVendor == 0x0483 && e.Device.IdProduct == 0xDF11)
                        {
                            // Clears the status bar and ends the wait in DoWork, which then
                            // reports success.
                            updateProgressInStatusBar?.Invoke(false, 0, 100, string.Empty);
                            removed = true;
                        }
                    }
                    break;
                case EventType.DeviceRemovePending:
                    break;
                case EventType.CustomEvent:
                    break;
                case EventType.DeviceTypeSpecific:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Result stored in DoWorkEventArgs.Result: true with "Done" after the removal wait, or
        /// false with an error message.
        /// </summary>
        internal class EnterDFUOperationReturnValue
        {
            private readonly string message;
            private readonly bool succeeded;
            public EnterDFUOperationReturnValue(bool state, string message)
            {
                this.succeeded = state;
                this.message = message;
            }

            public string Message => message;

            public bool Succeeded => succeeded;
        }
    }
}
