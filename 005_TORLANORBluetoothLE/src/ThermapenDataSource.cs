/*
 * Plugs Bluetooth LE temperature instruments into a host data-logging application as an add-in
 * data source. InitialiseDataSource hooks host events, registers probe types and ribbon buttons,
 * starts a background reconnect of addresses saved in the current user's registry, checks the
 * Bluetooth adapter and starts a passive advertisement watcher. Connections go through
 * AddDeviceAsync, which creates the instrument and hands it to RegisterProbe. RegisterProbe
 * announces one or two host probes and fills ListOfInstruments (address to probe pair) and
 * _listOfProbes (host probe id to address); the menu, reading and settings paths all rely on these
 * two maps. Instrument property changes become host readings, battery and interval signals, and
 * host edits flow back to the device through UpdateProbeInformation2. Dispose rewrites the saved
 * device list from the connected instruments so the next start reconnects them.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using TORLANOR.BluetoothLE.Forms;
using TORLANOR.BluetoothLEProducts;
using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;
using TORLANOR.ThermaDataStudio.Analytics;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.CommonInterfaces4;
using TORLANOR.ThermaDataStudio.Extension_Support;
using TORLANOR.ThermaDataStudio.Help;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using DevExpress.XtraWizard;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;

namespace TORLANOR.BluetoothLE
{
    /// <summary>
    /// Registers the class with the System.AddIn framework under the same display text that Name
    /// returns.
    /// </summary>
    [AddIn("Bluetooth® LE", Description = "Bluetooth LE",
       Publisher = "Contoso Devices Co",
       Version = "1.0.25.0")]
    public class ThermapenDataSource : IMSDataSource, IDisposable, IProvideHelp, ISupportTurningOnOff,
        IProvideSearchHints
    {
        public bool InhibitReadings { get; set; }
        public string Name => "Bluetooth® LE";

        /// <summary>
        /// Created empty in the constructor; nothing in this class adds options pages.
        /// </summary>
        public IList<IOptionsPage> OptionsPages { get; }

        /// <summary>
        /// Created empty in the constructor; this source lists no file types.
        /// </summary>
        public IList<SupportedFileTypes> supportedFileTypes { get; }

        /// <summary>
        /// Taken from the executing assembly's version in the constructor.
        /// </summary>
        public Version Version => _version1;

        // Required interface (not used at present)
        public LoadForPreviewReturnType LoadForPreview(string filename)
        {
            return null;
        }

        public void OpenFile(string filename)
        {
        }

        /// <summary>
        /// Forwards a host toggle to the matching ribbon button; ids not in _buttons are ignored.
        /// </summary>
        public void ButtonStateChangeOccured(Guid buttonId, bool newState)
        {
            if (_buttons.ContainsKey(buttonId)) _buttons[buttonId].ButtonStateChange(newState);
        }

        public void Dispose()
        {
            try
            {
                // Deleting the whole subkey first drops entries for instruments disconnected
                // during this session; DeleteSubKey throws when the key is absent, and that
                // exception is swallowed.
                Registry.CurrentUser.DeleteSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\BLE\\Devices");
            }
            catch (Exception)
            {
            }

            // Each connected instrument is saved as one QWord value, named by the instrument's
            // ToString and holding its MAC address; ReconnectDevicesAsync reads the name back as
            // the advertised local name and the data as the address.
            using (var rk = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\BLE\\Devices"))
            {
                foreach (var pair in ListOfInstruments)
                {
                    // Entries whose Instrument has been cleared are skipped, so only live
                    // instruments are saved.
                    if (pair.Value?.Instrument != null)
                    {
                        var mac = pair.Value.Instrument.MACAddress;
                        var maddress = (pair.Value.Instrument).ToString();

                        rk?.SetValue(maddress, mac, RegistryValueKind.QWord);
                    }
                }
            }

            if (_buttons != null)
            {
                // The buttons are copied out before the dictionary is cleared, so disposal doesn't
                // iterate the collection being emptied.
                var buttons = _buttons.Values.ToList();
                _buttons.Clear();
                foreach (var button in buttons) button.Dispose();
                _buttons = null;
            }
        }

        public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
        {
        }

        // Returns true if an instrument is present and all initial setup has occurred.
        public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
        {
            // Everything below depends on Host; a host not implementing IMSDataSourceHost8 makes
            // initialisation fail before any buttons or events are set up.
            Host = host as IMSDataSourceHost8;
            audienceHost = host as ITellYouWhichTargetAudience;

            System.Diagnostics.Trace.Write(typeof(ThermaPenBlueInstrument).Name);

            if (Host == null)
            {
                return false;
            }

            // Host10 is optional. Without it the add-instrument flow, probe context menus and
            // next-update signals are skipped, while readings and battery levels still go to Host.
            Host10 = host as IMSDataSourceHost10;

            if (Host10 != null)
            {
                Host10.RequestAddInstrument += Host10_RequestAddInstrument;
                Host10.RemoveAddInstrumentButtons += Host10_RemoveAddInstrumentButtons;
                Host10.RequestMenuItems += Host10_RequestMenuItems;
                Host10.GetListOfSupportInstrumentForAdd += Host10_GetListOfSupportInstrumentForAdd;
                Host10.ActionMenuItem += Host10_ActionMenuItem;
            }

            // Probe types must be registered with the host before any device connects, because
            // RegisterProbe looks up type ids in _thermapenProbeTypes.
            SetupProbeTypes();


            // The buttons have to exist before ReconnectDevicesAsync starts, since its background
            // task and RegisterProbe index _buttons by these GUIDs.
            AddButtonToListAndHookButtonClick(new UiButton(3, _connectButtonGuid, Properties.Resources.Button_BluetoothConnect, "&Connect Bluetooth® LE", MakeTabCategory(RibbonTabName, "&Connections"), "Connect Bluetooth® LE"), ConnectToDevices);
            AddButtonToListAndHookButtonClick(new UiButton(3, _disconnectButtonGuid, Properties.Resources.Button_BluetoothDisconnect, "&Disconnect", MakeTabCategory(RibbonTabName, "&Connections"), "Disconnect from Instrument (No Device Connected)"), DisconnectFromDevice);
            AddButtonToListAndHookButtonClick(new UiButton(1, _configButtonGuid, Properties.Resources.Button_Configuration, "&Configuration", MakeTabCategory(RibbonTabName, "&Settings"), "Configure Instrument (No Device Connected)"), ShowProbeSettings);
            // Disconnect and configure start disabled; they are enabled only once an instrument
            // registers.
            _buttons[_disconnectButtonGuid].Enabled = false;
            _buttons[_configButtonGuid].Enabled = false;

            // The device key must be read before reconnecting, because AddDeviceAsync passes it to
            // every instrument it creates.
            GetDeviceKey();
            // Returns at once; the reconnect runs on a background task after a five-second delay.
            ReconnectDevicesAsync();

            try
            {
                // Blocks synchronously on the adapter query. Any exception here records an
                // analytics failure event and fails the load.
                var task = BluetoothAdapter.GetDefaultAsync();
                var awaiter = task.GetAwaiter();
                var adapter = awaiter.GetResult();
                // Both an adapter and Low Energy support are needed; an adapter without LE support
                // counts as disabled.
                _btEnabled = adapter != null && adapter.IsLowEnergySupported;
            }
            catch (Exception)
            {
                TrackEvent("BluetoothLE!AddInFailedToLoad", "BluetoothLE", "Fail", 1, null);
                return false;
            }

            // Without BLE the connect button is disabled and all three tooltips explain why, but
            // the add-in still loads and returns true if the watcher starts.
            if (!_btEnabled)
            {
                _buttons[_connectButtonGuid].Enabled = false;
                _buttons[_disconnectButtonGuid].ToolTipBodyText =
                    "Disconnect from Instrument (BLE Not supported)";
                _buttons[_configButtonGuid].ToolTipBodyText =
                    "Configure Instrument (BLE Not supported)";
                _buttons[_connectButtonGuid].ToolTipBodyText =
                    "Connect Bluetooth LE (BLE Not supported)";
            }

            TrackEvent("BluetoothLE!AddInLoaded", "BluetoothLE", "Success", 1, null);

            System.Diagnostics.Trace.TraceInformation(typeof(WizardControl).Assembly.ToString());
            // Search hints let the host's search run the same handlers as the ribbon buttons,
            // matched by the listed keywords.
            _hints.Add(new NativeSearchPlaceToHint<EventArgs>(AssemblyID, "Change Settings", "Change settings on a Bluetooth LE instrument",
                new[] { "Change", "Setting", "Configuration", "Limits", "Name" }, this.ShowProbeSettings));
            _hints.Add(new NativeSearchPlaceToHint<EventArgs>(AssemblyID, "Connect Bluetooth LE", "Connect to your Bluetooth LE instrument",
                new[] { "Connect", "Pair", "Bond" }, this.ConnectToDevices));
            _hints.Add(new NativeSearchPlaceToHint<EventArgs>(AssemblyID, "Disconnect Bluetooth LE", "Disconnect from your Bluetooth LE instrument",
                new[] { "Disconnect", "Remove" }, this.DisconnectFromDevice));

            // Passive scanning only listens for advertisements, which is all Blewatcher_Received
            // needs to track signal strength.
            Blewatcher.ScanningMode = BluetoothLEScanningMode.Passive;

            Blewatcher.Received += Blewatcher_Received;
            try
            {
                // If the watcher can't start, initialisation reports failure even though the
                // buttons and the reconnect task are already set up.
                Blewatcher.Start();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles a context-menu choice for a host probe id; the reconnect path awaits
        /// AddDeviceAsync, which catches its own exceptions.
        /// </summary>
        private async void Host10_ActionMenuItem(object sender, MenuItemToShowEventArgs e)
        {
            // Probe ids stay in _listOfProbes after a disconnect, so a known id can map to an
            // address no longer in ListOfInstruments; that case only honours the reconnect item.
            if (_listOfProbes.ContainsKey(e.ProbeID))
            {
                if (ListOfInstruments.TryGetValue(_listOfProbes[e.ProbeID], out var item))
                {
                    if (item == null)
                    {
                        return;
                    }

                    // Guid.ToString gives the lowercase hyphenated form used by the constant
                    // strings, so these cases match the Guids built in Host10_RequestMenuItems.
                    switch (e.MenuItemID.ToString())
                    {
                        case disconnectInstrumentMenuItem: // Disconnect instrument
                            DisconnectDevice(item.Instrument);
                            break;

                        case configureInstrumentMenuItem: // configure instrument
                            using (var dlg = new ProbeSettingsForm(item, this))
                            {
                                dlg.ShowDialog();
                            }
                            break;
                    }
                }
                else if (e.MenuItemID.ToString() == ReconnectMeMenuItem)
                {
                    // If no name was recorded for the address, TryGetValue leaves null and that
                    // null is passed on to AddDeviceAsync.
                    var mapOfAdvertisedInstrumentName = string.Empty;

                    mapOfAdvertisedInstrumentNames.TryGetValue(_listOfProbes[e.ProbeID], out mapOfAdvertisedInstrumentName);

                    // isReconnect true makes RegisterProbe skip the update check.
                    await AddDeviceAsync((long)this._listOfProbes[e.ProbeID], mapOfAdvertisedInstrumentName, true);
                }
            }

        }

        /// <summary>
        /// Waits synchronously on the adapter; the Bluetooth LE instrument type is offered for
        /// adding only when the adapter supports Low Energy.
        /// </summary>
        private void Host10_GetListOfSupportInstrumentForAdd(object sender, SupportInstrumentToShowForAddEventArgs e)
        {
            BluetoothAdapter adapter = null;

            using (var task = BluetoothAdapter.GetDefaultAsync().AsTask())
            {
                task.Wait();
                adapter = task.Result;
            }

            if (adapter != null && adapter.IsLowEnergySupported)
            {
                e.InstrumentsToAdd.Add(new SupportedInstrumentType(bluetoothLEInstrumentType,
                    "Bluetooth LE Instruments", AssemblyID));
            }
        }

        /// <summary>
        /// Builds the probe context menu: configure and disconnect for a connected instrument, a
        /// reconnect item for a probe whose instrument has gone. Probe ids this source never
        /// created get no items.
        /// </summary>
        private void Host10_RequestMenuItems(object sender, RequestMenuItemsEventArgs e)
        {
            if (this._listOfProbes.ContainsKey(e.ProbeId))
            {
                if (ListOfInstruments.ContainsKey(_listOfProbes[e.ProbeId]))
                {
                    e.ItemsToShow.Add(new BluetoothLEMenuItem(new Guid(configureInstrumentMenuItem),
                        "Configure Instrument"));
                    e.ItemsToShow.Add(new BluetoothLEMenuItem(new Guid(disconnectInstrumentMenuItem),
                        "Disconnect Instrument"));
                }
                else
                {
                    e.ItemsToShow.Add(new BluetoothLEMenuItem(new Guid(ReconnectMeMenuItem),
                        "Attempt to Reconnect"));
                }
            }
        }

        /// <summary>
        /// Hides all three ribbon buttons when the host asks; their enabled state is left as it
        /// was.
        /// </summary>
        private void Host10_RemoveAddInstrumentButtons(object sender, EventArgs e)
        {
            _buttons[_disconnectButtonGuid].Visible = false;
            _buttons[_connectButtonGuid].Visible = false;
            _buttons[_configButtonGuid].Visible = false;
        }

        /// <summary>
        /// Only requests for this source's instrument type open the connect dialog; passing e lets
        /// ConnectToDevices parent the dialog to the request's window.
        /// </summary>
        private void Host10_RequestAddInstrument(object sender, AddInstrumentRequestEventArgs e)
        {
            if (e.InstrumentTypeID == this.bluetoothLEInstrumentType)
            {
                ConnectToDevices(sender, e);
            }
        }

        /// <summary>
        /// Fires for every advertisement the watcher hears, from any device.
        /// </summary>
        private void Blewatcher_Received(BluetoothLEAdvertisementWatcher sender,
            BluetoothLEAdvertisementReceivedEventArgs args)
        {
            // Strength is stored for every address, connected or not, so RegisterProbe can show a
            // value as soon as a device registers.
            mapOfSignalStrengths[args.BluetoothAddress] = args.RawSignalStrengthInDBm;

            if (ListOfInstruments.TryGetValue((long)args.BluetoothAddress, out var item))
            {
                if (item.Probe1Id >= 0)
                {
                    // The host value is 100 plus the dBm reading: -60 dBm gives 40, and -100 dBm
                    // gives 0.
                    Host.SignalSignalStrength(item.Probe1Id, 100 + args.RawSignalStrengthInDBm);
                }

                if (item.Probe2Id >= 0)
                {
                    Host.SignalSignalStrength(item.Probe2Id, 100 + args.RawSignalStrengthInDBm);
                }
            }
        }

        /// <summary>
        /// Cached once found; stays null when the assembly has no GuidAttribute.
        /// </summary>
        private Guid? assemblyID;
#pragma warning disable IL2006 // Solution-only warning: 'Specify DynamicallyAccessedMembers'

        /// <summary>
        /// Identifies this add-in to the host in supported-instrument entries and search hints. It
        /// is read from the assembly's GuidAttribute and cached; when the attribute is absent,
        /// Guid.Empty is returned and the lookup is repeated on each call.
        /// </summary>
        public Guid AssemblyID
        {
            get
            {
                if (assemblyID.HasValue) return assemblyID.Value;

                var attributes = (GuidAttribute[])typeof(ThermapenDataSource).Assembly
                    .GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), true);
                if (attributes.Length > 0)
                {
                    assemblyID = new Guid(attributes[0].Value);
                    return assemblyID.Value;
                }
                else return Guid.Empty;
            }

        }
#pragma warning restore IL2006 // Solution-only warning: 'Specify DynamicallyAccessedMembers'

        /// <summary>
        /// CreateSubKey opens or creates the BLE key, so a first run creates it and leaves
        /// _deviceKey null.
        /// </summary>
        private void GetDeviceKey()
        {
            using (var rk = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\BLE"))
            {
                if (rk?.GetValue("DeviceKey") != null)
                {
                    this._deviceKey = (string)rk.GetValue("DeviceKey");
                }
                else
                {
                    this._deviceKey = null;
                }
            }
        }

        /// <summary>
        /// Analytics are optional. A host without IProvideAnalytics makes this a no-op, and any
        /// exception is swallowed so tracking never interrupts the caller.
        /// </summary>
        private void TrackEvent(string action, string label, string Event, int value,
            IDictionary<int, string> extraCustomDimensions)
        {
            try
            {
                (Host as IProvideAnalytics)?.TrackEvent(action, label, Event, value, extraCustomDimensions);
            }
            catch (Exception)
            {
                // eat it
            }
        }

        /// <summary>
        /// Same guard as TrackEvent, for screen names.
        /// </summary>
        public void TrackScreenName(string name, IDictionary<int, string> extraCustomDimensions = null)
        {
            try
            {
                (Host as IProvideAnalytics)?.TrackScreenName(name, extraCustomDimensions);
            }
            catch (Exception)
            {
                // eat it
            }
        }

#pragma warning disable CS4014

        /// <summary>
        /// Starts a fire-and-forget task that reconnects every device saved by Dispose; CS4014 is
        /// suppressed around it because the task is never awaited.
        /// </summary>
        private void ReconnectDevicesAsync()
        {
            Task.Run(async () =>
            {
                // Five-second wait before the task touches the registry or the host.
                await Task.Delay(5000);
                try
                {
                    // Shows a half-filled progress bar; status-bar failures are ignored so they
                    // don't stop the reconnect.
                    Host.UpdateProgressInStatusBar(true, 50, 100, "Reconnecting to Bluetooth® LE Instruments");
                }
                catch (Exception)
                {
                }

                using (var rk = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\BLE\\Devices"))
                {
                    if (rk != null)
                    {
                        // ConnectCount starts at the number of saved devices, and AddDeviceAsync
                        // counts it down and clears the progress bar at zero. For example, three
                        // saved devices clear it after the third attempt that returns an
                        // instrument result.
                        ConnectCount = rk.GetValueNames().Length;
                        foreach (var valueName in rk.GetValueNames())
                        {
                            // QWord values come back as long; each value name is passed as the
                            // advertised local name.
                            var mac = (long)rk.GetValue(valueName);
                            // Devices connect one at a time, each awaited before the next.
                            await AddDeviceAsync(mac, valueName, true);
                            Console.WriteLine(mac);
                        }
                    }
                }

                // With no saved devices nothing counts down, so the progress bar is cleared here
                // instead.
                if (ConnectCount == 0)
                {
                    try
                    {
                        Host.UpdateProgressInStatusBar(false, 100, 100, "");
                    }
                    catch (Exception)
                    {
                    }
                }

                // Enables disconnect and configure if any instrument is connected, including ones
                // the user connected during the wait.
                if (ListOfInstruments.Count > 0)
                {
                    _buttons[_disconnectButtonGuid].Enabled = true;
                    _buttons[_configButtonGuid].Enabled = true;
                    _buttons[_disconnectButtonGuid].ToolTipBodyText = "Disconnect from Instrument";
                    _buttons[_configButtonGuid].ToolTipBodyText = "Configure Instrument";
                }
            });
        }

#pragma warning restore CS4014

        /// <summary>
        /// With several instruments the user picks one in DeviceSelector, and only a Yes result
        /// counts. With one instrument it is used directly. With none, FirstOrDefault yields a
        /// default pair whose Value is null, so no dialog opens.
        /// </summary>
        private void ShowProbeSettings(object sender, EventArgs e)
        {
            ThermapenProbe item = null;

            if (ListOfInstruments.Count > 1)
            {
                using (var dlg = new DeviceSelector(this))
                {
                    var result = dlg.ShowDialog();
                    if (result == DialogResult.Yes)
                    {
                        item = (ThermapenProbe)dlg.comboBox1.SelectedItem;
                    }
                }
            }
            else
            {
                var firstOrDefault = ListOfInstruments.FirstOrDefault();
                item = firstOrDefault.Value;
            }

            if (item != null)
            {
                using (var dlg = new ProbeSettingsForm(item, this))
                {
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Several instruments open the disconnection dialog, exactly one is disconnected at once,
        /// and none does nothing.
        /// </summary>
        private void DisconnectFromDevice(object sender, EventArgs e)
        {
            if (ListOfInstruments.Count > 1)
            {
                using (var dlg = new DeviceDisconnection(this))
                {
                    dlg.ShowDialog();
                }
            }
            else if (ListOfInstruments.Count == 1)
            {
                var first = ListOfInstruments.First();
                var probe = first.Value;

                DisconnectDevice(probe.Instrument);
            }
        }

        /// <summary>
        /// The shared watcher is stopped while the connection dialog is open and restarted
        /// afterwards.
        /// </summary>
        private void ConnectToDevices(object sender, EventArgs e)
        {
            var audience = (ITellYouWhichTargetAudience)Host;

            Blewatcher.Stop();

            try
            {
                // The boolean is true only when the host reports one specific TargetAudience
                // value.
                using (var dlg = new DeviceConnection(this, audience.GetTargetAudience() == TargetAudience.Alrivia))
                {
                    // A request from the host's add-instrument flow carries a parent window, so
                    // the dialog is centred on it and kept out of the taskbar; ribbon and search
                    // clicks show it unparented.
                    if (e is AddInstrumentRequestEventArgs args)
                    {

                        dlg.ShowInTaskbar = false;
                        dlg.StartPosition = FormStartPosition.CenterParent;
                        dlg.ShowDialog(args.ParentWindow);
                    }
                    else
                    {
                        dlg.ShowDialog();
                    }
                }
            }
            finally
            {
                // Restarting in finally keeps advertisement tracking going even if the dialog
                // throws; the status check avoids starting a watcher that is already running.
                if (Blewatcher.Status == BluetoothLEAdvertisementWatcherStatus.Stopped)
                {
                    Blewatcher.ScanningMode = BluetoothLEScanningMode.Passive;
                    Blewatcher.Start();
                }
            }
        }

        /// <summary>
        /// Joins tab and group with a pipe, e.g. "&amp;Bluetooth® LE" and "&amp;Connections" give
        /// "&amp;Bluetooth® LE|&amp;Connections".
        /// </summary>
        private string MakeTabCategory(string ribbonTabName, string download)
        {
            return ribbonTabName + "|" + download;
        }

        /// <summary>
        /// A duplicate GUID keeps the first button in the dictionary but still hooks the handler on
        /// the new object.
        /// </summary>
        private void AddButtonToListAndHookButtonClick(UiButton button, EventHandler<EventArgs> clickHandler)
        {
            if (button != null)
            {
                if (!_buttons.ContainsKey(button.Guid)) _buttons[button.Guid] = button;

                button.Clicked += clickHandler;
            }
        }

        // Required interface for data sources. Should return true if there are
        // one or more instruments available that can be used by this data source. 
        // False otherwise.
        public bool ShouldOpenBlankDocument()
        {
            // CreateSubKey creates the key if it is missing, so a first run returns false rather
            // than failing.
            using (var rk = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\BLE\\Devices"))
            {
                if (rk != null && rk.GetValueNames().Length > 0)
                {
                    return true;
                }
            }

            return false;
        }

        // Used to supply a copy of the help for this data source.
        public byte[] GetHelpPDF(TargetAudience audience)
        {
            return Properties.Resources.HelpFile;
        }

        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            return string.Empty;
        }

        // Used to supply a wieghting for ordering the help.
        public int GetHelpWeighting(TargetAudience audience)
        {
            return 340;
        }

        public string STOODescription => Name;

        /// <summary>
        /// Without an audience host, or for the audience value checked first, the normal image is
        /// used; any other audience gets the alternate image.
        /// </summary>
        public System.Drawing.Image STOOImage
        {
            get
            {
                if (audienceHost == null) return Properties.Resources.ThermaPen_STOO_normal;
                if (audienceHost.GetTargetAudience() == TargetAudience.TORLANOR)
                    return Properties.Resources.ThermaPen_STOO_normal;
                return Properties.Resources.ThermaPen_STOO_normal_THS;
            }
        }

        /// <summary>
        /// Same audience rule as STOOImage, for the washout image.
        /// </summary>
        public System.Drawing.Image STOOWashoutImage
        {
            get
            {
                if (audienceHost == null) return Properties.Resources.ThermaPen_STOO_washout;
                if (audienceHost.GetTargetAudience() == TargetAudience.TORLANOR)
                    return Properties.Resources.ThermaPen_STOO_washout;
                return Properties.Resources.ThermaPen_STOO_washout_THS;
            }
        }

        /// <summary>
        /// Returns a fresh sorted list on each call, so callers can't reorder _buttons.
        /// </summary>
        public IList<IButtonRequestObject> Buttons
        {
            get
            {
                var returnList = new List<IButtonRequestObject>();
                returnList.AddRange(_buttons.Values);
                returnList.Sort(Comparison);
                return returnList;
            }
        }

        /// <summary>
        /// Orders UiButtons by Weighting, ascending; any pair involving another type returns -1.
        /// </summary>
        private int Comparison(IButtonRequestObject ra, IButtonRequestObject rb)
        {
            if (ra is UiButton ba)
                if (rb is UiButton bb)
                    return ba.Weighting.CompareTo(bb.Weighting);

            return -1;
        }

        /// <summary>
        /// Registers each supported model with the host and stores the returned probe type id under
        /// its model-number key. Most models have a plain key and a prefixed key, and each model
        /// passes its own decimal values.
        /// </summary>
        private void SetupProbeTypes()
        {
            using (var ms = new MemoryStream())
            {
                // The host receives each image as a PNG stream along with the name and the
                // per-model settings.
                Properties.Resources.ThermaPen.Save(ms, ImageFormat.Png);
                _thermapenProbeTypes.Add("179-607",
                    Host.SignalNewProbeType("TORLANOR ThermaPen Blue", ms, 1, true, true, false, true, 300m, -50m));
                _thermapenProbeTypes.Add("THS-179-607",
                    Host.SignalNewProbeType("Alrivia ThermaPen Blue", ms, 1, true, true, false, true, 300m, -50m));
            }

            using (var ms = new MemoryStream())
            {
                Properties.Resources.Raytemp.Save(ms, ImageFormat.Png);

                _thermapenProbeTypes.Add("228-920",
                    Host.SignalNewProbeType("TORLANOR Raytemp Blue", ms, 1, true, true, false, true, 350m, -50m));
                _thermapenProbeTypes.Add("THS-228-920",
                    Host.SignalNewProbeType("Alrivia Raytemp Blue", ms, 1, true, true, false, true, 350,
                        -50));
            }

            // From here on, the plain and prefixed keys are registered from separate images, one
            // block each.
            using (var ms = new MemoryStream())
            {
                Properties.Resources.Bluetherm_One.Save(ms, ImageFormat.Png);

                _thermapenProbeTypes.Add("292-911",
                    Host.SignalNewProbeType("TORLANOR Bluetherm One", ms, 1, true, true, false, true, 1372.1m, -200m));
            }

            using (var ms = new MemoryStream())
            {
                Properties.Resources.Bluetherm_One_THS.Save(ms, ImageFormat.Png);

                _thermapenProbeTypes.Add("THS-292-911", Host.SignalNewProbeType("Alrivia Bluetherm One", ms, 1, true, true, false,
                    true, 1372.1m, -200m));
            }

            using (var ms = new MemoryStream())
            {
                Properties.Resources.ThermaQ_Blue.Save(ms, ImageFormat.Png);

                _thermapenProbeTypes.Add("292-921",
                    Host.SignalNewProbeType("TORLANOR ThermaQ Blue", ms, 1, true, true, false, true, 1372.1m, -200m));
            }

            using (var ms = new MemoryStream())
            {
                Properties.Resources.ThermaQ_Blue_THS.Save(ms, ImageFormat.Png);

                _thermapenProbeTypes.Add("THS-292-921", Host.SignalNewProbeType("Alrivia ThermaQ Blue", ms, 1, true, true, false,
                    true, 1372.1m, -200m));
            }

            using (var ms = new MemoryStream())
            {
                Properties.Resources.TempTestBlue.Save(ms, ImageFormat.Png);

                // Unlike the other models, this one passes false for all four boolean flags.
                _thermapenProbeTypes.Add("292-910", Host.SignalNewProbeType("TORLANOR TempTest Blue", ms, 1, false, false, false,
                    false, 299.9m, -50m));
                _thermapenProbeTypes.Add("THS-292-910", Host.SignalNewProbeType("Alrivia TempTest Blue", ms, 1, false, false,
                    false, false, 299.9m, -50m));
            }
        }

        // This is to work around the SDK not refreshing the left-hand probe list correctly for Brave
        private void UpdateNameToHost(string serialNumber, string newName)
        {
            // Looks up a public instance method named UpdateInstrumentName on the host's runtime
            // type; if there is none, or the call throws, nothing happens.
            try
            {
                var mi = (Host as IMSDataSourceHost)?.GetType().GetMethod("UpdateInstrumentName",
                              BindingFlags.Public | BindingFlags.Instance
                          );

                mi?.Invoke(Host, new object[] { serialNumber, newName });
            }
            catch
            {
                // ignore
            }
        }

        private void UpdateInstrumentTypeToHost(string serialNumber, string newName)
        {
            try
            {
                // Same reflection lookup as UpdateNameToHost, for a method named
                // UpdateInstrumentType.
                var mi = (Host as IMSDataSourceHost)?.GetType().GetMethod("UpdateInstrumentType",
                              BindingFlags.Public | BindingFlags.Instance
                          );

                mi?.Invoke(Host, new object[] { serialNumber, newName });
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Connects one device. Returns false if the address is already connected, creation fails
        /// or any exception occurs; otherwise returns RegisterProbe's result.
        /// </summary>
        internal async Task<bool> AddDeviceAsync(long argsBluetoothAddress, string advertisementLocalName,
            bool isReconnect)
        {
            try
            {
                // Checking first stops a second connect to the same address from creating a
                // duplicate instrument.
                if (ListOfInstruments.ContainsKey(argsBluetoothAddress))
                {
                    return false;
                }

                // The callbacks route property changes, shutdown and lock notices back into this
                // class, and the device key from GetDeviceKey is passed along.
                var instrument =
                    await ThermaPenBlueInstrument.CreateInstrumentAsync((ulong)argsBluetoothAddress,
                        advertisementLocalName, this.InstrumentOnPropertyChanged, null,
                        Instrument_InstrumentShuttingDown, _deviceKey, Instrument_Locked);

                // A null instrument still counts as a finished attempt for ConnectCount. TryRemove
                // then drops and disposes any entry stored under the address, and the method
                // returns false either way.
                if (instrument == null)
                {
                    if (this.ConnectCount != 0)
                        this.ConnectCount--;
                    if (this.ConnectCount == 0)
                        this.Host.UpdateProgressInStatusBar(false, 100, 100, "");

                    if (!ListOfInstruments.TryRemove(argsBluetoothAddress, out var item))
                    {
                        return false;
                    }

                    item.Dispose();

                    return false;
                }

                // Recorded so a later reconnect from the probe context menu can reuse the
                // advertised name.
                mapOfAdvertisedInstrumentNames[argsBluetoothAddress] = advertisementLocalName;

                TrackEvent("BluetoothLE!ConnectToInstrument", instrument.ModelNumber, "Connect", 1, null);
                // Counted down before registration, so the reconnect progress bar closes once
                // every saved device has been tried.
                if (this.ConnectCount != 0)
                    this.ConnectCount--;
                if (this.ConnectCount == 0)
                    this.Host.UpdateProgressInStatusBar(false, 100, 100, "");

                return RegisterProbe(instrument, argsBluetoothAddress, isReconnect);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Static, so it shows the same notice whichever instrument reports the lock.
        /// </summary>
        private static void Instrument_Locked(object sender, EventArgs e)
        {
            MessageBox.Show(@"This device is locked.");
        }

        /// <summary>
        /// True only while item.UpdateHost runs. UpdateProbeInformation2 ignores calls made in that
        /// window, so a host edit raised during the push isn't written back to the instrument.
        /// </summary>
        bool _callbackLock;

        /// <summary>
        /// Turns instrument property changes into host signals; events from other senders, or from
        /// addresses not in ListOfInstruments, are ignored.
        /// </summary>
        private void InstrumentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var instrument = sender as ThermaPenBlueInstrument;

            if (instrument == null)
            {
                return;
            }

            if (ListOfInstruments.TryGetValue((long)instrument.MACAddress, out var item) && item != null)
            {
                switch (e.PropertyName)
                {
                    case "Sensor1Reading":
                        decimal reading;

                        // A sensor error is sent as the fixed value -5555.5 instead of a reading.
                        if (instrument.Sensor1Reading.IsError)
                        {
                            reading = -5555.5m;
                        }
                        else
                        {
                            reading = instrument.Sensor1Reading.Reading;
                        }

                        // Both branches subtract the trim: a reading of 20.0 with trim 0.5 gives
                        // 19.5, and with trim -0.3 gives 20.3.
                        if (instrument.Sensor1TrimSet)
                        {
                            if (instrument.Sensor1Trim.Reading > 0)
                                reading -= instrument.Sensor1Trim.Reading;
                            else
                                reading += Math.Abs(instrument.Sensor1Trim.Reading);
                        }

                        var tm = DateTime.Now;

                        Host.SignalNewReading(reading, tm, item.Probe1Id);

                        // The next-update time uses at least two seconds, so a one-second interval
                        // still schedules now plus 2 s.
                        if (Host10 != null)
                        {
                            var interval = item.Instrument.MeasurementInterval;
                            if (interval < TimeSpan.FromSeconds(2))
                                interval = TimeSpan.FromSeconds(2);
                            Host10.SignalNextUpdateIn(item.Probe1Id, tm + interval);
                        }

						break;

                    case "Sensor2Reading":
                        decimal reading2;

                        if (instrument.Sensor2Reading.IsError)
                        {
                            reading2 = -5555.5m;
                        }
                        else
                        {
                            reading2 = instrument.Sensor2Reading.Reading;
                        }

                        if (instrument.Sensor2TrimSet)
                        {
                            if (instrument.Sensor2Trim.Reading > 0)
                                reading2 -= instrument.Sensor2Trim.Reading;
                            else
                                reading2 += Math.Abs(instrument.Sensor2Trim.Reading);
                        }

                        var tm2 = DateTime.Now;

                        // While sensor 2 is disabled on the instrument, -6666.6 is sent in place
                        // of its reading.
                        Host.SignalNewReading(instrument.Sensor2Enabled ? reading2 : -6666.6m, tm2, item.Probe2Id);

                        if (Host10 != null)
                        {
                            var interval2 = item.Instrument.MeasurementInterval;
                            if (interval2 < TimeSpan.FromSeconds(2))
                                interval2 = TimeSpan.FromSeconds(2);
                            Host10.SignalNextUpdateIn(item.Probe2Id, tm2 + interval2);
                        }

						break;

                    case "BatteryLevel":
                        // Both probes get the instrument's single battery level; Probe2Id is -1
                        // when there is no second sensor, hence the guard.
                        Host.SignalBatteryLevel(item.Probe1Id, item.Instrument.BatteryLevel);
                        // avoid nasty index error
                        if (item.Probe2Id >= 0)
                        {
                            Host.SignalBatteryLevel(item.Probe2Id, item.Instrument.BatteryLevel);
                        }

                        break;

                    case "MeasurementInterval":
                        // Unlike the reading cases, the interval is used here without the
                        // two-second minimum.
                        Host10?.SignalTransmissionInterval(item.Probe1Id,
                            instrument.MeasurementInterval);
                        Host10?.SignalNextUpdateIn(item.Probe1Id, DateTime.Now + instrument.MeasurementInterval);

                        // avoid nasty index error
                        if (item.Probe2Id >= 0)
                        {
                            Host10?.SignalTransmissionInterval(item.Probe2Id,
                                instrument.MeasurementInterval);
                            Host10?.SignalNextUpdateIn(item.Probe2Id, DateTime.Now + instrument.MeasurementInterval);

                        }
                        break;
                }

                // The host is refreshed after every property change, whether or not the switch
                // handled the name.
                _callbackLock = true;
                try
                {
                    item.UpdateHost(this.Host);
                }
                finally
                {
                    _callbackLock = false;
                }
            }
        }

        /// <summary>
        /// Announces a created instrument to the host as one or two probes and records it in both
        /// maps.
        /// </summary>
        bool RegisterProbe(ThermaPenBlueInstrument instrument, long argsBluetoothAddress, bool isReconnect)
        {
            // The progress bar is shown full while registering and cleared near the end.
            Host.UpdateProgressInStatusBar(true, 100, 100, "");

            // A model number missing from _thermapenProbeTypes leaves the type id at 0 for both
            // probes.
            var typePtr = 0;
            var typePrb = 0;
            _thermapenProbeTypes.TryGetValue(instrument.ModelNumber, out typePtr);
            _thermapenProbeTypes.TryGetValue(instrument.ModelNumber, out typePrb);

            // Splits at the first space: a DeviceName of "Unit 42" gives v = 4 and reports "42" as
            // the type. With no space, or only a leading one, the whole name is reported.
            var v = instrument.DeviceName?.IndexOf(' ') ?? -1;

            if (!string.IsNullOrEmpty(instrument.DeviceName))
            {
                if (v > 0)
                {
                    UpdateInstrumentTypeToHost(instrument.SerialNumber.ToStringWithPrefix(),
                        instrument.DeviceName.Substring(v + 1));
                }
                else
                {
                    UpdateInstrumentTypeToHost(instrument.SerialNumber.ToStringWithPrefix(), instrument.DeviceName);
                }
            }

            // -1 marks a missing second probe; other handlers check Probe2Id >= 0 before using it.
            int Probe2Id = -1;

            // Host probe names are the prefixed serial number plus :1 or :2, one per sensor.
            int Probe1Id = Host.SignalProbeAddition(typePtr, instrument.SerialNumber.ToStringWithPrefix() + ":1", DateTime.MinValue, 1);

            if (!instrument.Sensor2Type.Equals(ThermaPenBlueInstrument.SensorType.None))
            {
                Probe2Id = Host.SignalProbeAddition(typePrb, instrument.SerialNumber.ToStringWithPrefix() + ":2", DateTime.MinValue, 1);
            }

            var probe = new ThermapenProbe(instrument, Probe1Id, Probe2Id);

            // Stored before the host updates below, so readings arriving from here on find the
            // entry.
            ListOfInstruments[argsBluetoothAddress] = probe;

            // An empty sensor name falls back to the serial number (plain ToString, not
            // ToStringWithPrefix) with the sensor suffix.
            if (!instrument.Sensor1Name.Equals(""))
                Host.UpdateProbeName(Probe1Id, instrument.Sensor1Name);
            else
                Host.UpdateProbeName(Probe1Id, instrument.SerialNumber + ":1");

            Host.SignalBatteryLevel(Probe1Id, instrument.BatteryLevel);
            // Limits outside -300..1400 reach the host as -6666.6 via DoDisabledCheck, and a
            // missing trim is sent as 0.
            Host.UpdateProbeInformation(Probe1Id, DoDisabledCheck(instrument.Sensor1HighLimit.Limit), DoDisabledCheck(instrument.Sensor1LowLimit.Limit),
                instrument.Sensor1Trim?.Reading ?? 0, instrument.Sensor1TrimDate);
            // Maps the host probe id back to the address for context menus and
            // UpdateProbeInformation2.
            _listOfProbes[Probe1Id] = argsBluetoothAddress;

            if (!instrument.Sensor2Type.Equals(ThermaPenBlueInstrument.SensorType.None))
            {
                if (!instrument.Sensor2Name.Equals(""))
                {
                    Host.UpdateProbeName(Probe2Id, instrument.Sensor2Name);
                }
                else
                {
                    Host.UpdateProbeName(Probe2Id, instrument.SerialNumber + ":2");
                }

                Host.SignalBatteryLevel(Probe2Id, instrument.BatteryLevel);
                _listOfProbes[Probe2Id] = argsBluetoothAddress;
                Host.UpdateProbeInformation(Probe2Id, DoDisabledCheck(instrument.Sensor2HighLimit.Limit),
                    DoDisabledCheck(instrument.Sensor2LowLimit.Limit), instrument.Sensor2Trim?.Reading ?? 0, instrument.Sensor2TrimDate);
            }

            // With Host10, each probe also gets SignalAccessToShow, the transmission interval and
            // its first expected update time.
            if (Host10 != null)
            {
                Host10.SignalAccessToShow(Probe1Id, "\uE702");
                Host10.SignalTransmissionInterval(Probe1Id, instrument.MeasurementInterval);
                Host10.SignalNextUpdateIn(Probe1Id, DateTime.Now + instrument.MeasurementInterval);

                if (!instrument.Sensor2Type.Equals(ThermaPenBlueInstrument.SensorType.None))
                {
                    Host10.SignalAccessToShow(Probe2Id, "\uE702");
                    Host10.SignalTransmissionInterval(Probe2Id, instrument.MeasurementInterval);
                    Host10.SignalNextUpdateIn(Probe2Id, DateTime.Now + instrument.MeasurementInterval);
                }
            }

            // Any successful registration enables disconnect and configure and restores their
            // plain tooltips.
            _buttons[_configButtonGuid].Enabled = true;
            _buttons[_disconnectButtonGuid].Enabled = true;
            _buttons[_disconnectButtonGuid].ToolTipBodyText =
                "Disconnect from Instrument";
            _buttons[_configButtonGuid].ToolTipBodyText =
                "Configure Instrument";

            Host.UpdateProgressInStatusBar(false, 100, 100, "");

            // If an advertisement from the device was already heard, its strength is shown at once
            // on the same 100 + dBm scale.
            if (mapOfSignalStrengths.TryGetValue(instrument.MACAddress, out var value))
            {
                Host.SignalSignalStrength(Probe1Id, 100 + value);

                if (!instrument.Sensor2Type.Equals(ThermaPenBlueInstrument.SensorType.None))
                {
                    Host.SignalSignalStrength(Probe2Id, 100 + value);
                }
            }

            // Reconnects never run the update check; otherwise the result is CheckForUpdate's.
            return !isReconnect && CheckForUpdate(instrument);
        }

        /// <summary>
        /// Limits outside -300..1400 become -6666.6: 1500 becomes -6666.6, 250 stays 250, and the
        /// bounds themselves pass through.
        /// </summary>
        private decimal DoDisabledCheck(decimal limit)
        {
            if (limit > 1400m || limit < -300m)
            {
                return -6666.6m;
            }

            return limit;
        }

        private bool CheckForUpdate(ThermaPenBlueInstrument instrument)
        {
            return false;
        }

        // Function for getting simple CSV, e.g. the firmware update server CSV
        public string GetCSV(string url)
        {
            // Fetches a URL as text with one-second response and read timeouts; any failure leaves
            // the result as an empty string.
            var webRequest = (HttpWebRequest)WebRequest.Create(url);

            webRequest.Timeout = 1000;
            webRequest.ReadWriteTimeout = 1000;

            var serverCSV = @"";

            try
            {
                // Read the response
                using (var response = webRequest.GetResponse())
                {
                    // Get the data stream (i.e. the content of the page we want)
                    using (var responseStream = response.GetResponseStream())
                    {
                        if (responseStream != null)
                        {
                            // Open the response stream 
                            using (var streamReader = new StreamReader(responseStream))
                            {
                                serverCSV = streamReader.ReadToEnd();

                                // Close the stream reader
                                streamReader.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                serverCSV = @"";
            }

            return serverCSV;
        }

        private void Instrument_InstrumentShuttingDown(object sender, EventArgs e)
        {
            // If the sender isn't an instrument, item is null and DisconnectDevice only refreshes
            // the buttons.
            var item = sender as ThermaPenBlueInstrument;
            DisconnectDevice(item);
        }

        /// <summary>
        /// Removes an instrument by MAC address, tells the host to drop its probes and disposes the
        /// instrument. _listOfProbes keeps the probe ids, which is what lets the context menu offer
        /// a reconnect later.
        /// </summary>
        internal void DisconnectDevice(ThermaPenBlueInstrument tpb)
        {
            if (tpb != null)
            {
                // Tracked before the removal, so the event is recorded even if the address wasn't
                // connected.
                TrackEvent("BluetoothLE!DisconnectFromInstrument", tpb.ModelNumber, "Disconnect", 1, null);

                var key = (long)tpb.MACAddress;

                if (ListOfInstruments.TryRemove(key, out var probe) && probe != null)
                {
                    Host?.SignalProbeRemoval(probe.Probe1Id);
                    Host?.SignalProbeRemoval(probe.Probe2Id);

                    // Disposing and clearing Instrument on the removed entry means other holders
                    // of the same ThermapenProbe see a null Instrument.
                    probe.Instrument.Dispose();
                    probe.Instrument = null;

                    GC.Collect();
                }
            }

            // Runs even for null input, so the buttons follow the instrument count after any
            // disconnect.
            if (ListOfInstruments.Count == 0)
            {
                _buttons[_configButtonGuid].Enabled = false;
                _buttons[_disconnectButtonGuid].Enabled = false;
                _buttons[_disconnectButtonGuid].ToolTipBodyText =
                    "Disconnect from Instrument (No Device Connected)";
                _buttons[_configButtonGuid].ToolTipBodyText =
                    "Configure Instrument (No Device Connected)";
            }
        }

        /// <summary>
        /// Does nothing here.
        /// </summary>
        public void UpdateProbeInformation(int probeId, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
        {
            return;
        }

        /// <summary>
        /// Writes a host edit of a probe's name, limits and trim to the instrument. Skipped for
        /// unknown probe ids and while _callbackLock is set.
        /// </summary>
        public async Task UpdateProbeInformation2(int probeId, string probeName, decimal highLimit, decimal lowLimit,
            decimal offset)
        {
            if (_listOfProbes.ContainsKey(probeId) && _callbackLock == false)
            {
                var item = ListOfInstruments[_listOfProbes[probeId]];

                if (item == null)
                {
                    return;
                }

                try
                {
                    TemperatureLimit high;

                    // A limit within 0.1 of 1500 means disabled: 1499.95 disables the limit, while
                    // 1500.2 is sent as a limit. The low side uses -1500 the same way.
                    if (IsWithin(highLimit, 1500m, 0.1m))
                    {
                        high = TemperatureLimit.Disabled;
                    }
                    else
                    {
                        high = new TemperatureLimit(highLimit);
                    }

                    TemperatureLimit low;

                    if (IsWithin(lowLimit, -1500m, 0.1m))
                    {
                        low = TemperatureLimit.Disabled;
                    }
                    else
                    {
                        low = new TemperatureLimit(lowLimit);
                    }

                    // Probe1Id selects sensor 1; any other mapped id is treated as sensor 2.
                    if (item.Probe1Id == probeId)
                    {
                        // With no trim set on the instrument, a zero offset writes nothing; with a
                        // trim set, only a changed offset is written.
                        if (!item.Instrument.Sensor1TrimSet)
                        {
                            if (offset != 0m)
                            {
                                TrackEvent("BluetoothLE!SetTrim", "Trim", "Sensor 1", 0, null);
                                await item.Instrument.SetSensor1TrimAsync(new TemperatureReading(offset));
                            }
                        }
                        else
                        {
                            if (item.Instrument.Sensor1Trim.Reading != offset)
                            {
                                TrackEvent("BluetoothLE!SetTrim", "Sensor 1", "Trim", 0, null);
                                await item.Instrument.SetSensor1TrimAsync(new TemperatureReading(offset));
                            }
                        }

                        // The settings are written after the trim on every call, whether or not
                        // the trim changed.
                        await item.Instrument.SetSensor1SettingsAsync(high, low, probeName);
                        TrackEvent("BluetoothLE!SetAlarm", "Sensor 1", "Alarm", 0, null);
                    }
                    else
                    {
                        if (!item.Instrument.Sensor2TrimSet)
                        {
                            if (offset != 0m)
                            {
                                TrackEvent("BluetoothLE!SetTrim", "Sensor 2", "Trim", 0, null);
                                await item.Instrument.SetSensor2TrimAsync(new TemperatureReading(offset));
                            }
                        }
                        else
                        {
                            if (item.Instrument.Sensor2Trim.Reading != offset)
                            {
                                TrackEvent("BluetoothLE!SetTrim", "Sensor 2", "Trim", 0, null);
                                await item.Instrument.SetSensor2TrimAsync(new TemperatureReading(offset));
                            }
                        }

                        await item.Instrument.SetSensor2SettingsAsync(high, low, probeName);
                        // Only the sensor 2 path pushes the new name back to the host here.
                        Host.UpdateProbeName(item.Probe2Id, probeName);
                        TrackEvent("BluetoothLE!SetAlarm", "Sensor 2", "Alarm", 0, null);
                    }

                    // VERY IMPORTANT
                    // REFRESH THE DATA
                    // OTHERWISE BRAVE HANGS!!

                    await Task.Delay(700);
                    // Instrument can be null here if the device was disconnected during the delay.
                    if (item.Instrument != null) await item.Instrument.UpdateCharacteristicsAsync();
                }
                catch (Exception)
                {
                    // eat
                }
            }
        }

        /// <summary>
        /// Absolute-distance test despite the parameter name: IsWithin(1499.95, 1500, 0.1) computes
        /// 0.05 ≤ 0.1 and returns true.
        /// </summary>
        private bool IsWithin(decimal lowLimit, decimal v1, decimal v2)
        {
            var distance = lowLimit - v1;
            if (distance < 0)
            {
                distance *= -1;
            }

            if (distance <= v2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Model-number key to host probe type id, filled once by SetupProbeTypes.
        /// </summary>
        readonly Dictionary<string, int> _thermapenProbeTypes = new Dictionary<string, int>();

        /// <summary>
        /// One watcher shared by initialisation and ConnectToDevices, which stops and restarts it
        /// around the dialog.
        /// </summary>
        internal readonly Windows.Devices.Bluetooth.Advertisement.BluetoothLEAdvertisementWatcher Blewatcher =
            new BluetoothLEAdvertisementWatcher();

        /// <summary>
        /// Connected instruments keyed by Bluetooth address as long. A concurrent dictionary
        /// because the watcher callback, the reconnect task and the UI handlers all use it.
        /// </summary>
        internal readonly ConcurrentDictionary<long, ThermapenProbe> ListOfInstruments =
            new ConcurrentDictionary<long, ThermapenProbe>();

        /// <summary>
        /// Host probe id to address; entries are added in RegisterProbe and not removed on
        /// disconnect.
        /// </summary>
        readonly ConcurrentDictionary<int, long> _listOfProbes = new ConcurrentDictionary<int, long>();
        internal ConcurrentDictionary<ulong, DateTime> DeviceLockList = new ConcurrentDictionary<ulong, DateTime>();

        /// <summary>
        /// Not readonly because Dispose sets it to null after disposing the buttons.
        /// </summary>
        ConcurrentDictionary<Guid, UiButton> _buttons = new ConcurrentDictionary<Guid, UiButton>();

        /// <summary>
        /// Fixed GUIDs identify the three ribbon buttons to the host and key them in _buttons.
        /// </summary>
        readonly Guid _connectButtonGuid = new Guid("{117CECCC-77BE-42E4-BDC3-CBA7CC91AE84}");

        readonly Guid _disconnectButtonGuid = new Guid("{D7DE73BE-6FFA-4F42-B403-FEF1EBE6CEB1}");

        readonly Guid _configButtonGuid = new Guid("{C63C69F9-C247-4E7E-A70C-39C79AD97E39}");
        bool _btEnabled;
        readonly Version _version1;
        private string _deviceKey = null;

        public bool DeviceLocked;

        /// <summary>
        /// Remaining reconnect attempts, shared between the reconnect task and AddDeviceAsync.
        /// </summary>
        public int ConnectCount;

        /// <summary>
        /// Instrument type offered in the host's add-instrument list and matched in
        /// Host10_RequestAddInstrument.
        /// </summary>
        private Guid bluetoothLEInstrumentType = new Guid("6179d827-5b87-4240-b476-e87277ad1210");

        /// <summary>
        /// Latest advertised dBm per address, keyed as ulong, unlike ListOfInstruments.
        /// </summary>
        private ConcurrentDictionary<ulong, int> mapOfSignalStrengths = new ConcurrentDictionary<ulong, int>();

        private ConcurrentDictionary<long, string> mapOfAdvertisedInstrumentNames =
            new ConcurrentDictionary<long, string>();
        /// <summary>
        /// Filled in InitialiseDataSource and returned as-is by Hints.
        /// </summary>
        private List<INativeSearchPlaceToHint> _hints = new List<INativeSearchPlaceToHint>();
        /// <summary>
        /// Menu item ids kept as strings: parsed into Guids when the menu is built and compared
        /// with MenuItemID.ToString() when an item is chosen.
        /// </summary>
        private const string configureInstrumentMenuItem = "a46a9528-f73a-4a0c-89eb-ef4d441183b8";
        private const string disconnectInstrumentMenuItem = "3b7a2020-3f13-45f2-93fc-7be08b4ca3eb";
        private const string ReconnectMeMenuItem = "50f7ccc4-451c-4ea5-999b-f93a16dbbd35";
        /// <summary>
        /// Set in InitialiseDataSource; null until then.
        /// </summary>
        internal IMSDataSourceHost8 Host;
        internal IMSDataSourceHost10 Host10;
        internal ITellYouWhichTargetAudience audienceHost;

        /// <summary>
        /// Combined with a group name by MakeTabCategory for every ribbon button.
        /// </summary>
        public const string RibbonTabName = "&Bluetooth® LE";

        public IList<INativeSearchPlaceToHint> Hints
        {
            get
            {
                return _hints;
            }
        }
        /// <summary>
        /// Only records the assembly version and creates empty lists; setup that needs the host
        /// waits for InitialiseDataSource.
        /// </summary>
        public ThermapenDataSource()
        {
            var currentAssembly = Assembly.GetExecutingAssembly();
            var assemblyName = currentAssembly.GetName();
            supportedFileTypes = new List<SupportedFileTypes>();
            _version1 = assemblyName.Version;
            OptionsPages = new List<IOptionsPage>();
        }
    }
}
