/*
 * Connects BlueTherm Bluetooth probes and relays what they report to the data-studio host.
 * InitialiseDataSource registers two probe types, creates three buttons and reconnects the
 * addresses stored under the auto-reconnect registry key; the Connect button adds probes chosen in
 * a dialog and Disconnect removes them. Each connected probe lives in probes with a matching write
 * timer in writeTimers under the same address; AddProbe fills both and Disconnect empties both,
 * stopping the timer before disposing the probe. Probes call back through the delegates passed to
 * their constructor, which forward names, limits, battery and signal levels to the host, while
 * readings arrive through their newReading event.
 */
namespace BluetoothProbe
{
    using System;
    using System.AddIn;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Calibration_Software;
    using InTheHand.Net;
    using InTheHand.Net.Bluetooth;
    using InTheHand.Net.Sockets;
    using Microsoft.Win32;
    using MSDataSource.AddInViews;
    using TORLANOR.ThermaDataStudio;
    using TORLANOR.ThermaDataStudio.Help;
    using Resources = BluetoothProbe.Properties.Resources;

    /// <summary>
    /// The data source for BlueTherm Bluetooth probes (single and Duo). Connected probes are kept by address, each with
    /// a timer that writes its next packet; their readings, names, limits and battery levels go to the host. Probes
    /// chosen with auto-reconnect are remembered in the registry and connected again when the add-in starts.
    /// </summary>
    [AddIn("Bluetooth Probe", Description = "BlueTherm Bluetooth probes", Publisher = "TORLANOR Ltd", Version = "1.0.0.0")]
    public class BluetoothProbeAddIn : IMSDataSource, ISupportTurningOnOff
    {
        /// <summary>
        /// Each value name under this key is a probe address written as a decimal Int64 in
        /// invariant culture, and its value is the device name. InitialiseDataSource parses the
        /// names back, so both sides must keep that format; for example, address 0x001122334455 is
        /// stored as "73588229205".
        /// </summary>
        private const string AutoReconnectKey = @"Software\TORLANOR Ltd\ThermaData Studio\Bluetooth Probe\AutoReconnect";

        /// <summary>
        /// Period of each probe's write timer: one packet (a queued set or query, else a retrieve request) per tick.
        /// </summary>
        private const int WritePacketPeriod = 1000;

        /// <summary>
        /// The charger state each probe last reported, by host probe ID.
        /// </summary>
        internal static ConcurrentDictionary<int, BluetoothProbeObject.ChargingState> batteryStatus = new ConcurrentDictionary<int, BluetoothProbeObject.ChargingState>();

        /// <summary>
        /// AddProbe adds an entry here and its timer in writeTimers together, and Disconnect
        /// removes both, so the two dictionaries are kept to the same addresses.
        /// </summary>
        private readonly ConcurrentDictionary<BluetoothAddress, ConnectedProbe> probes = new ConcurrentDictionary<BluetoothAddress, ConnectedProbe>();
        private readonly ConcurrentDictionary<BluetoothAddress, System.Threading.Timer> writeTimers = new ConcurrentDictionary<BluetoothAddress, System.Threading.Timer>();
        /// <summary>
        /// The host reads this list itself through Buttons; ButtonStateChangeOccured finds entries
        /// in it by Guid.
        /// </summary>
        private readonly List<IButtonRequestObject> buttons = new List<IButtonRequestObject>();
        /// <summary>
        /// host7 and audience are the same host object cast to optional interfaces, each null when
        /// the host does not implement that interface.
        /// </summary>
        private IMSDataSourceHost host;
        private IMSDataSourceHost7 host7;
        private ITellYouWhichTargetAudience audience;
        /// <summary>
        /// Read through the lambdas passed to each ConnectedProbe, so a change made by
        /// Host_ApplicationWideDisplayFormatChanged is seen there too.
        /// </summary>
        private UnitsType currentUnits;
        /// <summary>
        /// Type IDs the host returned for the single probe and for the Duo, passed to every
        /// ConnectedProbe.
        /// </summary>
        private int probeType;
        private int duoType;

        /// <summary>
        /// A reading from one input of a connected probe, with the host probe ID it belongs to.
        /// </summary>
        internal class ProbeResultEventArgs : EventArgs
        {
            /// <summary>
            /// The values are set once here; the setters are private.
            /// </summary>
            public ProbeResultEventArgs(int probeID, DateTime time, DecimalReading reading)
            {
                this.ProbeID = probeID;
                this.Time = time;
                this.Reading = reading;
            }

            public int ProbeID { get; private set; }

            public DateTime Time { get; private set; }

            public DecimalReading Reading { get; private set; }
        }

        #region IMSDataSource Members

        public IList<IButtonRequestObject> Buttons
        {
            get { return this.buttons; }
        }

        /// <summary>
        /// While true, Probe_NewReading drops readings instead of passing them to the host.
        /// </summary>
        public bool InhibitReadings { get; set; }

        public string Name
        {
            get { return Resources.BlueTherm_Name; }
        }

        public IList<IOptionsPage> OptionsPages
        {
            // A new empty list on every call; this source offers no options pages and no file
            // types.
            get { return new List<IOptionsPage>(); }
        }

        public IList<SupportedFileTypes> supportedFileTypes
        {
            get { return new List<SupportedFileTypes>(); }
        }

        /// <summary>
        /// Taken from the version of this assembly.
        /// </summary>
        public Version Version
        {
            get { return this.GetType().Assembly.GetName().Version; }
        }

        /// <summary>
        /// Needs a host that says which audience it serves (the dialogs brand themselves by it). Registers the probe
        /// and Duo types, makes the buttons and connects again to the probes remembered for auto-reconnect.
        /// </summary>
        public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
        {
            // host and host7 are stored even when the call then returns false for lack of an
            // audience.
            this.host = host;
            this.host7 = host as IMSDataSourceHost7;
            this.audience = host as ITellYouWhichTargetAudience;
            this.currentUnits = currentUnits;
            // Without ITellYouWhichTargetAudience the source does not start: no probe types,
            // buttons or reconnects are set up.
            if (this.audience == null)
            {
                return false;
            }

            // The audience decides which Duo image is registered; the single probe has one image
            // either way.
            bool isTORLANOR = this.audience.GetTargetAudience() == TargetAudience.TORLANOR;
            // Both types are registered with the same remaining arguments; the returned IDs are
            // kept in probeType and duoType and passed to every ConnectedProbe.
            this.probeType = host.SignalNewProbeType(Resources.BlueTherm_Probe, ToStream(Resources.Bluetooth_Probe), 1, false, true, true, true, 1372m, -200m);
            this.duoType = host.SignalNewProbeType(Resources.BlueTherm_Duo, ToStream(isTORLANOR ? Resources.BlueTherm_Duo_TORLANOR : Resources.BlueTherm_Duo_THS), 1, false, true, true, true, 1372m, -200m);

            // Categories take the form "tab|group", so Connect and Disconnect share one group and
            // Configuration sits in another.
            string tab = Resources.BluetoothProbeAddIn_InitialiseDataSource_;
            // ButtonStateChangeOccured finds each button again by this Guid, so each must stay
            // unique and unchanged.
            this.AddButton("{6F1E2D3C-4B5A-4978-8A6B-5C4D3E2F1A01}", Resources.Button_BluetoothConnect, Resources.Connect_Probe_Duo_Button_Label, tab + "|" + Resources.BlueTherm_Connections, Resources.Connect_Tooltip, this.ConnectButton_Click);
            this.AddButton("{6F1E2D3C-4B5A-4978-8A6B-5C4D3E2F1A02}", Resources.Button_BluetoothDisconnect, Resources.Disconnect, tab + "|" + Resources.BlueTherm_Connections, Resources.Disconnect_Tooltip, this.DisconnectButton_Click);
            this.AddButton("{6F1E2D3C-4B5A-4978-8A6B-5C4D3E2F1A03}", Resources.Button_Configuration, Resources.Configuration, tab + "|" + Resources.BlueTherm_Settings, Resources.BluetoothProbeAddIn_InitialiseDataSource_Configure, this.ConfigurationButton_Click);

            host.ApplicationWideDisplayFormatChanged += this.Host_ApplicationWideDisplayFormatChanged;

            // CreateSubKey opens the key or creates it; a new key has no values, so nothing is
            // reconnected.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AutoReconnectKey))
            {
                foreach (string name in key.GetValueNames())
                {
                    long address;
                    // Value names that do not parse as an integer are skipped.
                    if (long.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out address))
                    {
                        // Here only the saved address is passed, where the Connect button passes
                        // the device info; the other arguments are the same.
                        this.AddProbe(new BluetoothAddress(address), new ConnectedProbe(this.NewProbe, null, address, this.probeType, this.duoType, this.UpdateProbeInfo, this.RemoveProbe, this.UpdateProbeName, this.SignalSignalStrength, this.SignalBatteryLevel, () => this.currentUnits));
                    }
                }
            }
            // Reached after the reconnect loop whether or not any address was stored.
            return true;
        }

        public LoadForPreviewReturnType LoadForPreview(string filename)
        {
            // Files are not supported: previews, opening files and blank documents are all
            // declined.
            return null;
        }

        public void OpenFile(string Filename)
        {
        }

        public bool ShouldOpenBlankDocument()
        {
            return false;
        }

        public void ButtonStateChangeOccured(Guid buttonID, bool newState)
        {
            // Only ButtonRequestObject entries are searched; a Guid that matches none is ignored,
            // otherwise that button's OnClick is called.
            ButtonRequestObject button = this.buttons.OfType<ButtonRequestObject>().FirstOrDefault(b => b.Guid == buttonID);
            if (button != null)
            {
                button.OnClick();
            }
        }

        public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
        {
        }

        /// <summary>
        /// A name, limit or offset edited in the host goes to the input's probe. Ignored while that probe is itself
        /// passing its details to the host.
        /// </summary>
        public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
        {
            // Every probe is checked: a host ID may match input 1 (ProbeID1) or input 2
            // (ProbeID2), and the loop does not stop at the first match.
            foreach (ConnectedProbe probe in this.probes.Values)
            {
                if (probe.isUpdatingProbeInfo)
                {
                    continue;
                }
                if (probe.ProbeID1 == probeID)
                {
                    // The input number passed, 1 or 2, tells the probe which sensor the limits and
                    // offset are for.
                    probe.Sensor1Name = probeName;
                    probe.SetProbeInformation(1, highLimit, lowLimit, offset);
                }
                else if (probe.ProbeID2 == probeID)
                {
                    probe.Sensor2Name = probeName;
                    probe.SetProbeInformation(2, highLimit, lowLimit, offset);
                }
            }
        }

        public void Dispose()
        {
            // Copied to a list first because Disconnect removes entries from probes while the loop
            // runs.
            foreach (BluetoothAddress address in this.probes.Keys.ToList())
            {
                this.Disconnect(address);
            }
        }

        #endregion

        #region ISupportTurningOnOff Members

        public string STOODescription
        {
            get { return Resources.BlueTherm_Name; }
        }

        public Image STOOImage
        {
            get { return this.IsTORLANOR ? Resources.Bluetherm_STOO_normal : Resources.Bluetherm_STOO_normal_THS; }
        }

        public Image STOOWashoutImage
        {
            get { return this.IsTORLANOR ? Resources.Bluetherm_STOO_washout : Resources.Bluetherm_STOO_washout_THS; }
        }

        private bool IsTORLANOR
        {
            // A missing audience counts as TORLANOR, so the images have a value even before
            // initialisation or after it returned false.
            get { return this.audience == null || this.audience.GetTargetAudience() == TargetAudience.TORLANOR; }
        }

        #endregion

        #region Buttons

        private void AddButton(string guid, Image icon, string text, string category, string toolTip, EventHandler<EventArgs> click)
        {
            // Every button is made with the same flags; only the Guid, icon, text, category and
            // tooltip differ.
            var button = new ButtonRequestObject(new Guid(guid), icon, false, true, true, text, category, true);
            button.ToolTipBodyText = toolTip;
            // Bluetooth support is checked once, when the button is made; nothing here enables it
            // again later.
            button.Enabled = BluetoothRadio.IsSupported;
            button.Click += click;
            this.buttons.Add(button);
        }

        /// <summary>
        /// Connects to each probe chosen; those chosen with auto-reconnect are remembered for the next start.
        /// </summary>
        private void ConnectButton_Click(object sender, EventArgs e)
        {
            // The dialog is given the connected probes and the audience; nothing is connected
            // unless it closes with OK.
            using (var choose = new BluetoothChoose(new BluetoothClient(), this.probes, this.audience))
            {
                if (choose.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                foreach (BluetoothDeviceInfo2 device in choose.selectedDevice)
                {
                    BluetoothAddress address = device.DeviceInfo.DeviceAddress;
                    // Only devices marked for auto-reconnect are written to the registry, in the
                    // invariant decimal format InitialiseDataSource parses.
                    if (device.AutoReconnect)
                    {
                        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AutoReconnectKey))
                        {
                            key.SetValue(address.ToInt64().ToString(CultureInfo.InvariantCulture), device.DeviceInfo.DeviceName);
                        }
                    }
                    // Every chosen device is connected now, whether it was remembered or not.
                    this.AddProbe(address, new ConnectedProbe(this.NewProbe, null, device.DeviceInfo, this.probeType, this.duoType, this.UpdateProbeInfo, this.RemoveProbe, this.UpdateProbeName, this.SignalSignalStrength, this.SignalBatteryLevel, () => this.currentUnits));
                }
            }
        }

        /// <summary>
        /// Disconnects the probe chosen and forgets it for auto-reconnect.
        /// </summary>
        private void DisconnectButton_Click(object sender, EventArgs e)
        {
            using (var choose = new BluetoothChooseDisconnect(this.probes))
            {
                // Both OK and a selection are needed; otherwise nothing is forgotten or
                // disconnected.
                if (choose.ShowDialog() == DialogResult.OK && choose.SelectedItem != null)
                {
                    BluetoothAddress address = choose.SelectedItem.DeviceAddresss;
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AutoReconnectKey))
                    {
                        // Passing false means no exception when the address was never stored for
                        // auto-reconnect.
                        key.DeleteValue(address.ToInt64().ToString(CultureInfo.InvariantCulture), false);
                    }
                    this.Disconnect(address);
                }
            }
        }

        /// <summary>
        /// Opens the Duo or single probe dialog for the probe chosen (the only one, when just one is connected).
        /// </summary>
        private void ConfigurationButton_Click(object sender, EventArgs e)
        {
            ConnectedProbe probe = null;
            // With one probe no chooser is shown; with none a message is shown and probe stays
            // null, so the method returns below.
            if (this.probes.Count == 1)
            {
                probe = this.probes.Values.First();
            }
            else if (this.probes.Count > 1)
            {
                using (var choose = new BluetoothChooseDisconnect(this.probes))
                {
                    choose.Text = Resources.BluetoothProbeAddIn_informationButton_Click_Choose;
                    // Cancelling the chooser leaves probe null, so no dialog opens.
                    if (choose.ShowDialog() == DialogResult.OK)
                    {
                        probe = choose.SelectedItem;
                    }
                }
            }
            else
            {
                MessageBox.Show(Resources.BluetoothProbeAddIn_informationButton_Click_, Resources.BluetoothProbeAddIn_configurationButton_Click_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            if (probe == null)
            {
                return;
            }
            // A probe whose upo is still null gets a message instead of a dialog.
            if (probe.upo == null)
            {
                MessageBox.Show(Resources.BluetoothProbeAddIn_configurationButton_Click_, Resources.BluetoothProbeAddIn_configurationButton_Click_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Duo probes get Configure_Duo, others Configure_Probe; only Configure_Probe is given
            // the current units, before the probe.
            if (probe.IsBlueThermDuo)
            {
                using (var dialog = new Configure_Duo(this.audience))
                {
                    dialog.SetConnectedProbe(probe);
                    dialog.ShowDialog();
                }
            }
            else
            {
                using (var dialog = new Configure_Probe(this.audience))
                {
                    dialog.SetUnits(this.currentUnits);
                    dialog.SetConnectedProbe(probe);
                    dialog.ShowDialog();
                }
            }
        }

        #endregion

        #region Connected probes

        private void AddProbe(BluetoothAddress address, ConnectedProbe probe)
        {
            // Both handlers are attached before the probe is stored and its timer is started.
            probe.newReading += this.Probe_NewReading;
            probe.HasBeenShutdown += this.Probe_HasBeenShutdown;
            // The timer made next first ticks WritePacketPeriod ms after creation and then once
            // per period; its state, the address and probe pair, is handed to
            // WritePacketTimerCallback.
            this.probes[address] = probe;
            // Each tick writes under the probe's lock, so Disconnect can wait for a write in progress (mono's
            // Timer.Dispose(WaitHandle) does not wait for a callback that is running).
            this.writeTimers[address] = new System.Threading.Timer(state => { lock (probe) { probe.WritePacketTimerCallback(state); } }, new KeyValuePair<BluetoothAddress, ConnectedProbe>(address, probe), WritePacketPeriod, WritePacketPeriod);
        }

        private void Disconnect(BluetoothAddress address)
        {
            System.Threading.Timer timer;
            // TryRemove means a second Disconnect for the same address, for example from the
            // button and from a shutdown, finds nothing and skips this part.
            if (this.writeTimers.TryRemove(address, out timer))
            {
                // A write still in progress finishes before the probe's stream and lock go.
                using (var stopped = new ManualResetEvent(false))
                {
                    // Dispose(WaitHandle) returns false when the timer was already disposed; then
                    // nothing will signal the event, so it is not waited on.
                    if (timer.Dispose(stopped))
                    {
                        stopped.WaitOne();
                    }
                }
            }
            ConnectedProbe probe;
            // The probe is removed only after its timer is gone, so no new tick can start on a
            // disposed probe.
            if (this.probes.TryRemove(address, out probe))
            {
                probe.newReading -= this.Probe_NewReading;
                // Taking the probe's lock waits for a tick still writing, since each tick holds
                // this same lock.
                lock (probe)
                {
                    probe.Dispose();
                }
            }
        }

        /// <summary>
        /// The probe gave up connecting or said goodbye: it is dropped (auto-reconnect still applies at the next start).
        /// Raised on the probe's own threads, one of them maybe its write timer's, so the drop waits on another thread.
        /// </summary>
        private void Probe_HasBeenShutdown(object sender, EventArgs e)
        {
            // If the probe is already gone from probes, the default pair has a null Value and
            // nothing is queued.
            KeyValuePair<BluetoothAddress, ConnectedProbe> entry = this.probes.FirstOrDefault(p => p.Value == sender);
            if (entry.Value != null)
            {
                ThreadPool.QueueUserWorkItem(state => this.Disconnect(entry.Key));
            }
        }

        private void Probe_NewReading(object sender, ProbeResultEventArgs e)
        {
            // Error readings are dropped, and so is every reading while InhibitReadings is set;
            // the rest go to the host under the input's own probe ID.
            if (!this.InhibitReadings && !e.Reading.IsError)
            {
                this.host.SignalNewReading(e.Reading, e.Time, e.ProbeID);
            }
        }

        private void Host_ApplicationWideDisplayFormatChanged(object sender, DisplayFormatEventArgs e)
        {
            // The new units are asked of the host rather than taken from the event arguments, then
            // stored and pushed to every connected probe.
            this.currentUnits = this.host.RequestDisplayFormat().UnitsAsEnum;
            foreach (ConnectedProbe probe in this.probes.Values)
            {
                probe.UpdateUnits(this.currentUnits);
            }
        }

        /// <summary>
        /// Handed to each ConnectedProbe as its way to add an input to the host; it returns the
        /// host's ID for the new probe.
        /// </summary>
        private int NewProbe(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass)
        {
            return this.host.SignalProbeAddition(probeTypeID, serialNumber, lastCalibrationDate, probeTypeClass);
        }

        private bool RemoveProbe(int probeID)
        {
            // A negative ID is taken as no host probe: the host is not told and false is returned.
            if (probeID < 0)
            {
                return false;
            }
            this.host.SignalProbeRemoval(probeID);
            return true;
        }

        private void UpdateProbeInfo(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate)
        {
            this.host.UpdateProbeInformation(probeID, highLimit, lowLimit, offset, lastCalibrationDate);
        }

        private void UpdateProbeName(int probeID, string name)
        {
            this.host.UpdateProbeName(probeID, name);
        }

        private void SignalSignalStrength(int probeID, int signalStrength)
        {
            // Hosts without IMSDataSourceHost7 get no signal strength; the value is dropped.
            if (this.host7 != null)
            {
                this.host7.SignalSignalStrength(probeID, signalStrength);
            }
        }

        private void SignalBatteryLevel(int probeID, int batteryLevel)
        {
            // As with signal strength, the battery level is dropped when the host lacks
            // IMSDataSourceHost7.
            if (this.host7 != null)
            {
                this.host7.SignalBatteryLevel(probeID, batteryLevel);
            }
        }

        private static MemoryStream ToStream(Image image)
        {
            // The stream is returned open at position 0 so the host reads the PNG from its start;
            // it is not disposed here.
            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }

        #endregion
    }
}
