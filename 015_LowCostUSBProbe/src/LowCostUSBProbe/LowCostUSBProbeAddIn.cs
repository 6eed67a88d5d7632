/*
 * Finds, reads and configures USB probes through a timer that, once a second, lists every HID
 * device with the two IDs below while holding one lock. A device not yet known, which answers a
 * retrieve request, is registered with the host under "serial:1". A known device that has vanished
 * or no longer answers is removed. Readings go to the host unless InhibitReadings is set.
 * InitialiseDataSource must run first, since it sets the host, the device list, the probe type and
 * the button that Poll uses. Configuration runs on the UI thread and goes through the same lock
 * for each write to a probe.
 */
using HidSharp;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Resources = LowCostUSBProbe.Properties.Resources;

namespace LowCostUSBProbe
{
    /// <summary>
    /// The data source for the USB probes. Each probe plugged in (a HID device that answers a 64-byte request with its
    /// 64-byte settings block) is added to the host under its serial number and read on every poll; the configure
    /// button writes a chosen probe's title, limits and offset to it. Titles are cached in the registry by serial.
    /// </summary>
    [AddIn(VersionHolder.Name, Description = VersionHolder.Name, Publisher = VersionHolder.CompanyName, Version = VersionHolder.Version)]
    public class LowCostUSBProbeAddIn : IMSDataSource, ISupportTurningOnOff
    {
        /// <summary>
        /// Poll asks the device list for devices matching both IDs; each match is tried as a probe.
        /// </summary>
        internal const int VendorID = 0x04D8;
        internal const int ProductID = 0x003F;

        /// <summary>
        /// A per-user registry key whose value names are serial numbers cleaned by
        /// MakeCleanKeyForMap and whose values are titles.
        /// </summary>
        private const string NameCacheKey = @"Software\TORLANOR Ltd\ThermaData Studio\USB Probe\NameCache";
        /// <summary>
        /// In milliseconds; the timer's due time is 0, so the first poll runs at once.
        /// </summary>
        private const int PollPeriod = 1000;
        private static readonly Guid ConfigureButtonID = new Guid("{8A3C1E52-7D4B-4F19-9E06-B2C5D8A1F374}");

        /// <summary>
        /// What the add-in holds of a connected probe: host probe ID, title, limits and offset (°C), its device and the
        /// last block it sent.
        /// </summary>
        internal class CachedProbeInformation
        {
            public string serialNumber;
            /// <summary>
            /// The ID the host returned from SignalProbeAddition. Readings, name and limit updates,
            /// lookups in UpdateProbeInformation and removal all go by it.
            /// </summary>
            public int probeID;
            public string name;
            public decimal highLimit;
            public decimal lowLimit;
            public decimal offset;
            /// <summary>
            /// Its DevicePath is what Poll compares with the present devices to tell a known probe
            /// from a new or gone one.
            /// </summary>
            public HidDevice device;
            /// <summary>
            /// Opened in AddProbe and disposed in RemoveProbe or Dispose; every Exchange writes and
            /// reads through it.
            /// </summary>
            public HidStream stream;
            /// <summary>
            /// Replaced by each answer Exchange decodes. WriteSettings builds its set request from
            /// this block with only the limits and trim changed.
            /// </summary>
            public UsbProbeObject lastBlock;
        }

        /// <summary>
        /// Keyed by serial number. It is concurrent because the UI thread reads Keys and Values
        /// without the lock while Poll adds and removes entries under it.
        /// </summary>
        private readonly ConcurrentDictionary<string, CachedProbeInformation> probes = new ConcurrentDictionary<string, CachedProbeInformation>();
        private readonly List<IButtonRequestObject> buttons = new List<IButtonRequestObject>();
        /// <summary>
        /// Held by Poll, WriteSettings and Dispose, so only one exchange with any probe, or change
        /// to the map, runs at a time.
        /// </summary>
        private readonly object transportLock = new object();
        private IMSDataSourceHost host;
        private DeviceList devices;
        private System.Threading.Timer pollTimer;
        private ButtonRequestObject configureButton;
        private int probeType;

        /// <summary>
        /// The form of a serial number the name cache is keyed by: its letters and digits only.
        /// </summary>
        internal static string MakeCleanKeyForMap(string serialNo)
        {
            // Keeps letters and digits only; for example "AB-12 34" becomes "AB1234". Two serials
            // that differ only in other characters therefore share one cached title.
            return new string(serialNo.Where(char.IsLetterOrDigit).ToArray());
        }

        #region IMSDataSource Members

        public IList<IButtonRequestObject> Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// When true, Poll still talks to every probe and still detects removals, but sends no
        /// readings.
        /// </summary>
        public bool InhibitReadings { get; set; }

        public string Name
        {
            get { return VersionHolder.Name; }
        }

        public IList<IOptionsPage> OptionsPages
        {
            // A new empty list on every call: this source has no options pages, file types,
            // previews or documents.
            get { return new List<IOptionsPage>(); }
        }

        public IList<SupportedFileTypes> supportedFileTypes
        {
            get { return new List<SupportedFileTypes>(); }
        }

        public Version Version
        {
            get { return new Version(VersionHolder.Version); }
        }

        public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
        {
            this.host = host;
            // Must be set before the timer starts, because Poll reads it on every tick.
            devices = OpenDeviceList();
            // The icon is handed over as a PNG stream made by ToStream.
            probeType = host.SignalNewProbeType(VersionHolder.Name, ToStream(Resources.LowCostUSBProbe), 1, false, true, true, true, 125.0m, -40.0m);

            configureButton = new ButtonRequestObject(ConfigureButtonID, Resources.Button_Configuration, false, true, true, "&Configure", "&" + VersionHolder.Name + "|&Settings", true);
            configureButton.ToolTipBodyText = "Configure a USB Probe";
            // Stays disabled until a poll finds at least one probe.
            configureButton.Enabled = false;
            buttons.Add(configureButton);

            // Started last, since its first callback can run at once on a pool thread and uses
            // host, devices and configureButton.
            pollTimer = new System.Threading.Timer(Poll, null, 0, PollPeriod);
            return true;
        }

        public LoadForPreviewReturnType LoadForPreview(string filename)
        {
            return null;
        }

        public void OpenFile(string Filename)
        {
        }

        public bool ShouldOpenBlankDocument()
        {
            return false;
        }

        /// <summary>
        /// Either new state of the configure button runs the configuration.
        /// </summary>
        public void ButtonStateChangeOccured(Guid buttonID, bool newState)
        {
            if (buttonID == ConfigureButtonID)
            {
                ConfigureProbe();
            }
        }

        /// <summary>
        /// Plugging and unplugging are found by polling, so device change messages are ignored.
        /// </summary>
        public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
        {
        }

        /// <summary>
        /// A title, limit or offset edited in the host is written to the probe.
        /// </summary>
        public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
        {
            // A linear search by host ID. For an ID no longer held, such as a probe just removed,
            // nothing is written.
            var cpi = probes.Values.FirstOrDefault(p => p.probeID == probeID);
            if (cpi != null)
            {
                WriteSettings(cpi, probeName, highLimit, lowLimit, offset);
            }
        }

        public void Dispose()
        {
            // pollTimer is set to null before the lock is taken. A callback waiting on the lock
            // then sees null in Poll and returns without touching the streams disposed below.
            if (pollTimer != null)
            {
                pollTimer.Dispose();
                pollTimer = null;
            }
            lock (transportLock)
            {
                // Each stream is disposed and the map emptied; the host is not sent removals here.
                foreach (var cpi in probes.Values)
                {
                    cpi.stream.Dispose();
                }
                probes.Clear();
            }
        }

        #endregion

        #region ISupportTurningOnOff Members

        public string STOODescription
        {
            get { return VersionHolder.Name; }
        }

        public Image STOOImage
        {
            get { return IsTORLANORBuild ? Resources.LowCostUSBProbe_STOO_normal : Resources.LowCostUSBProbe_STOO_normal_THS; }
        }

        public Image STOOWashoutImage
        {
            get { return IsTORLANORBuild ? Resources.LowCostUSBProbe_STOO_washout : Resources.LowCostUSBProbe_STOO_washout_THS; }
        }

        private bool IsTORLANORBuild
        {
            get
            {
                var host3 = host as IMSDataSourceHost3;
                return host3 == null || host3.IsAnTORLANORBuild();
            }
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Configures the probe chosen by serial number (the only one, when just one is connected).
        /// </summary>
        private void ConfigureProbe()
        {
            // Sorted so the chooser lists serials in order. A single probe skips the chooser, and
            // with none nothing happens.
            var serials = probes.Keys.OrderBy(s => s).ToList();
            string serial;
            if (serials.Count == 0)
            {
                return;
            }
            else if (serials.Count == 1)
            {
                serial = serials[0];
            }
            else
            {
                using (var choose = new ChooseAProbe(serials))
                {
                    if (choose.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    serial = choose.SelectedProbe;
                }
            }

            CachedProbeInformation cpi;
            // Poll may have removed the chosen probe while a dialog was open; then nothing is
            // written.
            if (!probes.TryGetValue(serial, out cpi))
            {
                return;
            }
            IMSReadingFormat rf = host.RequestDisplayFormat();
            using (var dialog = new ConfigureUSBProbe(cpi, serial, rf, cpi.probeID, cpi.name))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // A null offset keeps the cached one. The high and low limits are read with
                // .Value, so the dialog must give both. All three dialog values pass through
                // rf.ConvertReading before they are written.
                decimal? offset = dialog.GetOffset();
                WriteSettings(cpi, dialog.GetNewName(),
                    rf.ConvertReading(ProbeTypeClass.TAg, dialog.GetSelectedHighLimit().Value, false, false),
                    rf.ConvertReading(ProbeTypeClass.TAg, dialog.GetSelectedLowLimit().Value, false, false),
                    offset.HasValue ? rf.ConvertReading(ProbeTypeClass.TAg, offset.Value, false, true) : cpi.offset);
                // The host is sent the cached values, which WriteSettings has set from the probe's
                // answer and not from what was typed.
                host.UpdateProbeName(cpi.probeID, cpi.name);
                host.UpdateProbeInformation(cpi.probeID, cpi.highLimit, cpi.lowLimit, cpi.offset, cpi.lastBlock.CalibratedAt);
            }
        }

        /// <summary>
        /// Caches the title and writes the limits and offset to the probe; the cached values are then those the probe
        /// sends back.
        /// </summary>
        private void WriteSettings(CachedProbeInformation cpi, string name, decimal highLimit, decimal lowLimit, decimal offset)
        {
            lock (transportLock)
            {
                // The title is cached and stored before the exchange, so it is kept even when the
                // probe does not answer.
                cpi.name = name;
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(NameCacheKey))
                {
                    key.SetValue(MakeCleanKeyForMap(cpi.serialNumber), name);
                }

                UsbProbeObject settings = cpi.lastBlock;
                settings.Sensor1HighLimit = highLimit;
                settings.Sensor1LowLimit = lowLimit;
                settings.Sensor1Trim = offset;
                // A successful exchange replaces cpi.lastBlock with the reply.
                UsbProbeObject reply = Exchange(cpi, settings.GetSetInformationStructure(true));
                // With no reply, the requested values are cached, so the cache can differ from
                // what the probe holds.
                UsbProbeObject stored = reply ?? settings;
                cpi.highLimit = stored.Sensor1HighLimit;
                cpi.lowLimit = stored.Sensor1LowLimit;
                cpi.offset = stored.Sensor1Trim;
            }
        }

        #endregion

        #region Transport

        private static DeviceList OpenDeviceList()
        {
            return TORLANOR.ThermaDataStudio.UsbDeviceList.Open(typeof(LowCostUSBProbeAddIn), "SimulatedUsbProbe", "SimulatedUsbProbe.SimulatedUsbProbeList");
        }

        /// <summary>
        /// Adds probes newly plugged in, drops those gone and passes each one's reading to the host.
        /// </summary>
        private void Poll(object state)
        {
            lock (transportLock)
            {
                // Set to null by Dispose; a tick that has been waiting on the lock returns here.
                if (pollTimer == null)
                {
                    return;
                }
                // Taken once, so the checks for new and for gone probes use the same list.
                var present = devices.GetHidDevices(VendorID, ProductID).ToList();
                foreach (var device in present)
                {
                    // Matched by device path, not by serial, because a new device's serial is only
                    // known after AddProbe's exchange.
                    if (!probes.Values.Any(p => p.device.DevicePath == device.DevicePath))
                    {
                        AddProbe(device);
                    }
                }
                // Copied because RemoveProbe changes the map during the loop. A probe added just
                // above is read again here in the same poll.
                foreach (var cpi in probes.Values.ToList())
                {
                    // A device that is present but gives no answer is removed just like one
                    // unplugged. If it answers again, it is added anew on a later poll.
                    UsbProbeObject block = present.Any(d => d.DevicePath == cpi.device.DevicePath)
                        ? Exchange(cpi, UsbProbeObject.GetRetrieveInformationStructure()) : null;
                    if (block == null)
                    {
                        RemoveProbe(cpi);
                    }
                    else if (!InhibitReadings)
                    {
                        host.SignalNewReading(block.Sensor1Reading, DateTime.Now, cpi.probeID);
                    }
                }
                // Tracks whether any probe is still connected after this poll.
                configureButton.Enabled = probes.Count > 0;
            }
        }

        private void AddProbe(HidDevice device)
        {
            HidStream stream;
            // A device that cannot be opened is skipped here and tried again on the next poll.
            if (!device.TryOpen(out stream))
            {
                return;
            }
            var cpi = new CachedProbeInformation { device = device, stream = stream };
            UsbProbeObject block = Exchange(cpi, UsbProbeObject.GetRetrieveInformationStructure());
            if (block == null)
            {
                stream.Dispose();
                return;
            }
            cpi.serialNumber = block.SerialNumber;
            cpi.highLimit = block.Sensor1HighLimit;
            cpi.lowLimit = block.Sensor1LowLimit;
            cpi.offset = block.Sensor1Trim;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(NameCacheKey))
            {
                // With no cached title, the serial number itself becomes the title.
                cpi.name = (string)key.GetValue(MakeCleanKeyForMap(cpi.serialNumber), cpi.serialNumber);
            }
            // Registered as the host keeps a probe, "serial:sensor" (its one sensor is 1), so a restored document matches it.
            cpi.probeID = host.SignalProbeAddition(probeType, cpi.serialNumber + ":1", block.CalibratedAt, (int)ProbeTypeClass.TAg);
            // The entry is stored before the host updates, so a configure call from here on can
            // find it.
            probes[cpi.serialNumber] = cpi;
            host.UpdateProbeName(cpi.probeID, cpi.name);
            host.UpdateProbeInformation(cpi.probeID, cpi.highLimit, cpi.lowLimit, cpi.offset, block.CalibratedAt);
        }

        private void RemoveProbe(CachedProbeInformation cpi)
        {
            CachedProbeInformation removed;
            // Removed by serial key; the stream is disposed and the host told even when the key
            // was already gone.
            probes.TryRemove(cpi.serialNumber, out removed);
            cpi.stream.Dispose();
            host.SignalProbeRemoval(cpi.probeID);
        }

        /// <summary>
        /// Sends one 64-byte block (report ID 0 in front) and decodes the block the probe answers with; null when the
        /// probe is gone or does not answer.
        /// </summary>
        private static UsbProbeObject Exchange(CachedProbeInformation cpi, byte[] block)
        {
            try
            {
                // The report is one byte longer, with ID 0 in front; for example a 64-byte block
                // becomes a 65-byte report. From the reply, the first byte is skipped and the next
                // 64 are decoded.
                var report = new byte[block.Length + 1];
                Array.Copy(block, 0, report, 1, block.Length);
                cpi.stream.Write(report);
                byte[] reply = cpi.stream.Read();
                var result = new UsbProbeObject();
                result.SetRetrieveInformationStructure(reply.Skip(1).Take(64).ToArray());
                cpi.lastBlock = result;
                return result;
            }
            catch (IOException)
            {
                return null;
            }
            catch (TimeoutException)
            {
                return null;
            }
        }

        private static MemoryStream ToStream(Image image)
        {
            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            // Rewound so the reader starts at the PNG's first byte; the stream is returned open
            // and is not disposed here.
            stream.Position = 0;
            return stream;
        }

        #endregion
    }
}
