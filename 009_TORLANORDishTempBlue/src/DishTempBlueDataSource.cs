/*
 * Connects Bluetooth LE temperature instruments to the host studio as a data source.
 * InitialiseDataSource picks up the host interfaces, registers a probe type and subscribes to the
 * host's add-instrument and menu events. An add request shows a device picker, and ConnectDevice
 * then creates and configures the instrument, gets a serial key and registers a host probe. Three
 * concurrent maps keyed by Bluetooth address hold the shared state: live instruments, probe IDs of
 * connected instruments, and probe IDs of dropped instruments that can be reconnected. Instrument
 * property changes reach the host as Celsius readings, maximums and battery levels, and high
 * limits are kept per address in the current user's registry.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

using TORLANOR.DishTempBlue.Properties;
using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces4;
using TORLANOR.ThermaDataStudio.Extension_Support;
using TORLANOR.ThermaDataStudio.Help;

using Microsoft.Win32;

using MSDataSource.AddInViews;

using Windows.Devices.Bluetooth;

namespace TORLANOR.DishTempBlue
{
    [AddIn("Bluetooth® LE", Version = "0.3.1.0", Description = "DishTemp Blue", Publisher = "Northwind Probe Works")]
    public class DishTempBlueDataSource : IMSDataSource, IDisposable, ThermaDataStudio.Help.IProvideHelp, ISupportTurningOnOff, IProvideSearchHints
    {
        #region Constants
        /// <summary>
        /// Menu item identifiers are kept as strings because Host10_ActionMenuItem switches on
        /// Guid.ToString(), whose default lowercase hyphenated form matches these literals.
        /// </summary>
        private const string disconnectMenuItem = "97b430fe-37ad-4750-ab98-1cd54893e16b";
        private const string reconnectMenuItem = "424968b2-d5c9-4e97-a5ea-cd0b72625f1e";
        private const string SetHighLimitMenuItem = "9143c0f5-1c58-4e7a-8fed-fb891085fa12";
        private const string resetMaxMenuItem = "9474831e-c5c9-4b41-ba49-e988387547bf";

        #endregion
        #region Fields
        /// <summary>
        /// Holds the host probe IDs of instruments dropped by the disconnect menu item or by link
        /// loss. Host10_RequestMenuItems offers reconnect for these IDs, and the reconnect passes
        /// the same ID back to ConnectDevice so the host keeps the same probe.
        /// </summary>
        private readonly ConcurrentDictionary<PhysicalAddress, int> mapOfDisconnectedInstruments = new ConcurrentDictionary<PhysicalAddress, int>();
        /// <summary>
        /// Live instruments; Dispose disposes every entry, and disconnect or link loss removes and
        /// disposes the entry.
        /// </summary>
        private readonly ConcurrentDictionary<PhysicalAddress, DishTempBlueInstrument> mapOfInstruments = new ConcurrentDictionary<PhysicalAddress, DishTempBlueInstrument>();
        /// <summary>
        /// Host probe IDs of connected instruments. Readings, battery levels and the three
        /// per-probe menu items are only routed for addresses present here.
        /// </summary>
        private readonly ConcurrentDictionary<PhysicalAddress, int> mapToStudioID = new ConcurrentDictionary<PhysicalAddress, int>();
        internal ThermaDataStudio.Help.ITellYouWhichTargetAudience audienceHost;
        private ConcurrentDictionary<Guid, IButtonRequestObject> _buttons = new ConcurrentDictionary<Guid, IButtonRequestObject>();
        private readonly List<INativeSearchPlaceToHint> _hints = new List<INativeSearchPlaceToHint>();
        private Guid? assemblyID;
        private int dishTempType;
        /// <summary>
        /// Type ID that is offered in the host's add list and compared in
        /// Host10_RequestAddInstrument, so that only requests for this type open the device picker.
        /// </summary>
        private Guid dishTempBlueInstrumentType = new Guid("6f6cab8f-fe0a-4627-8d0f-d7e93d7336f4");
        private bool disposedValue = false;
        private ThermaDataStudio.CommonInterfaces2.IMSDataSourceHost8 Host;
        private ThermaDataStudio.CommonInterfaces4.IMSDataSourceHost10 Host10;
        /// <summary>
        /// Receives the PNG of the probe image that InitialiseDataSource passes to
        /// SignalNewProbeType.
        /// </summary>
        private MemoryStream probeTypeMemoryStream = new MemoryStream();

        /// <summary>
        /// Makes the read-increment-write of the registry counter in GetNextAutoGenSerialKey
        /// exclusive, so two concurrent fallbacks cannot hand out the same key.
        /// </summary>
        private ReaderWriterLockSlim gnagskLock = new ReaderWriterLockSlim();

        #endregion
        #region Constructors
        /// <summary>
        /// Sets the default images; InitialiseDataSource swaps them for the TORSAVIO audience.
        /// </summary>
        public DishTempBlueDataSource()
        {
            supportedFileTypes = new List<SupportedFileTypes>();
            OptionsPages = new List<IOptionsPage>();
            STOODescription = "DishTemp® Blue";
            STOOImage = Resources.STDO_Normal;
            STOOWashoutImage = Resources.STDO_Washout;
        }
        #endregion
        #region Public properties

        public Guid AssemblyID
        {
            get
            {
                // A found GUID is cached, but with no GuidAttribute Guid.Empty is returned
                // uncached, so the attribute lookup repeats on every call.
                if (assemblyID != null)
                {
                    return assemblyID.Value;
                }

                GuidAttribute[] attrs = (GuidAttribute[])typeof(DishTempBlueDataSource).Assembly.GetCustomAttributes(typeof(GuidAttribute), true);
                if (attrs.Length > 0)
                {
                    assemblyID = new Guid(attrs[0].Value);
                    return assemblyID.Value;
                }
                return Guid.Empty;
            }
        }

        public IList<IButtonRequestObject> Buttons
        {
            get
            {
                // A new empty list is returned on each call, so items added by a caller are not
                // kept.
                List<IButtonRequestObject> d = new List<IButtonRequestObject>();
                return d;
            }
        }

        public IList<INativeSearchPlaceToHint> Hints => _hints;

        public bool InhibitReadings { get; set; }
        public string Name => "DishTemp Blue";
        public IList<IOptionsPage> OptionsPages { get; }
        public string STOODescription { get; }

        public Image STOOImage { get; private set; }

        public Image STOOWashoutImage { get; private set; }

        public IList<SupportedFileTypes> supportedFileTypes { get; }

        public Version Version => new Version(0, 3, 1, 0);

        #endregion
        #region Public Methods
        public void ButtonStateChangeOccured(Guid buttonID, bool newState)
        {
            if (_buttons.ContainsKey(buttonID) == true)
            {
            }
        }

        public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            return string.Empty;
        }

        public byte[] GetHelpPDF(TargetAudience audience)
        {
            return Array.Empty<byte>();
        }

        public int GetHelpWeighting(TargetAudience audience)
        {
            return 345;
        }

        /// <summary>
        /// Returns false if the host lacks ITellYouWhichTargetAudience or IMSDataSourceHost8.
        /// Because the audience is checked first, the images may already be swapped when the Host
        /// check fails. IMSDataSourceHost10 is optional, but without it no add or menu handlers are
        /// subscribed.
        /// </summary>
        public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
        {
            Host = host as ThermaDataStudio.CommonInterfaces2.IMSDataSourceHost8;
            audienceHost = host as ITellYouWhichTargetAudience;
            System.Diagnostics.Trace.Write(nameof(DishTempBlueInstrument));
            if(audienceHost == null)
            {
                return false;
            }
            if (audienceHost.GetTargetAudience() == TargetAudience.TORSAVIO)
            {
                STOOImage = Resources.STDO_TORSAVIO_Normal;
                STOOWashoutImage = Resources.STDO_TORSAVIO_Washout;
            }

            if (Host == null)
            {
                return false;
            }
            Host10 = host as IMSDataSourceHost10;
            if (Host10 != null)
            {
                Host10.RequestAddInstrument += Host10_RequestAddInstrument;
                Host10.RemoveAddInstrumentButtons += Host10_RemoveAddInstrumentButtons;
                Host10.RequestMenuItems += Host10_RequestMenuItems;
                Host10.GetListOfSupportInstrumentForAdd += Host10_GetListOfSupportInstrumentForAdd;
                Host10.ActionMenuItem += Host10_ActionMenuItem;
            }
            // The saved PNG matches the audience-specific image chosen above.
            if (audienceHost.GetTargetAudience() == TargetAudience.TORSAVIO)
            {
               Resources.STDO_TORSAVIO_Normal.Save(probeTypeMemoryStream, ImageFormat.Png);
            } else
            {
                Resources.STDO_Normal.Save(probeTypeMemoryStream, ImageFormat.Png);
            }
                
            // ConnectDevice passes the returned type ID to SignalProbeAddition, so this must run
            // before any instrument is connected.
            dishTempType = host.SignalNewProbeType("DishTemp Blue", probeTypeMemoryStream, 1, false, false, false, false, 90m, 
                0m);
            return true;
        }

        public LoadForPreviewReturnType LoadForPreview(string filename)
        {
            return null;
        }

        public void OpenFile(string Filename)
        {
        }

        /// <summary>
        /// Blocks on the default adapter lookup. Returns true only when an adapter exists and
        /// reports LE support; any exception also yields false.
        /// </summary>
        public bool ShouldOpenBlankDocument()
        {
            try
            {
                BluetoothAdapter ba = null;
                {
                    using Task<BluetoothAdapter> t = BluetoothAdapter.GetDefaultAsync().AsTask();
                    t.Wait();
                    ba = t.Result;
                }
                if (ba != null)
                {
                    if (ba.IsLowEnergySupported == true)
                    {
                        return true;
                    }
                }
                return false;
            } catch
            {
                return false;
            }

        }

        public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Each instrument is disposed inside its own try, so one failing Dispose does
                    // not stop the rest. Entries are set to null rather than removed.
                    foreach (KeyValuePair<PhysicalAddress, DishTempBlueInstrument> pair in mapOfInstruments)
                    {
                        try
                        {
                            pair.Value.Dispose();
                        } catch { }
                        mapOfInstruments[pair.Key] = null;
                    }
                    if (probeTypeMemoryStream != null)
                    {
                        probeTypeMemoryStream.Dispose();
                        probeTypeMemoryStream = null;
                    }

                    if(gnagskLock != null)
                    {
                        gnagskLock.Dispose();
                        gnagskLock = null;
                    }
                }

                disposedValue = true;
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// A null pid means a new connection, and a probe ID is requested from the host. A non-null
        /// pid is a reconnect that reuses the existing probe. The finally clears the status bar
        /// even on failure, but exceptions still propagate to the async void callers.
        /// </summary>
        private async Task ConnectDevice(PhysicalAddress selectedAddress, int? pid)
        {
            try
            {
                Host.UpdateProgressInStatusBar(true, 0, 100, "Connecting to DishTemp");
                DishTempBlueInstrument instrument = await DishTempBlueInstrument.CreateInstrumentAsync(selectedAddress, "DishTemp Blue");
                
                Host.UpdateProgressInStatusBar(true, 50, 100, "Connected to DishTemp, configuring");
                // Subscribing here is harmless before registration: UpdateReadingToStudio and the
                // battery case drop events until mapToStudioID holds the address.
                instrument.PropertyChanged += Instrument_PropertyChanged;
                await System.Threading.Tasks.Task.Delay(100);
                
                await instrument.SetUpdateIntervalAsync(TimeSpan.FromSeconds(1));
                // The instrument measures in the host's display units. UpdateReadingToStudio and
                // the high-limit default convert Fahrenheit back to Celsius.
                await instrument.SetTemperatureUnitsAsync(Host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.UNITS_FAHRENHEIT ? DishTempBlueInstrument.TemperatureUnitsToMeasure.Fahrenheit : DishTempBlueInstrument.TemperatureUnitsToMeasure.Celsius);

                // The instrument is stored before the serial lookup and registration, so it stays
                // in mapOfInstruments even if the host returns no probe ID below.
                mapOfInstruments[selectedAddress] = instrument;
                // The serial key is requested for every connection, including reconnects, where it
                // is then unused.
                String serialKey = await GetSerialNumber(selectedAddress);

                if (pid == null)
                {
                    pid = Host.SignalProbeAddition(dishTempType, serialKey, DateTime.Now, 1);
                }
                if (pid == null)
                {
                    return;
                }

                // A negative probe ID is not mapped, so no readings or menu items follow, but the
                // steps from the status bar update onward still run with that ID.
                if (pid.Value >= 0)
                {
                    mapToStudioID[selectedAddress] = pid.Value;

                }

                if (pid.Value >= 0)
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\DishTemp Blue\\HighLimits"))
                    {
                        Object highLimitObject = key.GetValue(selectedAddress.ToString(), null);
                        decimal highLimit;
                        // The stored limit is an invariant-culture string, as written by the Set
                        // High Limit handler. Missing or unparsable values leave the host's limit
                        // unchanged.
                        if (highLimitObject != null && decimal.TryParse(highLimitObject.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out highLimit))
                        {
                            Host.UpdateProbeInformation(pid.Value, highLimit, 0.0m, 0.0m, DateTime.UtcNow);
                        }
                    }
                }
                Host.UpdateProgressInStatusBar(true, 50, 100, "Finished connecting to DishTemp");
                String newProbeName = "DishTemp Blue " + selectedAddress.ToString().Right(12);
                Host.UpdateProbeName(pid.Value, newProbeName);
                if (Host10 != null)
                {
                    // The character is sent as a one-character string built with the invariant
                    // culture.
                    Host10.SignalAccessToShow(pid.Value, '\xe702'.ToString(CultureInfo.InvariantCulture));
                    Host10.SignalTransmissionInterval(pid.Value, TimeSpan.FromSeconds(1));
                }

            } finally
            {
                Host.UpdateProgressInStatusBar(false, 100, 100, "Finished connecting to DishTemp");

            }
        }

        /// <summary>
        /// Builds the request URL from the THERMADATA_DISHTEMP_SERIAL_SERVICE environment variable,
        /// or a built-in base, plus the address, and strips surrounding double quotes from the
        /// reply. Only HttpRequestException falls back to the local counter; other exceptions reach
        /// ConnectDevice.
        /// </summary>
        private async Task<string> GetSerialNumber(PhysicalAddress selectedAddress)
        {
            try
            {
                using (HttpClient cli = new HttpClient())
                {
                    return (await cli.GetStringAsync(new Uri((Environment.GetEnvironmentVariable("THERMADATA_DISHTEMP_SERIAL_SERVICE") ?? "https://serials.example/api/") + "DishTempBlueAssignTORLANORSerialNumber/" + selectedAddress.ToString() + "?code=YOUR_FUNCTION_KEY")).ConfigureAwait(true))?.Trim(new char[] { '"' });
                }
            } catch(HttpRequestException httpException)
            {
                return GetNextAutoGenSerialKey();
            }
        }

        /// <summary>
        /// The counter is a DWORD that starts at 0 when absent, so the first key ends in 0001. For
        /// example, a stored 41 is written back as 42, and the key is the fixed prefix followed by
        /// 0042. Past 9999 the number grows beyond four digits.
        /// </summary>
        private string GetNextAutoGenSerialKey()
        {
            gnagskLock.EnterWriteLock();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\DishTempBlue", true))
            {
                try
                {
                    int givenSerialNo = (int)key.GetValue("LastUsedSerialNoForAutoGen", 0);
                    ++givenSerialNo;
                    String givenSerialNoReadOnly = "D1853" + givenSerialNo.ToString("0000", CultureInfo.InvariantCulture);
                    key.SetValue("LastUsedSerialNoForAutoGen", givenSerialNo, RegistryValueKind.DWord);
                    return givenSerialNoReadOnly;

                } finally
                {
                    gnagskLock.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// The handler is async void, so exceptions from awaited instrument calls or ConnectDevice
        /// are not returned to the host.
        /// </summary>
        private async void Host10_ActionMenuItem(object sender, MenuItemToShowEventArgs e)
        {
            string menuItemIDAsString = e.MenuItemID.ToString();
            switch (menuItemIDAsString)
            {
                case SetHighLimitMenuItem:

                    // The address is found by scanning for the probe ID, because the map is keyed
                    // by address.
                    foreach (KeyValuePair<PhysicalAddress, int> pair in mapToStudioID)
                    {
                        if (pair.Value == e.ProbeID)
                        {
                            if (mapOfInstruments.TryGetValue(pair.Key, out DishTempBlueInstrument instrument))
                            {
                                // The dialog's default is the current reading in Celsius. For
                                // example, 167 °F gives (167 − 32) / 1.8 = 75. A limit already
                                // stored in the registry replaces this default.
                                decimal highLimit = instrument.TemperatureUnits == DishTempBlueInstrument.TemperatureUnitsToMeasure.Celsius ? instrument.CurrentReading : (instrument.CurrentReading - 32.0m) / 1.8m;

                                using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\DishTemp Blue\\HighLimits"))
                                {
                                    Object highLimitObject = key.GetValue(pair.Key.ToString(), null);
                                    decimal currentHighLimit;
                                    if (highLimitObject != null && decimal.TryParse(highLimitObject.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out currentHighLimit))
                                    {
                                        highLimit = currentHighLimit;
                                    }

                                    using (SetHighLimit f = new SetHighLimit(Host.RequestDisplayFormat2().UnitsAsEnum, highLimit))
                                    {
                                        if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                        {
                                            // Written with the invariant culture so
                                            // ConnectDevice's invariant TryParse can read it back
                                            // on the next connection.
                                            key.SetValue(pair.Key.ToString(), f.NewLimit.ToString(CultureInfo.InvariantCulture), RegistryValueKind.String);
                                            Host.UpdateProbeInformation(e.ProbeID, f.NewLimit, 0.0m, 0.0m, DateTime.UtcNow);

                                        }
                                    }
                                }

                            }

                        }
                    }


                    break;
                case resetMaxMenuItem:
                    foreach (KeyValuePair<PhysicalAddress, int> pair in mapToStudioID)
                    {
                        if (pair.Value == e.ProbeID)
                        {
                            if (mapOfInstruments.TryGetValue(pair.Key, out DishTempBlueInstrument instrument))
                            {
                                await instrument.ClearMaxTempAsync().ConfigureAwait(false);
                            }
                        }
                    }
                    break;
                case disconnectMenuItem:
                    // Removing entries while enumerating is allowed because ConcurrentDictionary
                    // enumeration does not throw on concurrent changes.
                    foreach (KeyValuePair<PhysicalAddress, int> pair in mapToStudioID)
                    {
                        if (pair.Value == e.ProbeID)
                        {
                            if (mapOfInstruments.TryRemove(pair.Key, out DishTempBlueInstrument instrument))
                            {
                                if (mapToStudioID.TryRemove(instrument.MACAddress, out int probeID))
                                {
                                    // The probe ID is moved to the disconnected map, so the host
                                    // menu now offers reconnect for it.
                                    mapOfDisconnectedInstruments[instrument.MACAddress] = probeID;
                                    Host.SignalProbeRemoval(probeID);
                                }
                                instrument.PropertyChanged -= Instrument_PropertyChanged;
                                instrument.Dispose();
                                instrument = null;


                            }
                        }
                    }
                    break;
                // The old probe ID is passed in, so ConnectDevice skips SignalProbeAddition. The
                // entry leaves the disconnected map only once the instrument is back in
                // mapOfInstruments, and the handler stops after the first success.
                case reconnectMenuItem:
                    foreach (KeyValuePair<PhysicalAddress, int> instrumentPair in mapOfDisconnectedInstruments)
                    {
                        if (instrumentPair.Value == e.ProbeID)
                        {
                            await ConnectDevice(instrumentPair.Key, instrumentPair.Value).ConfigureAwait(true);

                            if (mapOfInstruments.ContainsKey(instrumentPair.Key) && mapOfDisconnectedInstruments.TryRemove(instrumentPair.Key, out int _))
                            {
                                return;
                            }

                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Blocks on the adapter lookup inside a host event. Unlike ShouldOpenBlankDocument,
        /// exceptions here are not caught. The type is offered only when the adapter supports LE.
        /// </summary>
        private void Host10_GetListOfSupportInstrumentForAdd(object sender, SupportInstrumentToShowForAddEventArgs e)
        {
            BluetoothAdapter ba = null;
            {
                using Task<BluetoothAdapter> t = BluetoothAdapter.GetDefaultAsync().AsTask();
                t.Wait();
                ba = t.Result;
            }
            if (ba != null)
            {
                if (ba.IsLowEnergySupported == true)
                {
                    e.InstrumentsToAdd.Add(new SupportedInstrumentType(dishTempBlueInstrumentType, "DishTemp Blue Instruments", AssemblyID));
                }


            }            
        }

        private void Host10_RemoveAddInstrumentButtons(object sender, EventArgs e)
        {
        }

        private async void Host10_RequestAddInstrument(object sender, AddInstrumentRequestEventArgs e)
        {
            if (e.InstrumentTypeID == dishTempBlueInstrumentType)
            {
                // The TORSAVIO flag is passed to the picker. The selected address is read before
                // the await, and the form is disposed only after ConnectDevice completes.
                using (DevicesToConnect form = new DevicesToConnect(this, audienceHost.GetTargetAudience() == TargetAudience.TORSAVIO))
                {
                    form.ShowInTaskbar = false;
                    form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    if (form.ShowDialog(e.ParentWindow) == System.Windows.Forms.DialogResult.OK)
                    {
                        await ConnectDevice(form.SelectedAddress, null).ConfigureAwait(false);
                    }
                }
            }
        }

        private void Host10_RequestMenuItems(object sender, RequestMenuItemsEventArgs e)
        {
            // The maps decide the menu: a connected probe gets reset-max, set-high-limit and
            // disconnect, and a disconnected probe gets reconnect.
            if (mapToStudioID.Values.Contains(e.ProbeId))
            {
                e.ItemsToShow.Add(new DishTempBlueMenuItem(new Guid(resetMaxMenuItem), "Reset Max on instrument"));
                e.ItemsToShow.Add(new DishTempBlueMenuItem(new Guid(SetHighLimitMenuItem), "Set High Limit"));
                e.ItemsToShow.Add(new DishTempBlueMenuItem(new Guid(disconnectMenuItem), "Disconnect Instrument"));
            }

            if (mapOfDisconnectedInstruments.Values.Contains(e.ProbeId))
            {
                e.ItemsToShow.Add(new DishTempBlueMenuItem(new Guid(reconnectMenuItem), "Attempt to Reconnect"));
            }
        }
        private void Instrument_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DishTempBlueInstrument instrument))
                return;
            switch (e.PropertyName)
            {
                case nameof(DishTempBlueInstrument.CurrentReading):
                // A change of units also resends the reading, because the Celsius conversion in
                // UpdateReadingToStudio depends on the units.
                case nameof(DishTempBlueInstrument.TemperatureUnits):
                    {
                        UpdateReadingToStudio(instrument.MACAddress, instrument.CurrentReading, instrument.MaxTemperature, instrument.TemperatureUnits);

                    }
                    break;
                case nameof(DishTempBlueInstrument.ConnectionStatus):
                    // Link loss does the same bookkeeping as the disconnect menu item, so the
                    // probe becomes eligible for reconnect.
                    if (instrument.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
                    {
                        if (mapToStudioID.TryRemove(instrument.MACAddress, out int probeID))
                        {
                            mapOfDisconnectedInstruments[instrument.MACAddress] = probeID;
                            Host.SignalProbeRemoval(probeID);
                        }
                        if (mapOfInstruments.TryRemove(instrument.MACAddress, out DishTempBlueInstrument removedInstument))
                        {
                            removedInstument.PropertyChanged -= Instrument_PropertyChanged;
                            removedInstument.Dispose();
                        }

                    }
                    break;

                case nameof(DishTempBlueInstrument.BatteryStatus):
                    {
                        if (mapToStudioID.TryGetValue(instrument.MACAddress, out int probeID))
                        {
                            // A Low status is sent as 20 and any other status as 200.
                            Host.SignalBatteryLevel(probeID, instrument.BatteryStatus == DishTempBlueInstrument.BatteryStatusLevel.Low ? 20 : 200);
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// Fahrenheit values are converted to Celsius before they are sent; for example, 212
        /// becomes (212 − 32) / 1.8 = 100. The maximum goes through
        /// IMSDataSourceHost11.SignalDisplayedMaximum, which is found by reflection on every
        /// reading, so hosts without that interface still get readings.
        /// </summary>
        private void UpdateReadingToStudio(PhysicalAddress mACAddress, decimal currentReading, decimal maximum, DishTempBlueInstrument.TemperatureUnitsToMeasure temperatureUnits)
        {
            if (mapToStudioID.TryGetValue(mACAddress, out int probeID))
            {
                if (temperatureUnits == DishTempBlueInstrument.TemperatureUnitsToMeasure.Celsius)
                {
                    Host.SignalNewReading(currentReading, DateTime.Now, probeID);
                }

                if (temperatureUnits == DishTempBlueInstrument.TemperatureUnitsToMeasure.Fahrenheit)
                {
                    Host.SignalNewReading((currentReading - 32.0m) / 1.8m, DateTime.Now, probeID);
                }
                var host11Type = Host.GetType().GetInterface("TORLANOR.ThermaDataStudio.CommonInterfaces4.IMSDataSourceHost11");
                if (host11Type != null)
                {
                    var methodInfo = host11Type.GetMethod("SignalDisplayedMaximum");
                    if (methodInfo != null)
                    {
                        if (temperatureUnits == DishTempBlueInstrument.TemperatureUnitsToMeasure.Celsius)
                        {
                            methodInfo.Invoke(Host, new object[] { probeID, maximum });
                        }

                        if (temperatureUnits == DishTempBlueInstrument.TemperatureUnitsToMeasure.Fahrenheit)
                        {
                            methodInfo.Invoke(Host, new object[] { probeID, (maximum - 32.0m) / 1.8m });
                        }
                    }
                }
            }
        }
        #endregion
    }
}
