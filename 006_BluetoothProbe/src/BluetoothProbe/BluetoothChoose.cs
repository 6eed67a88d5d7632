/*
 * Runs a dialog that lists nearby Bluetooth devices whose addresses fall in two fixed ranges and
 * lets the user pick some to connect to. Load starts an asynchronous discovery, and on Windows NT
 * 6.0 and later it also subscribes to radio in-range and out-of-range events. Discovery results
 * and in-range events both add list items. Each address is tracked in devicesIdentified so it is
 * listed once, and addresses already held in the caller's connected-probe map are skipped. A
 * one-second timer refreshes names that still contain a colon, and the Connect button copies the
 * selected devices into selectedDevice before returning OK.
 */
namespace BluetoothProbe
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;
    using TORLANOR.ThermaDataStudio.Help;
    using InTheHand.Net;
    using InTheHand.Net.Bluetooth;
    using InTheHand.Net.Sockets;

    /// <summary>
    /// Lets the user choose the Bluetooth probes to connect to.
    /// </summary>
    public partial class BluetoothChoose : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Replaced with a new client in Load before discovery starts; the timer also uses it to
        /// query remote names.
        /// </summary>
        private BluetoothClient client;
        /// <summary>
        /// Held in write mode around each add to or removal from listView1's items, whether from
        /// radio events or from discovery results.
        /// </summary>
        private ReaderWriterLockSlim listOfProbesLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Owned by the caller and only read here: any address already present as a DeviceAddresss
        /// value is never offered again.
        /// </summary>
        private ConcurrentDictionary<BluetoothAddress, ConnectedProbe> alreadyProbes;
        /// <summary>
        /// Filled by button1_Click and read by the caller once the dialog returns OK; it is
        /// appended to and never cleared here.
        /// </summary>
        internal List<BluetoothDeviceInfo2> selectedDevice = new List<BluetoothDeviceInfo2>();
        private ImageList bluetoothImages;
        /// <summary>
        /// Image keys for the two probe pictures added last in LoadImageList; list items use them
        /// as ImageKey.
        /// </summary>
        public string ProbeImageKey = "Probe";
        public string DuoImageKey = "Duo";
        /// <summary>
        /// Created only on NT 6.0 and later; Dispose unhooks its two handlers and disposes it.
        /// </summary>
        private BluetoothWin32Events events;
        /// <summary>
        /// Read once from the audience provider at construction; it selects which Duo picture
        /// LoadImageList adds.
        /// </summary>
        private readonly TargetAudience TargetAudienceForClass; 
        /// <summary>
        /// Used as a set of addresses already handled, with each value equal to its key;
        /// out-of-range events remove entries so a returning device can be listed again.
        /// </summary>
        ConcurrentDictionary<BluetoothAddress, BluetoothAddress> devicesIdentified = new ConcurrentDictionary<BluetoothAddress, BluetoothAddress>();

        /// <summary>
        /// The audience provider is queried immediately, so it must not be null.
        /// </summary>
        internal BluetoothChoose(BluetoothClient client, ConcurrentDictionary<BluetoothAddress, ConnectedProbe> alreadyConnectedProbes, ITellYouWhichTargetAudience audience)
        {
            this.InitializeComponent();
            // Starts with the label row filling the panel and the list row collapsed; Load or the
            // first discovery result swaps these sizes to show the list.
            this.tablePanel1.Rows[0].Height = 100;
            this.tablePanel1.Rows[0].Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Relative; 
            this.tablePanel1.Rows[1].Height = 0;
            this.tablePanel1.Rows[1].Style = DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize;
            this.client = client;
            this.alreadyProbes = alreadyConnectedProbes;
            this.TargetAudienceForClass = audience.GetTargetAudience();
            this.Text = "Choose BlueTherm® Instrument to connect to";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // Runs whether or not disposing is true, so the radio event source is released even on
            // a finalizer path.
            if (events != null)
            {
                events.InRange -= events_InRange;
                events.OutOfRange -= events_OutOfRange;
                events.Dispose();
                events = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// On NT 6.0 and later the list is shown at once and filled live from radio events;
        /// otherwise the label stays visible until discovery completes.
        /// </summary>
        private void BluetoothChoose_Load(object sender, EventArgs e)
        {
            // On Vista and later we can use theUI
            if (this.IsWindowsVistaPlus)
            {
                this.listView1.BackgroundImageLayout = ImageLayout.Center;
                this.tablePanel1.Rows[1].Height = 100;
                this.tablePanel1.Rows[1].Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Relative;
                this.tablePanel1.Rows[0].Height = 0;
                this.tablePanel1.Rows[0].Style = DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize;
                this.listView1.Visible = true;
                this.label1.Visible = false;

                // Handlers are attached before discovery starts, so devices can appear before the
                // first discovery callback.
                this.events = new BluetoothWin32Events();
                this.events.InRange += events_InRange;
                this.events.OutOfRange += events_OutOfRange;
                // Must run before the list views get the image list, because it creates the
                // ImageList instance.
                this.LoadImageList();
                this.listView1.LargeImageList = this.bluetoothImages;
                this.listView1.SmallImageList = this.bluetoothImages;
                this.listView1.View = View.LargeIcon;
            }
            else
            {
                this.listView1.BackgroundImage = null;
            }

            // Start up bluetooth devices found.
            this.client = new BluetoothClient();
            // Asks for up to 255 devices; DiscoverDevicesCallback receives the result when the
            // search ends.
            this.client.BeginDiscoverDevices(255, false, false, true, false, this.DiscoverDevicesCallback, this);
        }

        /// <summary>
        /// Initializes the icon image list.
        /// </summary>
        private void LoadImageList()
        {
            // The icon source is a resource DLL in the Windows system folder; if it is missing,
            // only the two probe images are added.
            string moduleFileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "DDORes.dll");
            this.bluetoothImages = new ImageList();
            this.bluetoothImages.ColorDepth = ColorDepth.Depth32Bit;
            // Every image is stored at 64 by 64 pixels with 32-bit colour.
            this.bluetoothImages.ImageSize = new Size(64, 64);
            if (System.IO.File.Exists(moduleFileName))
            {
                //// One would suppose that ComponentResourceManager reads resource ID "n" ICON
                //// type from the file, but I can't find on MSDN where the "n" is defined.
                //// Developed via trial and error, starting at 400 up to 3000. Not well.
                //// Use the M$ DeviceCenter L&F: 2372..2557 inc. [2500 no]
                //// Or the 2048..2311 range.
                for (int i = 2000; i < 2556; ++i)
                {
                    // A negative index asks ExtractIcon for the icon whose resource ID equals its
                    // absolute value; a zero handle means no such icon, and that index is skipped.
                    IntPtr icoHandle = NativeMethods.ExtractIcon(
                        Marshal.GetHINSTANCE(typeof(BluetoothChoose).Module),
                        moduleFileName,
                        -1 * i);
                    if (icoHandle != IntPtr.Zero)
                    {
                        try
                        {
                            // The ImageList keeps its own copy when an image is added, so the
                            // managed wrapper can be disposed at once.
                            using (Icon icon = Icon.FromHandle(icoHandle))
                            {
                                this.bluetoothImages.Images.Add(i.ToString(), icon);
                            }
                        }
                        finally
                        {
                            // Icon.FromHandle does not take ownership of the native handle, so it
                            // is destroyed here even if the add throws.
                            NativeMethods.DestroyIcon(icoHandle);
                        }
                    }
                }
            }

            this.bluetoothImages.Images.Add(this.ProbeImageKey, Properties.Resources.Bluetooth_Probe);
            // The same Duo key gets one of two pictures depending on the target audience.
            if (this.TargetAudienceForClass == TargetAudience.TORLANOR)
            {
                this.bluetoothImages.Images.Add(this.DuoImageKey, Properties.Resources.BlueTherm_Duo_TORLANOR);
            }
            else
            {
                this.bluetoothImages.Images.Add(this.DuoImageKey, Properties.Resources.BlueTherm_Duo_THS);
            }
        }

        /// <summary>
        /// Handle a bluetooth address going off our local radio.
        /// Remove from the list of devices if necessary.
        /// </summary>
        private void events_OutOfRange(object sender, BluetoothWin32RadioOutOfRangeEventArgs e)
        {
            // Takes the same write lock as the add paths so removal cannot interleave with an
            // insert.
            this.listOfProbesLock.EnterWriteLock();
            try
            {
                foreach (ListViewItem viewItem in this.listView1.Items)
                {
                    BluetoothDeviceInfo viewDevice = viewItem.Tag as BluetoothDeviceInfo;
                    // Items are matched by the device info stored in Tag; only the first match is
                    // removed.
                    if (viewDevice != null && viewDevice.DeviceAddress == e.Device.DeviceAddress)
                    {

                        BluetoothAddress ba;
                        // Forgetting the address lets a later in-range event or discovery pass
                        // list the device again.
                        this.devicesIdentified.TryRemove(viewDevice.DeviceAddress, out ba);
                        this.listView1.Items.Remove(viewItem);
                        break;
                    }
                }
            }
            finally
            {
                this.listOfProbesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Accepts an address only when byte 3 and byte 4 equal one of the two pairs tested below
        /// and bytes 5 to 7 are zero; every other address is ignored.
        /// </summary>
        bool DeviceWeAreInterestedIn(BluetoothAddress value)
        {
            // The checks read indices 3 to 7 of the array returned by the address.
            byte[] bytes = value.ToByteArray();
            bool result = false;
            // Based upon our assigned address range.
            if (bytes[3] == 0x66 && bytes[4] == 0x06 && bytes[5] == 0 && bytes[6] == 0 && bytes[7] == 0)
            {
                result = true;
            }
            if (bytes[3] == 0x80 && bytes[4] == 0x07 && bytes[5] == 0 && bytes[6] == 0 && bytes[7] == 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Handle a bluetooth address coming into cover by our local radio.
        /// Add to the the list of devices if necessary.
        /// </summary>
        private void events_InRange(object sender, BluetoothWin32RadioInRangeEventArgs e)
        {
            // Devices outside the accepted address ranges are dropped before any lock is taken.
            if (!DeviceWeAreInterestedIn(e.Device.DeviceAddress))
            {
                return;
            }

            // Unlocked pre-check; the connected-probe test runs under the lock, and the address is
            // recorded afterwards even when no item was added, so an already connected probe is
            // not re-checked.
            if (!this.devicesIdentified.ContainsKey(e.Device.DeviceAddress))
            {
                // It is not a device we currently know about, so it could be new to the list of devices
                // First lock the list of devices we have found so far
                this.listOfProbesLock.EnterWriteLock();
                try
                {
                    // Do a final check to see if the device is already on the devices list
                    if (!this.alreadyProbes.Any(o => o.Value.DeviceAddresss == e.Device.DeviceAddress))
                    {
                        // Ok Its not on the devices list, so lets create a new entry
                        ListViewItem item = new ListViewItem()
                        {
                            Tag = e.Device,

                            Text = e.Device.DeviceName + this.MakePrintableSuffix(e.Device.DeviceAddress),
                        };
                        // Images are set only when the image list exists, which Load ensures only
                        // on NT 6.0 and later.
                        if (IsWindowsVistaPlus && this.bluetoothImages != null)
                        {
                            // Known probe types get the two fixed pictures; any other device falls
                            // back to a generic icon chosen from its device class.
                            switch (BluetoothProbeTypeManager.GetProbeType(e.Device.DeviceAddress))
                            {
                                case BluetoothProbeTypeManager.BluetoothProbeType.Probe:
                                    item.ImageKey = this.ProbeImageKey;
                                    break;
                                case BluetoothProbeTypeManager.BluetoothProbeType.Duo:
                                    item.ImageKey = this.DuoImageKey;
                                    break;
                                default:
                                    {
                                        // Hopefully this is one of the modern ImageList entries...
                                        item.ImageKey = this.MapDeviceToIcon(e.Device.ClassOfDevice.Device);
                                        break;
                                    }
                            }
                        }

                        // This handler adds to the list view directly under the write lock and
                        // does not marshal to the UI thread.
                        this.listView1.Items.Add(item);
                    }
                }
                finally
                {
                    this.listOfProbesLock.ExitWriteLock();
                }

                // Recorded after the lock is released; the dictionary is concurrent, so the write
                // needs no lock of its own.
                this.devicesIdentified[e.Device.DeviceAddress] = e.Device.DeviceAddress;
            }
        }

        /// <summary>
        /// Handle the results of the device discovery process.
        /// </summary>
        /// <param name="value">The async results.</param>
        private void DiscoverDevicesCallback(IAsyncResult value)
        {
            // The callback may arrive on a worker thread; HandleCompletedDiscovery moves the work
            // to the UI thread.
            if (value.IsCompleted)
            {
                this.HandleCompletedDiscovery(value);
            }
        }

        /// <summary>
        /// Handle the results of the device discovery process.
        /// Actually affect the UI, from an Invoke.
        /// </summary>
        /// <param name="value">The async results.</param>
        private void HandleCompletedDiscovery(IAsyncResult value)
        {
            try
            {
                // When called from a worker thread, the same method is re-invoked on the UI
                // thread; if the panel has no handle, the result is dropped.
                if (this.tablePanel1.InvokeRequired)
                {
                    if (this.tablePanel1.IsHandleCreated)
                    {
                        this.tablePanel1.Invoke(new Action<IAsyncResult>(this.HandleCompletedDiscovery), new object[] { value });
                    }
                }
                else
                {
                    // Collapses the label row and expands the list row, the same swap Load does on
                    // NT 6.0 and later.
                    this.tablePanel1.Rows[1].Height = 100;
                    this.tablePanel1.Rows[1].Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Relative;
                    this.tablePanel1.Rows[0].Height = 0;
                    this.tablePanel1.Rows[0].Style = DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize;
                    this.listView1.Visible = true;
                    this.label1.Visible = false;

                    // Can throw ObjectDisposedException if the dialog was closed while discovery
                    // ran; the catch below absorbs it.
                    var deviceCollection = this.client.EndDiscoverDevices(value);
                    // Before NT 6.0 there are no live radio events, so an empty result ends the
                    // dialog with Cancel.
                    if (deviceCollection.Length == 0 && !this.IsWindowsVistaPlus)
                    {
                        MessageBox.Show("There are no bluetooth devices to connect to", "Bluetooth Probe Calibration", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.DialogResult = DialogResult.Cancel;
                        return;
                    }

                    foreach (BluetoothDeviceInfo bdi in deviceCollection)
                    {
                        // A device is added only if it is in range, not yet listed and not already
                        // connected; otherwise it is skipped silently.
                        if (this.DeviceWeAreInterestedIn(bdi.DeviceAddress) &&
                            !this.devicesIdentified.ContainsKey(bdi.DeviceAddress)
                            && !this.alreadyProbes.Any(o => o.Value.DeviceAddresss == bdi.DeviceAddress))
                        {
                            ListViewItem item = new ListViewItem();
                            item.Tag = bdi;
                            item.Text = bdi.DeviceName + this.MakePrintableSuffix(bdi.DeviceAddress);
                            if (this.IsWindowsVistaPlus && this.bluetoothImages != null)
                            {
                                switch (BluetoothProbeTypeManager.GetProbeType(bdi.DeviceAddress))
                                {
                                    case BluetoothProbeTypeManager.BluetoothProbeType.Probe:
                                        item.ImageKey = this.ProbeImageKey;
                                        break;
                                    case BluetoothProbeTypeManager.BluetoothProbeType.Duo:
                                        item.ImageKey = this.DuoImageKey;
                                        break;
                                    default:
                                        // Hopefully this is one of the modern ImageList entries...
                                        item.ImageKey = this.MapDeviceToIcon(bdi.ClassOfDevice.Device);
                                        break;
                                }
                            }

                            // The lock covers only the list insertion; the image and text are
                            // prepared outside it.
                            this.listOfProbesLock.EnterWriteLock();
                            try
                            {
                                this.listView1.Items.Add(item);
                            }
                            finally
                            {
                                this.listOfProbesLock.ExitWriteLock();
                            }
                            // Set only when an item was added, unlike the in-range path, which
                            // records already connected probes too.
                            this.devicesIdentified[bdi.DeviceAddress] = bdi.DeviceAddress;
                        }
                    }

                    // Also cancels before NT 6.0 when devices were found but none passed the
                    // filter.
                    if (this.listView1.Items.Count == 0 && !this.IsWindowsVistaPlus)
                    {
                        MessageBox.Show("There are no bluetooth devices to connect to", "Bluetooth Probe Calibration", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.DialogResult = DialogResult.Cancel;
                        return;
                    }
                    // Go again, until we are closed / disposed.
                    // On Windows7:
                    // * The asynchronous version stops after a couple of loop-throughs (internal cache).
                    // * The Synchronous version is much slower, and never finishes.
                    // However the asynchronous version gets devices almost straight away.
                    if (this.IsWindowsVistaPlus && !this.IsDisposed && this.IsHandleCreated)
                    {
                        // Restarts discovery from inside its own completion, so the search loops
                        // until the form is disposed or loses its handle.
                        this.client.BeginDiscoverDevices(255, false, false, true, false, this.DiscoverDevicesCallback, this);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // We can be disposed whilst waiting.
                // Nothing to do, as discover has been stopped.
            }
        }

        /// <summary>
        /// Maps the device to icon.
        /// </summary>
        /// <param name="deviceClass">The device class.</param>
        /// <returns>The image index in the local ImageList, in string format.</returns>
        private string MapDeviceToIcon(DeviceClass deviceClass) 
        {
            // Returns a key from LoadImageList's numbered icons, for example "2076" for any
            // computer class; a key matches an image only if that index was extracted.
            switch (deviceClass)
            {
                case DeviceClass.Miscellaneous: return "2011"; // X on Blue
                case DeviceClass.Computer: return "2076"; // X Screen
                case DeviceClass.DesktopComputer: return "2076"; // X Screen
                case DeviceClass.ServerComputer: return "2076"; // X Screen
                case DeviceClass.LaptopComputer: return "2068"; // Lappy 1
                case DeviceClass.HandheldComputer: return "2067"; // Moby 1
                case DeviceClass.PdaComputer: return "2066"; // PDA
                case DeviceClass.WearableComputer: return "2066"; // PDA
                case DeviceClass.Phone: return "2035"; // Phone Flip 1
                case DeviceClass.CellPhone: return "2035";
                case DeviceClass.CordlessPhone: return "2035";
                case DeviceClass.SmartPhone: return "2035";
                case DeviceClass.WiredPhone: return "2035";
                case DeviceClass.IsdnAccess:
                case DeviceClass.AccessPointAvailable:
                case DeviceClass.AccessPoint1To17:
                case DeviceClass.AccessPoint17To33:
                case DeviceClass.AccessPoint33To50:
                case DeviceClass.AccessPoint50To67:
                case DeviceClass.AccessPoint67To83:
                case DeviceClass.AccessPoint83To99:
                case DeviceClass.AccessPointNoService: return "2372";
                case DeviceClass.MedicalThermometer: return "2438";
                // Classes not listed share the Miscellaneous key "2011".
                default: return "2011";
            }
        }

        private static InTheHand.Net.Bluetooth.ClassOfDevice OurClass = new InTheHand.Net.Bluetooth.ClassOfDevice(0x908);

        /// <summary>
        /// Gets a value indicating whether [on windows vista plus].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [on windows vista plus]; otherwise, <c>false</c>.
        /// </value>
        private bool IsWindowsVistaPlus
        {
            get
            {
                // True for NT-family Windows with major version 6 or higher; it is evaluated on
                // each access.
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 0);
            }
        }

        /// <summary>
        /// Handle a change selection in the listView.
        /// If there is at least one item selected, enable the connect button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Connect stays disabled while nothing is selected, so button1_Click normally has at
            // least one item to collect.
            this.button1.Enabled = this.listView1.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The connect button click handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Each selected item whose Tag holds device info is wrapped with the current state of
            // the reconnect checkbox.
            foreach (object item in this.listView1.SelectedItems)
            {
                ListViewItem listItem = item as ListViewItem;
                if (listItem != null)
                {
                    BluetoothDeviceInfo deviceInfo = listItem.Tag as BluetoothDeviceInfo;
                    if (deviceInfo != null)
                    {
                        this.selectedDevice.Add(new BluetoothDeviceInfo2(deviceInfo, this.checkBox1.Checked));
                    }
                }
            }

            if (this.selectedDevice.Count > 0)
            {
                // Setting DialogResult closes a modally shown form; with nothing collected, the
                // dialog stays open.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Fires every 1000 ms from the timer created in InitializeComponent.
        /// </summary>
        private void checkNamesTimer_Tick(object sender, EventArgs e)
        {
            if (this.listView1.InvokeRequired)
            {
                this.listView1.Invoke(new Action<object, EventArgs>(this.checkNamesTimer_Tick), new object[] { sender, e });
            }
            else
            {
                foreach (ListViewItem item in this.listView1.Items)
                {
                    BluetoothDeviceInfo deviceInfo = item.Tag as BluetoothDeviceInfo;
                    if (deviceInfo != null)
                    {
                        // A colon in the text means the list still shows an address rather than a
                        // resolved name, so the name is queried and the cached info reloaded.
                        if (item.Text.Contains(":"))
                        {
                            // Try going direct, if we know the details.
                            this.client.GetRemoteMachineName(deviceInfo.DeviceAddress);
                            deviceInfo.Refresh();
                        }

                        // The text is rewritten only when it differs from the current name, so
                        // unchanged items are not touched each second.
                        if (item.Text.CompareTo(deviceInfo.DeviceName) != 0)
                        {
                            item.Text = deviceInfo.DeviceName + this.MakePrintableSuffix(deviceInfo.DeviceAddress);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the suffix to put onto a device entry in the list.
        /// </summary>
        /// <param name="bluetoothAddress">The bluetooth address.</param>
        /// <returns>An empty string.</returns>
        private string MakePrintableSuffix(BluetoothAddress bluetoothAddress)
        {
            // Always empty, so item text is just the device name.
            return string.Empty;
        }

        /// <summary>
        /// Native methods used to load the device icons.
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// Native resource and icon declarations; LoadImageList calls ExtractIcon and
            /// DestroyIcon from this set.
            /// </summary>
            public delegate bool EnumResNameProcDelegate(IntPtr hModule, IntPtr lpszType, IntPtr lpszName, IntPtr lParam);

            [Serializable]
            internal enum ImageType : int
            {
                Bitmap = 0,
                Icon = 1,
                Cursor = 2,
                EnhMetafile = 3,
            }

            [Serializable]
            [Flags]
            internal enum LoadImageFlags : int
            {
                DefaultColor = 0x0000,
                Monochrome = 0x0001,
                Color = 0x0002,
                CopyReturnOriginal = 0x0004,
                CopyDeleteOriginal = 0x0008,
                LoadFromFile = 0x0010,
                LoadTransparent = 0x0020,
                DefaultSize = 0x0040,
                VgaColor = 0x0080,
                LoadMap3DColors = 0x1000,
                CreateDibSection = 0x2000,
                CopyFromResource = 0x4000,
                Shared = 0x8000,
            }

            public enum ResType : int
            {
                CURSOR = 1,
                BITMAP = 2,
                ICON = 3,
                MENU = 4,
                DIALOG = 5,
                STRING = 6,
                FONTDIR = 7,
                FONT = 8,
                ACCELERATOR = 9,
                RCDATA = 10,
                MESSAGETABLE = 11,
                GROUP_CURSOR = 12,
                GROUP_ICON = 14,
                VERSION = 16,
                DLGINCLUDE = 17,
                PLUGPLAY = 19,
                VXD = 20,
                ANICURSOR = 21,
                ANIICON = 22,
                HTML = 23,
                MANIFEST = 24,
            }

            [DllImport("kernel32", EntryPoint = "LoadLibrary", SetLastError = true)]
            public static extern IntPtr LoadLibrary(string lpFileName);

            [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
            public static extern bool FreeLibrary(IntPtr hModule);

            [DllImport("kernel32.dll", EntryPoint = "EnumResourceNames")]
            public static extern bool EnumResourceNames(IntPtr hModule, string lpszType, EnumResNameProcDelegate lpEnumFunc, IntPtr lParam);

            [DllImport("kernel32.dll", EntryPoint = "EnumResourceNames")]
            public static extern bool EnumResourceNames(IntPtr hModule, int dwID, EnumResNameProcDelegate lpEnumFunc, IntPtr lParam);

            [DllImport("user32.dll", EntryPoint = "LoadIcon", SetLastError = true)]
            public static extern IntPtr LoadIcon(IntPtr hInstance, string lpIconName);

            [DllImport("user32.dll", EntryPoint = "LoadImage", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
            public static extern IntPtr LoadImage([In] IntPtr hinst, [In] string lpszName, [In] ImageType uType, [In] int cxDesired, [In] int cyDesired, [In] LoadImageFlags fuLoad);

            /// <summary>
            /// Returns an icon handle that the caller must release with DestroyIcon.
            /// </summary>
            [DllImport("shell32.dll", EntryPoint = "ExtractIcon", SetLastError = true)]
            public static extern IntPtr ExtractIcon(IntPtr hInst, string lpszExeFileName, int nIconIndex);

            [DllImport("user32.dll", EntryPoint = "DestroyIcon", SetLastError = true)]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }
    }
}
