/*
 * Lists nearby Bluetooth LE devices in a checklist and connects the ones the user ticks. Scanning
 * starts from the constructor on the data source's shared watcher. Each advertisement carrying
 * manufacturer data for company id 886 becomes one list entry per address. Received can arrive off
 * the UI thread, so entries are added through Invoke. On Connect, scanning stops and the checked
 * devices are connected one by one through the data source. Devices with no matching registry
 * value are gathered into one update message box shown at the end, and then the form closes.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows.Forms;
using Windows.Devices.Bluetooth.Advertisement;
using DevExpress.XtraEditors;
using Microsoft.Win32;

namespace TORLANOR.BluetoothLE.Forms
{


    public partial class DeviceConnection : XtraForm
    {
        private ThermapenDataSource _dataSource;
        /// <summary>
        /// Holds the devices already listed. It is only changed inside the Invoke callback, so the
        /// check and the add run together on the UI thread.
        /// </summary>
        private List<ThermaPenItem> _deviceList;
        /// <summary>
        /// Set once in the constructor; it turns on the name filter in Watcher_Received.
        /// </summary>
        private bool isAlriVia;

        public DeviceConnection(ThermapenDataSource thermapenDataSource, bool IsAlrivia)
        {
            InitializeComponent();

            isAlriVia = IsAlrivia;

            if (thermapenDataSource == null)
            {
                throw new ArgumentNullException(nameof(thermapenDataSource));
            }

            _dataSource = thermapenDataSource;

            _deviceList = new List<ThermaPenItem>();

            // Scanning starts before the form is shown. Advertisements that arrive before the
            // window handle exists are dropped by the IsHandleCreated check.
            StartBleWatcher();

            _dataSource.TrackScreenName("Connect to ble device");
        }

        private void StartBleWatcher()
        {
            // Active mode also requests scan responses, not only the advertisement packets.
            _dataSource.Blewatcher.ScanningMode = BluetoothLEScanningMode.Active;
            // These handlers are added for every new form and are removed again by
            // Watcher_Stopped.
            _dataSource.Blewatcher.Received += Watcher_Received;
            _dataSource.Blewatcher.Stopped += Watcher_Stopped;
            _dataSource.Blewatcher.Start();
        }

        private void Watcher_Stopped(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementWatcherStoppedEventArgs args)
        {
            // The watcher is the data source's and outlives this form, so the form's handlers are
            // taken off when it stops.
            sender.Received -= Watcher_Received;
            sender.Stopped -= Watcher_Stopped;
        }

        private void Watcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            // Check for a matching manufacturer ID
            if (args.Advertisement.GetManufacturerDataByCompanyId(886).Count > 0)
            {
                var item = new ThermaPenItem(args.BluetoothAddress, args.Advertisement);

                // Check for a new unique address
                if (_deviceList.All(n => n.GetAddress() != args.BluetoothAddress))
                {
                    // Invoke needs a window handle, so advertisements that arrive before the
                    // handle exists or after disposal are ignored.
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invoke(new MethodInvoker(() =>
                        {
                        if (_deviceList.Any(n => n.GetAddress() == item.GetAddress()))
                        {
                            return;
                        }
                        // When isAlriVia is set, devices whose name contains "thermaq" in any
                        // letter case are left out.
                        if (isAlriVia)
                        {
                            // A skipped device is never put in _deviceList, so each later
                            // advertisement from it passes the first check and is filtered again
                            // here.
                            if (!item.GetName().ToLowerInvariant().Contains("thermaq"))
                            {
                                deviceListBox.Items.Add(item);
                                _deviceList.Add(item);
                            }
                        }
                        else
                        {
                            deviceListBox.Items.Add(item);
                            _deviceList.Add(item);
                        }
                        }));
                    }
                }
            }
        }
        /// <summary>
        /// The handler is async void; after each await the rest runs back on the UI thread.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            _dataSource.Blewatcher.Stop();
            // The checked items are copied into an array before hiding, which fixes the selection
            // for the loop below.
            var s = new ThermaPenItem[deviceListBox.CheckedItems.Count];
            deviceListBox.CheckedItems.CopyTo(s, 0);

            this.Hide();

            bool update = false;

            // CreateSubKey opens the key or creates it. Here its values are only read: a device
            // counts as new when it has no value named after it.
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\BLE\\Updates"))
            {
                using (UpdateMessageBox mb = new UpdateMessageBox())
                {
                    // Set to the number of checked devices before any attempt, which can be zero.
                    _dataSource.ConnectCount = s.Length;
                    foreach (var item in s)
                    {
                        try
                        {
                            //Update the progress bar
                            _dataSource.Host.UpdateProgressInStatusBar(true, 50, 100, "Connecting to Bluetooth® LE Instruments");
                        }
                        catch (Exception) { }
                        try
                        {
                            // Any exception from one device is caught, so the loop goes on to the
                            // next device.
                            if (await _dataSource.AddDeviceAsync((long)item.GetAddress(), item.GetName(), false))
                            {
                                //We have successfully connect an instrument

                                if (rk != null)
                                {
                                    // For example, a device named Probe1 is looked up as value
                                    // DProbe1. If that value is absent, the device is added to the
                                    // box.
                                    if (rk.GetValue("D" + item.GetName()) == null)
                                    {
                                        update = true;

                                        mb.AddDevice("D" + item.GetName(), "http://google.co.uk");
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // The box is shown once after all devices have been tried, and only if at
                    // least one device lacked its value.
                    if (update)
                    {
                        mb.ShowDialog();
                    }
                }
            }

           _dataSource.Blewatcher.Stop();

           this.Close();
        }
    }
}
