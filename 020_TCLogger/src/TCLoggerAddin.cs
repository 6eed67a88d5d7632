/*
 * Connects a host application to USB thermocouple loggers. InitialiseDataSource builds the ribbon
 * buttons, registers a probe type, starts a one-second timer and starts a background internet
 * check. Each timer tick, and each matching USB arrival or removal, reads the attached loggers'
 * configuration and sets which buttons and lightup flags are enabled. Each button handler and each
 * IProvideLoggers entry point takes the static write lock, opens one logger, runs one operation,
 * then disposes the device before releasing the lock. Reset-style operations then read the
 * configuration back and check it with ComparePackets. InitialiseDataSource must run before
 * Buttons, UnifyUI or any handler is used.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using DataViewerPipelineCommon;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataLogger.Thermocouple;
using TORLANOR.ThermaDataStudio;
// ReSharper disable once RedundantUsingDirective
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Logging;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;
using MSDataSource.AddInViews;
using TCLogger.Properties;
using IOptionsPage = MSDataSource.AddInViews.IOptionsPage;
using IButtonRequestObject = MSDataSource.AddInViews.IButtonRequestObject;

namespace TCLogger
{
    [AddIn("ThermaData® TC Loggers", Description = "ThermaData® TC Loggers", Publisher = "Northwind Sensors", Version = "1.6.6.0")]
    [JetBrains.Annotations.UsedImplicitly]
    public partial class TCLoggerAddin : IMSDataSource, ISupportTurningOnOff, IDisposable, IProvideHelp, IProvideLoggers, ILoggerFunctionality
    {
        /// <summary>
        /// Static, so every instance of the add-in shares it. All code here takes it in write mode
        /// only, so at most one logger conversation runs at a time across the timer thread, the
        /// button handlers and the IProvideLoggers entry points. It uses the default no-recursion
        /// policy, so a thread holding it must release it before calling anything that takes it
        /// again, such as UpdateButtonEnabledForConnectedDevices.
        /// </summary>
        internal static readonly ReaderWriterLockSlim talkingToLoggerLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Built once in InitialiseDataSource, in the order the host receives through Buttons. It
        /// stays null when the host isn't an IMSDataSourceHost2, and ButtonStateChangeOccured reads
        /// it without a null check.
        /// </summary>
        List<IButtonRequestObject> listOfButtons;
        /// <summary>
        /// Holds the PNG streams made for tooltip images, so they stay referenced for the add-in's
        /// lifetime after being handed to a button.
        /// </summary>
        readonly List<MemoryStream> buttonMemoryStreams;

        /// <summary>
        /// Each button field is also an entry in listOfButtons. The fields let
        /// UpdateButtonEnabledForConnectedDevices and UnifyUI reach a button directly, and the null
        /// checks in the refresh cover timer ticks that arrive before the buttons are built.
        /// </summary>
        private ButtonRequestObject buttonGetDataNewDoc;
        private ButtonRequestObject buttonStart;
        private ButtonRequestObject buttonStop;
        private ButtonRequestObject buttonLoggerSettings;
        private ButtonRequestObject buttonStatus;

        private ButtonRequestObject buttonUserDefaults;
        private ButtonRequestObject buttonReadingTrim;
        private  ButtonRequestObject buttonInitialiseForRestart;
        private  ButtonRequestObject buttonInitialiseDefault;
        private  ButtonRequestObject buttonFactoryReset;

        IMSDataSourceHost2 theHost;

        /// <summary>
        /// Written only by the background check thread and read through GetIsConnectedToInternet.
        /// It holds false until the first check finishes.
        /// </summary>
        private bool _isConnectedToInternetCached;
        /// <summary>
        /// The most recent check thread. RunNetworkCheck and the address-change handler test
        /// IsAlive on it, so only one check runs at a time.
        /// </summary>
        private Thread networkCheck;

        /// <summary>
        /// Thread running DoMainGetDataLoop, or null when no loop runs. runningLoop is the flag
        /// that loop polls to decide whether to go round again.
        /// </summary>
        private Thread runningThread;
        private bool runningLoop;

        /// <summary>
        /// Probe type id returned by the host in InitialiseDataSource. GetProbeID registers every
        /// probe under this id.
        /// </summary>
        private int probeType;
        /// <summary>
        /// PNG copy of the probe-type icon handed to the host. Keeping it in a field keeps the
        /// stream referenced after registration.
        /// </summary>
        private MemoryStream tclogger;
        /// <summary>
        /// One-second timer created in InitialiseDataSource and detached and disposed in Dispose.
        /// </summary>
        private System.Timers.Timer theTimer;
        /// <summary>
        /// Null until InitialiseDataSource has run with an IMSDataSourceHost2 host.
        /// </summary>
        public IList<IButtonRequestObject> Buttons => listOfButtons;
        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        public bool InhibitReadings { get => false; set {} }
        public string Name => "ThermaData® TC Loggers";

        IOptionsPage defaultSettingsOptionsPage;
        IOptionsPage loggerInformationOptionsPage;

        /// <summary>
        /// Each read disposes the controls of the pages built by the previous read and builds fresh
        /// ones, so a page object from an earlier read must not be used again. The information page
        /// receives GetIsConnectedToInternet as a delegate, so it reads the cached network flag
        /// whenever it calls it rather than a value fixed here.
        /// </summary>
        public IList<IOptionsPage> OptionsPages
        {
            get {
                if (defaultSettingsOptionsPage != null)
                {
                    defaultSettingsOptionsPage.page.Dispose();
                    defaultSettingsOptionsPage = null;
                }
                if (loggerInformationOptionsPage != null)
                {
                    loggerInformationOptionsPage.page.Dispose();
                    loggerInformationOptionsPage = null;
                }
                defaultSettingsOptionsPage = new OptionsPage(Resources.LoggerProductName + " TC - Default Settings", new Options___Default_Settings(theHost), new Guid("{2DE71358-F0EB-474A-A548-9FED3A365825}"), Resources.LoggerProductName + " TC - Default Settings", new Point(550, 450));
                loggerInformationOptionsPage = new OptionsPage(Resources.LoggerProductName + " TC - Information", new Options___Logger_Information(theHost, GetIsConnectedToInternet), new Guid("{95BFE86F-B26F-491B-AE7B-B906513928E4}"), Resources.LoggerProductName + " TC", new Point(550, 450));
                return new List<IOptionsPage>{ defaultSettingsOptionsPage, loggerInformationOptionsPage };
            }
        }

        public IList<SupportedFileTypes> supportedFileTypes => new List<SupportedFileTypes>();
        public Version Version => new Version("1.6.6.0");

        public LoadForPreviewReturnType LoadForPreview(string filename)
        {
            return null;
        }

        public void OpenFile(string Filename)
        {
        }

        /// <summary>
        /// Mirrors the enabled state of the device buttons for LightUpButtons.
        /// UpdateButtonEnabledForConnectedDevices sets each flag next to the matching button.
        /// </summary>
        readonly LightUpStatus lightup = new LightUpStatus();

        public TCLoggerAddin()
        {
            buttonMemoryStreams = new List<MemoryStream>();
        }

        /// <summary>
        /// Runs on the network-change notification thread. A new check starts only when the
        /// previous one has ended, and RunNetworkCheck repeats that test.
        /// </summary>
        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            if (!networkCheck.IsAlive)
            {
                RunNetworkCheck();
            }
        }
        
        /// <summary>
        /// Acts only on a change to checked. The first button whose Guid matches is unchecked again
        /// and its click handlers run with an empty serial string, so the button behaves like a
        /// momentary press. An unknown Guid does nothing. The Cast needs every list item to be a
        /// ButtonRequestObject, which holds for the ten built in InitialiseDataSource.
        /// </summary>
        public void ButtonStateChangeOccured(Guid buttonID, bool newState)
        {
            if (!newState)
            {
                return;
            }

            foreach (var buttonRequestObject in listOfButtons.Cast<ButtonRequestObject>().Where(bro => bro.Guid == buttonID))
            {
                buttonRequestObject.IsChecked = false;
                buttonRequestObject.OnClick(new LoggerSerialEventArgs(string.Empty));
                break;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases only the timer. OneSecondTicks is detached before disposal, and the field is
        /// nulled so a second Dispose call finds nothing to do.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (theTimer != null)
                {
                    // ReSharper disable once DelegateSubtraction
                    theTimer.Elapsed -= OneSecondTicks;
                    theTimer.Dispose();
                    theTimer = null;
                }
            }
        }

        /// <summary>
        /// Sources of attached devices; InitialiseDataSource adds one HIDPortWrapper.
        /// ConnectedDevices concatenates their lists, and Connect asks them in this order.
        /// </summary>
        readonly List<IProvideListOfConnectedDevices> listOfConnectableDeviceProviders = new List<IProvideListOfConnectedDevices>();

        /// <summary>
        /// Handles a forwarded device-change window message for arrival and removal-complete
        /// events. It reads the broadcast header first and reinterprets lParam as a
        /// device-interface record only when the header says it is one, since other broadcast kinds
        /// have a different layout. The interface name is decoded as UTF-16 and lower-cased so the
        /// prefix test ignores case. Only matching interfaces trigger an immediate refresh instead
        /// of waiting for the next tick.
        /// </summary>
        public void DeviceChange(nint hWnd, nint valueLParam, int msg, IntPtr valueWParam)
        {
            if (valueWParam == NativeMethods.DBT_DEVICEARRIVAL)
            {
                var hdr = (NativeMethods.DEV_BROADCAST_HDR) Marshal.PtrToStructure(valueLParam, typeof(NativeMethods.DEV_BROADCAST_HDR));
            
                if (hdr.dbch_DeviceType == NativeMethods.DBT_DEVTYP_DEVICEINTERFACE)
                {
                    var test = (NativeMethods.DEV_BROADCAST_DEVICEINTERFACE1)Marshal.PtrToStructure(valueLParam, typeof(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE1));
                    string deviceName = Encoding.Unicode.GetString(test.dbcc_name);
// ReSharper disable once StringLiteralTypo
                    if (deviceName.ToLowerInvariant().Contains(@"\\?\usb#vid_0483&pid_a07b"))
                    {
                        UpdateButtonEnabledForConnectedDevices();
                    }
                }
            }

            // Same test as the arrival branch, so unplugging a matching logger updates its buttons
            // without waiting for the timer.
            if (valueWParam == NativeMethods.DBT_DEVICEREMOVECOMPLETE)
            {
                var hdr = (NativeMethods.DEV_BROADCAST_HDR) Marshal.PtrToStructure(valueLParam, typeof(NativeMethods.DEV_BROADCAST_HDR));
            
                if (hdr.dbch_DeviceType == NativeMethods.DBT_DEVTYP_DEVICEINTERFACE)
                {
                    var test = (NativeMethods.DEV_BROADCAST_DEVICEINTERFACE1)Marshal.PtrToStructure(valueLParam, typeof(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE1));
                    string deviceName = Encoding.Unicode.GetString(test.dbcc_name);
// ReSharper disable once StringLiteralTypo
                    if (deviceName.ToLowerInvariant().Contains(@"\\?\usb#vid_0483&pid_a07b"))
                    {
                        UpdateButtonEnabledForConnectedDevices();
                    }
                }
            }
        }

        /// <summary>
        /// Opens every attached logger and sets button Enabled and lightup flags from what it
        /// reads. With no logger attached, every flag ends false. With several, connected becomes
        /// true if any is present, but canStart, canStop, hasReset and hasLogs come from the last
        /// device whose configuration was read. For example, with two loggers where the second
        /// reports not stoppable but startable, Stop ends disabled and Start enabled.
        /// </summary>
        private void UpdateButtonEnabledForConnectedDevices()
        {
            var connected = false;

            var canStart = false;
            var canStop = false;

            var hasLogs = false;
            var hasReset = false;

            // A 10 ms try keeps a timer tick from blocking behind a long user operation. If the
            // lock is busy, the whole refresh is skipped and buttons keep their previous state
            // until a later tick gets the lock.
            if (talkingToLoggerLock.TryEnterWriteLock(TimeSpan.FromMilliseconds(10)))
            {
                try
                {
                    foreach (var value in ConnectedDevices)
                    {
                        // Each device is opened and disposed inside the loop, so none stays open
                        // between ticks.
                        using (var device = Connect(value))
                        {
                            connected = true;
                            var config = TCLoggerOperations.GetConfiguration(device);
                            if (config != null)
                            {
                                canStop = config.Status.IsStoppable();
                                canStart = config.Status.IsStartable();
                                hasReset = config.Status.IsResettable();
                                // Download is offered only when the logger reports at least one
                                // valid reading.
                                hasLogs = config.NumberOfReadingsValid > 0;
                            }
                        }
                    }
                }
                finally
                {
                    talkingToLoggerLock.ExitWriteLock();
                }

                // Runs after the lock is released, because only the device exchange needs it.
                // These assignments happen only on ticks that obtained the lock.
                lightup.Start = canStart;
                if (buttonStart != null)
                {
                    buttonStart.Enabled = canStart;
                }
                lightup.Stop = canStop;
                if (buttonStop != null)
                {
                    buttonStop.Enabled = canStop;
                }

                lightup.DownloadLogger = hasLogs;
                if (buttonGetDataNewDoc != null)
                {
                    buttonGetDataNewDoc.Enabled = hasLogs;
                }

                // Settings, status and reading trim need only an attached logger, not any
                // particular logging state.
                lightup.LoggerSettings = connected;
                if (buttonLoggerSettings != null)
                {
                    buttonLoggerSettings.Enabled = connected;
                }

                lightup.Status = connected;
                if (buttonStatus != null)
                {
                    buttonStatus.Enabled = connected;
                }

                lightup.ReadingTrim = connected;
                if (buttonReadingTrim != null)
                {
                    buttonReadingTrim.Enabled = connected;
                }

                // All three initialise and reset actions follow the same resettable status flag.
                lightup.InitialiseExisting = hasReset;
                if (buttonInitialiseForRestart != null)
                {
                    buttonInitialiseForRestart.Enabled = hasReset;
                }

                lightup.InitialiseDefaults = hasReset;
                if (buttonInitialiseDefault != null)
                {
                    buttonInitialiseDefault.Enabled = hasReset;
                }

                lightup.FactoryReset = hasReset;
                if (buttonFactoryReset != null)
                {
                    buttonFactoryReset.Enabled = hasReset;
                }
            }
        }

        /// <summary>
        /// Creates a host button request and fills in its images and tooltip text. A null button
        /// image throws ArgumentNullException. A tooltip image, when given, is encoded into a new
        /// PNG stream kept in buttonMemoryStreams. The button image is written into the request's
        /// own Icon stream, which is truncated first so no old bytes remain past the new image. If
        /// the request has no Icon stream, the image is not stored.
        /// </summary>
        private ButtonRequestObject GetButton(Image buttonImage, Guid buttonGuid, string buttonText, string buttonCategory, bool visible, string prompt, string toolTipTitle, Image toolTipImage, string toolTipMainText, bool needsToChooseSerialNumber = true)
        {
            if (buttonImage == null)
            {
                throw new ArgumentNullException(nameof(buttonImage));
            }
            var retval = new ButtonRequestObject(buttonGuid, buttonImage, false, true, true, buttonText, buttonCategory, visible, prompt, needsToChooseSerialNumber);
            if (toolTipImage != null)
            {
                var toolTipBodyMemoryStream = new MemoryStream();
                toolTipImage.Save(toolTipBodyMemoryStream, ImageFormat.Png);
                buttonMemoryStreams.Add(toolTipBodyMemoryStream);
                retval.ToolTipBodyImage = toolTipBodyMemoryStream;

            }
            if (retval.Icon != null)
            {
                retval.Icon.SetLength(0);
                buttonImage.Save(retval.Icon, ImageFormat.Png);
            }
            retval.ToolTipHeaderText = toolTipTitle;
            retval.ToolTipBodyText = toolTipMainText;
            return retval;
        }

        /// <summary>
        /// Rebuilt on every read by concatenating each provider's current list, and an empty list
        /// means no logger is attached. PromptAndOpenDevice takes one read and works from it, so
        /// the count and the index it uses come from the same list.
        /// </summary>
        IList<IDeviceAvailableToConnect> ConnectedDevices
        {
            get {
                var retVal = new List<IDeviceAvailableToConnect>();
                foreach (var deviceProvider in listOfConnectableDeviceProviders)
                {
                    retVal.AddRange(deviceProvider.ConnectedDevices);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Asks each provider in turn to open the device and returns the first non-null result.
        /// Select is lazy, so providers after a successful one are not asked. Returns null when no
        /// provider opens it.
        /// </summary>
        private IConnectedDevice Connect(IDeviceAvailableToConnect value)
        {
            
            return listOfConnectableDeviceProviders.Select(deviceProvider => deviceProvider.OpenDevice(value)).FirstOrDefault(cd => cd != null);
        }

        /// <summary>
        /// Attaches the add-in to a host and returns whether that worked. A host lacking
        /// ITellYouWhichTargetAudience throws. The timer and device provider are set up before the
        /// host type is checked, so they exist even when false is returned. Only an
        /// IMSDataSourceHost2 host gets the buttons, the probe type and the network watch; any
        /// other host yields false.
        /// </summary>
        public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
        {
            if (!(host is ITellYouWhichTargetAudience))
            {
                throw new ArgumentOutOfRangeException("host doesn't implement ITellYouWhichTargetAudience");
            }

            // A host that can log diagnostics becomes the error logger of the thermocouple logger
            // library through its static LogManager.
            if (host is IDiagnosticsLogger d)
            {
                TORLANOR.ThermaDataLogger.Thermocouple.LogManager.ErrorLogger = d;
            }
            
            // Runs before any Resources string is read below, so every button label and the probe
            // type name are looked up after the replacement.
            ResourceManagerEx.ReplaceResourceManager(typeof(Resources), (ITellYouWhichTargetAudience)host);
            // Elapsed is raised on a thread-pool thread once a second (AutoReset is true), and the
            // timer runs from EndInit onward. Ticks can therefore arrive before the buttons exist,
            // and the null checks in the refresh cover that.
            theTimer = new System.Timers.Timer();
            theTimer.BeginInit();
#pragma warning disable S2930 // "IDisposable" objects should be disposed
            theTimer.Elapsed += OneSecondTicks;
#pragma warning restore S2930 // "IDisposable" objects should be disposed
            theTimer.Interval = 1000.0;
            theTimer.AutoReset = true;
            theTimer.Enabled = true;
            theTimer.EndInit();
            listOfConnectableDeviceProviders.Add(new HIDPortWrapper());

            if  (host is IMSDataSourceHost2 dataSourceHost2 )
            {
                theHost = dataSourceHost2;

                buttonGetDataNewDoc = GetButton(Resources.TCLogger_GetData, new Guid("{1F602350-FEAD-4155-AD38-7064FD15698C}"), "&New Document", "&" + Resources.LoggerProductName + " TC|&Download", true, Resources.From, "Get Data", null, "Downloads data from the logger and opens it in a new document");

                buttonStart = GetButton(Resources.TCLogger_start, new Guid("{D92962C4-9524-4852-8A8E-BF1A2361FD5B}"), Resources.StartMenu, Resources.ControlCategoryString, true, Resources.ThisStart, "Start Logger", null, "Starts the Logger");
                buttonStop = GetButton(Resources.TCLogger_Stop, new Guid("{4D4693DE-CAA2-490B-8DC9-14552763DFFE}"), Resources.SR___atStop, Resources.ControlCategoryString, true, Resources.SR___stop,"Stop Logger", null, "Stops the logger.");
                buttonLoggerSettings = GetButton(Resources.TCLogger_settings, new Guid("{35EFF16E-490E-40FD-92A9-8F8961BFA3D9}"), Resources.LoggerSettings, Resources.ControlCategoryString, true, Resources.ManageSettings,"Manage Logger Settings", null, "Allows you to configure the logger, including\n* Logging Interval\n* Transmission Interval\n* Whether the logger wraps round\n* Alarm Limits");
                buttonStatus = GetButton(Resources.TCLogger_status, new Guid("{48F41209-5C85-4704-B777-EF91B78C423B}"), Resources.StatusMenu, Resources.ControlCategoryString, true, Resources.GetStatus, "Logger Status", null, "Retrieves the status of the logger");
                // The only button passing needsToChooseSerialNumber as false: its handler opens
                // the defaults form without touching a logger.
                buttonUserDefaults = GetButton(Resources.TCLogger_configuration_user, new Guid("{2904659E-277D-420D-BD73-1300A81CEDD2}"), "&Configure", "&" + Resources.LoggerProductName + " TC|&Defaults", true, "Configure Defaults", "Configure Defaults", null, "Allows the setting up, and changing of default settings to send to the logger.", false);
                buttonReadingTrim = GetButton(Resources.TCLogger_ReadingTrim, new Guid("{05EB1226-1927-4AB5-A207-AAD716966E19}"), Resources.ThisReadingTrim, Resources.ControlCategoryString, true, Resources.ConfigureReadingTrim, "Reading Trim", null, "Configures the Reading Trim of the logger.\n\nThis gives one the opportunity to add an offset to the reading to correct any known inaccuracies.");
                buttonFactoryReset = GetButton(Resources.TCLogger_factoryreset, new Guid("{BF7609F2-156D-4EF3-B218-FBA5F0B194D2}"), Resources.ThisFactoryReset, Resources.ControlCategoryString, true, Resources.InitialiseDataSource, "Factory Reset", null, "Returns the logger to its factory settings, removing any stored password.");
                buttonInitialiseForRestart = GetButton(Resources.TCLogger_InitExisting, new Guid("{40B82CBB-3754-408F-AC32-E5DE3E96C06D}"), Resources.ExistingSettings, Resources.ControlCategoryString, true, Resources.Restart, "Initialise for Restart", null, "Re-initialises a logger to start again with its current settings.");
                buttonInitialiseDefault = GetButton(Resources.TCLogger_InitDefault, new Guid("{DA191FF5-EBEA-474A-A98F-110DE2D7C00A}"), Resources.DefaultSettings, Resources.ControlCategoryString, true, Resources.InitialiseDefaults, "Initialise with defaults", null, "Initialises a logger with its default settings.\n\nYou will be prompted as to whether to use\n\n* Factory Defaults\n\n* User Defaults\n\n* Application Defaults");

                // This order is the order exposed to the host through Buttons.
                listOfButtons = new List<IButtonRequestObject>
                {
                    buttonGetDataNewDoc,
                    buttonStart,
                    buttonStop,
                    buttonLoggerSettings,
                    buttonStatus,
                    buttonReadingTrim,            
                    buttonFactoryReset,
                    buttonInitialiseForRestart,
                    buttonInitialiseDefault,
                    buttonUserDefaults
                };
                // Every logger-dependent button starts disabled until a refresh finds a logger.
                // buttonUserDefaults keeps its created state because it needs no device.
                buttonGetDataNewDoc.Enabled = false;

                buttonStart.Enabled = false;
                buttonStop.Enabled = false;
                buttonLoggerSettings.Enabled = false;
                buttonStatus.Enabled = false;
                buttonReadingTrim.Enabled = false;
                buttonFactoryReset.Enabled = false;
                buttonInitialiseForRestart.Enabled = false;
                buttonInitialiseDefault.Enabled = false;

                // Every handler wired here except buttonUserDefaults_Click takes the shared write
                // lock itself.
                buttonStart.Click += _Start_click;
                buttonStop.Click += _Stop_click;
                buttonLoggerSettings.Click += LoggerSettings_click;
                buttonStatus.Click += Status_click;
                buttonReadingTrim.Click += buttonReadingTrim_Click;
                buttonFactoryReset.Click += FactoryReset_click;
                buttonInitialiseForRestart.Click += InitialiseForRestart_click;
                buttonInitialiseDefault.Click += InitialiseDefault_click;
                buttonUserDefaults.Click += buttonUserDefaults_Click;
                buttonGetDataNewDoc.Click += buttonGetDataNewDoc_Click;

                tclogger = new MemoryStream();
                Resources.tclogger.Save(tclogger, ImageFormat.Png);
                // The icon stream is filled before the host receives it. The two decimal limits
                // evaluate to 1372.0 and -100.0, and the returned id is kept in probeType.
                probeType = theHost.SignalNewProbeType(Resources.LoggerProductName + " TC Input Type", tclogger, 1, false, false, false, false, 13720.0m / 10, -1000.0m / 10);


                // The first check starts right away. Later address changes start a new check only
                // if none is running.
                NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
                RunNetworkCheck();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts NetworkCheck_DoWork on a new thread unless the previous one is still running.
        /// IsBackground is true, so the check does not keep the process alive at exit.
        /// </summary>
        private void RunNetworkCheck()
        {
            if (networkCheck != null && networkCheck.IsAlive)
            {
                return;
            }
            networkCheck = new Thread(NetworkCheck_DoWork) { IsBackground = true };
            networkCheck.Start();
        }

        /// <summary>
        /// Waits 200 ms, then asks WinINet whether a connection exists. Any exception counts as not
        /// connected, and the outcome overwrites the cached flag.
        /// </summary>
        private void NetworkCheck_DoWork()
        {
            Thread.Sleep(200);
            var isConnected = false;
            try
            {
                isConnected = NativeMethods.InternetGetConnectedState(out _, 0);
                // The reachability check against the configured address runs only when the
                // connected-state call reports a connection.
                if (isConnected)
                {
                    isConnected = NativeMethods.InternetCheckConnection(Settings.Default.ConnectivityCheckUrl, 1, 0);
                }
                
            }
            catch
            {
                isConnected = false;
            }
            _isConnectedToInternetCached = isConnected;
        }

        /// <summary>
        /// Returns the last finished result without blocking; before the first check completes, it
        /// returns false.
        /// </summary>
        private bool GetIsConnectedToInternet()
        {
            return _isConnectedToInternetCached;
        }

        /// <summary>
        /// Works as a toggle. The first call starts DoMainGetDataLoop on a new foreground thread.
        /// The next call clears runningLoop and uses Join to wait for the current iteration,
        /// including its lock and transfer, to finish before dropping the thread.
        /// </summary>
        private void buttonGetDataNewDocLoop_Click(object sender, LoggerSerialEventArgs e)
        {
            if (runningThread == null)
            {
                runningLoop = true;
                runningThread = new Thread(DoMainGetDataLoop);
                runningThread.Start();
            }
            else
            {
                runningLoop = false;
                runningThread.Join();
                runningThread = null;
            }
        }

        /// <summary>
        /// Repeats until runningLoop is cleared; the flag is checked only between iterations. Each
        /// pass takes the shared write lock, opens a logger through PromptAndOpenDevice, reads its
        /// configuration and calls GetData. It then releases the device and the lock, so other
        /// operations can run between passes.
        /// </summary>
        private void DoMainGetDataLoop()
        {
            while (runningLoop)
            {
                talkingToLoggerLock.EnterWriteLock();
                try
                {  
                    using (var logger = PromptAndOpenDevice())
                    {
                        var config = TCLoggerOperations.GetConfiguration(logger);

                        TCLoggerOperations.GetData(logger, null, null);
                    }                    
                }
                finally
                {
                    talkingToLoggerLock.ExitWriteLock();
                }
            }
        }

        // ReSharper disable once IdentifierTypo
        private void OneSecondTicks(object sender, ElapsedEventArgs e)
        {
            // Called once a second on a timer thread. Overlapping ticks do not queue behind each
            // other, because the refresh gives up after 10 ms waiting for the lock.
            UpdateButtonEnabledForConnectedDevices();
        }

        /// <summary>
        /// Returns null when no logger is attached and opens the only logger directly, without a
        /// dialog. With several loggers it shows a selection dialog owned by the host window and
        /// returns null on anything but OK. Every caller holds the write lock, so timer refreshes
        /// are skipped while the dialog is open.
        /// </summary>
        private IConnectedDevice PromptAndOpenDevice()
        {
            var connectedDevices = ConnectedDevices;
            if (connectedDevices.Count == 0)
            {
                return null;
            }
            if (connectedDevices.Count == 1)
            {
                return Connect(connectedDevices[0]);
            }
            
            using (var loggerToConnectTo = new SelectLoggerToConnectTo(connectedDevices))
            {
                var showDialog = loggerToConnectTo.ShowDialog(new Win32WindowWrapper(theHost.GetHandle()));
                if (showDialog == DialogResult.OK)
                {
                    return Connect(loggerToConnectTo.SelectedLogger);
                }

                return null;
            }    
        }


        /// <summary>
        /// Runs the download inside the shared lock. The finally block calls UpdateProgress(false,
        /// 0, 0) on every exit path, including an exception, before releasing the lock.
        /// </summary>
        private void buttonGetDataNewDoc_Click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {  
                using (var logger = PromptAndOpenDevice())
                {
                    DownloadLogger(logger);
                }
            }
            finally
            {
                theHost.UpdateProgress(false, 0, 0);
                talkingToLoggerLock.ExitWriteLock();
            }
        }
        
        static string GenerateDefaultFilename(ConfigPacket value)
        {
            if (value.LogStartTime == null)
            {
                return string.Empty;
            }
            var dateFormat = @"dd-MM-yyy";
            if (TimeServices.GetTimeFormat() ==  TimeServices.TimeChoices.MonthDayYear)
            {
                dateFormat = @"MM-dd-yyy";
            }

            var toReturn = new StringBuilder();
            toReturn.Append(CleanDeviceName(value.DeviceName));
            toReturn.Append(@"(");
            toReturn.Append(value.LogStartTime.Value.ToString(dateFormat));
            toReturn.Append(@"@");
            toReturn.Append(value.LogStartTime.Value.ToString(@"HH mm"));
            if (TimeServices.GetTimeFormat() == TimeServices.TimeChoices.DayMonthYear)
            {
                toReturn.Append(@"(d-m-y)");
            }
            else
            {
                toReturn.Append(@"(m-d-y)");
            }           
            toReturn.Append(@").msdb");

            return toReturn.ToString();
        }

        /// <summary>
        /// Copies the name one character at a time and replaces each character that
        /// Path.GetInvalidFileNameChars reports with '!'. The length is unchanged: "a:b" becomes
        /// "a!b", and an empty name gives an empty string.
        /// </summary>
        internal static string CleanDeviceName(string name)
        {
            var buildResult = new StringBuilder();
            var invalidFileNameChars = Path.GetInvalidFileNameChars();
            foreach (var testChar in name)
            {
                if (invalidFileNameChars.Contains(testChar))
                {
                    buildResult.Append(@"!");
                }
                else
                {
                    buildResult.Append(testChar);
                }
            }
            return buildResult.ToString();
        }

        /// <summary>
        /// Needs no logger and does not take the shared lock.
        /// </summary>
        private void buttonUserDefaults_Click(object sender, LoggerSerialEventArgs e)
        {
            using (var defaultsForm = new DefaultsDisplayForm(theHost))
            {
                defaultsForm.ShowDialog(new Win32WindowWrapper(theHost.GetHandle()));
            }
        }

        /// <summary>
        /// Re-initialises a logger with a default the user chooses. Host units are read fresh and
        /// passed, with the logger's input type, to the dialog and to SanitiseLoggerSettings.
        /// Cancelling the dialog changes nothing. When the logger holds readings, a Yes/No warning
        /// with No as the default must be accepted first; an empty logger skips it. Both paths
        /// reset, send the settings, read the configuration back, and report success only when
        /// ComparePackets finds a match.
        /// </summary>
        private void InitialiseDefaults(IConnectedDevice o)
        {
            var existingConfig = TCLoggerOperations.GetConfiguration(o);

            var currentUnits = TCLoggerOperations.MapUnits(theHost.RequestDisplayFormat().UnitsAsEnum);
            using (var defaultUseDialog = new SelectDefaultToUse(currentUnits, existingConfig.LoggerInputType))
            {
                if (defaultUseDialog.ShowDialog(new Win32WindowWrapper(theHost.GetHandle())) == DialogResult.OK)
                {
                    var newSettings = new SanitiseLoggerSettings(defaultUseDialog.SelectedDefault, currentUnits, existingConfig.LoggerInputType);
                    
                    if (existingConfig.NumberOfReadingsValid > 0)
                    {
                        var stringToShow = new StringBuilder();
                        stringToShow.Append(@"To initialise logger #");
                        stringToShow.Append(existingConfig.SerialNumber);
                        stringToShow.AppendLine(@", the existing memory must be cleared.");
                        stringToShow.AppendLine(string.Empty);
                        // The termination line is added only when the current status isn't
                        // startable.
                        if (!TCLoggerStatusExtensions.IsStartable(existingConfig.Status))
                        {
                            stringToShow.AppendLine(@"* The logging currently taking place will be terminated.");
                        }
                        stringToShow.AppendLine(@"* The data stored in the logger will be erased.");
                        stringToShow.AppendLine(string.Empty);
                        stringToShow.Append("Do you wish to continue?");

                        var result = RtlAwareMessageBox.Show(stringToShow.ToString(), @"Initialise Loggers", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                        if (result == DialogResult.Yes)
                        {
                            // Reset comes before SendSettings, so the new settings land on a
                            // cleared logger. The read-back afterwards checks what the logger
                            // stored rather than what was sent.
                            TCLoggerOperations.Reset(o);

                            TCLoggerOperations.SendSettings(newSettings, o, false, currentUnits, TCLoggerOperations.Map(TimeServices.GetTimeDisplayFormat()), TCLoggerOperations.Map(TimeServices.GetTimeFormat()), null);

                            var configReturned = TCLoggerOperations.GetConfiguration(o);

                            if (ComparePackets(configReturned, newSettings))
                            {
                                RtlAwareMessageBox.Show(Resources.SuccessfullyReinitialised, Resources.InitialisedOK);
                            }
                            else
                            {
                                RtlAwareMessageBox.Show(@"Failed To Reinitialise the logger", @"Initialisation Failed");
                            }
                        }
                    }
                    else
                    {
                        TCLoggerOperations.Reset(o);

                        TCLoggerOperations.SendSettings(newSettings, o, false, currentUnits, TCLoggerOperations.Map(TimeServices.GetTimeDisplayFormat()), TCLoggerOperations.Map(TimeServices.GetTimeFormat()), null);

                        var configReturned = TCLoggerOperations.GetConfiguration(o);

                        if (ComparePackets(configReturned, newSettings))
                        {
                            RtlAwareMessageBox.Show(Resources.SuccessfullyReinitialised, Resources.InitialisedOK);
                        }
                        else
                        {
                            RtlAwareMessageBox.Show(@"Failed To Reinitialise the logger", @"Initialisation Failed");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the other click handlers: hold the write lock for the whole dialog and
        /// device sequence, open a logger through PromptAndOpenDevice, skip the work when it
        /// returns null, and dispose the device before releasing the lock.
        /// </summary>
        private void InitialiseDefault_click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                using (var logger = PromptAndOpenDevice())
                {
                    if (logger != null)
                    {
                        InitialiseDefaults(logger);
                    }
                }
            }
            finally
            {
                talkingToLoggerLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Restarts a logger with its own current settings. It applies the same confirmation rule
        /// as InitialiseDefaults when readings exist, and no result check follows.
        /// </summary>
        private void InitialiseExisting(IConnectedDevice o)
        {
            var existingConfig = TCLoggerOperations.GetConfiguration(o);
            

            if (existingConfig.NumberOfReadingsValid > 0)
            {
                var stringToShow = new StringBuilder();
                stringToShow.Append(@"To initialise logger #");
                stringToShow.Append(existingConfig.SerialNumber);
                stringToShow.AppendLine(@", the existing memory must be cleared.");
                stringToShow.AppendLine(string.Empty);
                if (!TCLoggerStatusExtensions.IsStartable(existingConfig.Status))
                {
                    stringToShow.AppendLine(@"* The logging currently taking place will be terminated.");
                }
                stringToShow.AppendLine(@"* The data stored in the logger will be erased.");
                stringToShow.AppendLine(string.Empty);
                stringToShow.Append("Do you wish to continue?");

                var result = RtlAwareMessageBox.Show(stringToShow.ToString(), @"Initialise Logger", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                
                if (result == DialogResult.Yes)
                {
                    // Read before Reset, so the packet written back holds the settings that were
                    // in force before clearing.
                    var packetToUse = TCLoggerOperations.GetConfiguration(o);

                    TCLoggerOperations.Reset(o);
                    TCLoggerOperations.InitializeExisting(o, packetToUse);

                }
            }
            else
            {
                var packetToUse = TCLoggerOperations.GetConfiguration(o);
                TCLoggerOperations.Reset(o);
                TCLoggerOperations.InitializeExisting(o, packetToUse);

            }
        }

        private void InitialiseForRestart_click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                using (var logger = PromptAndOpenDevice())
                {
                    if (logger != null)
                    {
                        InitialiseExisting(logger);
                    }
                }
            }
            finally
            {
                talkingToLoggerLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Factory-resets a logger, with the same confirmation rule as the initialise actions. The
        /// read-back is compared with the factory defaults for the host units and the logger's
        /// original input type. A match shows a success message; a mismatch shows nothing.
        /// </summary>
        private void FactoryReset(IConnectedDevice o)
        {
            var existingConfig = TCLoggerOperations.GetConfiguration(o);

            // This statement *looks* obvious, but the unit system used by the software is not advertised to
            // the add-in at start up in this version. So we must check it with the host every time.
            var hostUnits = TCLoggerOperations.MapUnits(theHost.RequestDisplayFormat().UnitsAsEnum);

            if (existingConfig.NumberOfReadingsValid > 0)
            {
                var stringToShow = new StringBuilder();
                stringToShow.Append(@"To factory reset logger #");
                stringToShow.Append(existingConfig.SerialNumber);
                stringToShow.AppendLine(@", the existing memory must be cleared.");
                stringToShow.AppendLine(string.Empty);
                if (!TCLoggerStatusExtensions.IsStartable(existingConfig.Status))
                {
                    stringToShow.AppendLine(@"* The logging currently taking place will be terminated.");
                }
                stringToShow.AppendLine(@"* The data stored in the logger will be erased.");
                stringToShow.AppendLine(string.Empty);
                stringToShow.Append("Do you wish to continue?");

                var result = RtlAwareMessageBox.Show(stringToShow.ToString(), @"Factory Reset", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                
                if (result == DialogResult.Yes)
                {
                    TCLoggerOperations.FactoryReset(o, hostUnits);

                    var configReturned = TCLoggerOperations.GetConfiguration(o);
                    
                    if (ComparePackets(configReturned, DefaultsManager.GetFactoryDefaults(hostUnits, existingConfig.LoggerInputType)))
                    {
                        RtlAwareMessageBox.Show(Resources.SuccessfullyFactoryReset, Resources.FactoryResetTitle);
                    }
                }
            }
            else
            {
                TCLoggerOperations.FactoryReset(o, hostUnits);

                var configReturned = TCLoggerOperations.GetConfiguration(o);

                if (ComparePackets(configReturned, DefaultsManager.GetFactoryDefaults(hostUnits, existingConfig.LoggerInputType)))
                {
                    RtlAwareMessageBox.Show(Resources.SuccessfullyFactoryReset, Resources.FactoryResetTitle);
                }
            }
        }

        private void FactoryReset_click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                using (var logger = PromptAndOpenDevice())
                {
                    if (logger != null)
                    {
                        FactoryReset(logger);
                    }
                }
            }
            finally
            {
                talkingToLoggerLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns true when the read-back configuration matches the settings sent, stopping at the
        /// first difference. Alarm limits are compared only where the settings enable that alarm,
        /// so a disabled alarm's limit may differ. Durations are compared as whole seconds after
        /// casting TotalSeconds to ushort, which drops any fraction: a start delay of 90.7 s
        /// matches a stored 90. Start and stop times pass when they are within a second of each
        /// other or when either is null.
        /// </summary>
        private bool ComparePackets(ConfigPacket configR, ILoggerSettings loggerSettings)
        {
            if (configR.DeviceName != loggerSettings.DeviceName)
            {
                return false;
            }
            if ((loggerSettings.Input1HighAlarmEnabled) && (!configR.Input1HighAlarm.Equals(loggerSettings.Input1HighLimit)))
            {
                return false;
            }
            if ((loggerSettings.Input1LowAlarmEnabled) && (!configR.Input1LowAlarm.Equals(loggerSettings.Input1LowLimit)))
            {
                return false;
            }
            if ((loggerSettings.Input2HighAlarmEnabled) && (!configR.Input2HighAlarm.Equals(loggerSettings.Input2HighLimit)))
            {
                return false;
            }
            if ((loggerSettings.Input2LowAlarmEnabled) && (!configR.Input2LowAlarm.Equals(loggerSettings.Input2LowLimit)))
            {
                return false;
            }
            if (configR.LogIntervalInSeconds != (ushort)loggerSettings.IntervalBetweenReadings.TotalSeconds)
            {
                return false;
            }
            if (AreNotWithinASecond(configR.LogStartsAutomaticallyAt, loggerSettings.LogStartsAutomaticallyAt))
            {
                return false;
            }
            if (AreNotWithinASecond(configR.LogStopsAutomaticallyAt, loggerSettings.LogStopsAutomaticallyAt))
            {
                return false;
            }
            if (configR.NumberOfInputsValid != loggerSettings.NumberOfInputs)
            {
            
                return false;
            }
            if (configR.StartDelayInSeconds != (ushort)loggerSettings.StartDelay.TotalSeconds)
            {
                return false;
            }
            // Modes are matched loosely on the start side; see CheckForStartStopEquivalence.
            if (!CheckForStartStopEquivalence(configR.StartStopMode, loggerSettings.StartStopMode))
            {
                return false;
            }
            if (configR.Input1TotalLogAlarmDelayInSeconds != (ushort)loggerSettings.ThisLogAlarmDelayInput1.TotalSeconds)
            {
            
                return false;
            }
            if (configR.Input2TotalLogAlarmDelayInSeconds != (ushort)loggerSettings.ThisLogAlarmDelayInput2.TotalSeconds)
            {
            
                return false;
            }
            if (configR.Input1ThisTimeAlarmDelayInSeconds != (ushort)loggerSettings.ThisTimeAlarmDelayInput1.TotalSeconds)
            {
            
                return false;
            }
            if (configR.Input2ThisTimeAlarmDelayInSeconds != (ushort)loggerSettings.ThisTimeAlarmDelayInput2.TotalSeconds)
            {
            
                return false;
            }
            if (configR.Input1HighAlarmsEnabled != loggerSettings.Input1HighAlarmEnabled)
            {
            
                return false;
            }
            if (configR.Input1LowAlarmsEnabled != loggerSettings.Input1LowAlarmEnabled)
            {
            
                return false;
            }
            if (configR.Input2HighAlarmsEnabled != loggerSettings.Input2HighAlarmEnabled)
            {
            
                return false;
            }
            if (configR.Input2LowAlarmsEnabled != loggerSettings.Input2LowAlarmEnabled)
            {
            
                return false;
            }
            if (configR.NumberOfReadingsToStopAfter != loggerSettings.StopAfterXReadings)
            {
            
                return false;
            }

            return true;
        }

        /// <summary>
        /// Two modes match when their stop parts are identical and their start parts are equal or
        /// are the same start kind with or without the stop-on-alarm-once variant. Example: start
        /// parts StartOnButton and StartOnButtonAndStopOnAlarmOnce match, while StartOnButton and
        /// StartOnRTC do not. A start part outside the three listed pairs matches only itself.
        /// </summary>
        bool CheckForStartStopEquivalence(TCLoggerStartStopModes tCLoggerStartStopModes1, TCLoggerStartStopModes tCLoggerStartStopModes2)
        {
            if (tCLoggerStartStopModes1.MakeStopOnly() != tCLoggerStartStopModes2.MakeStopOnly())
            {
                return false;
            }

            var tCLoggerStartStopModes1Start = tCLoggerStartStopModes1.MakeStartOnly();
            var tCLoggerStartStopModes2Start = tCLoggerStartStopModes2.MakeStartOnly();

            if (tCLoggerStartStopModes1Start == tCLoggerStartStopModes2Start)
            {
                return true;
            }

            switch (tCLoggerStartStopModes1Start)
            {
                case TCLoggerStartStopModes.StartOnAlarm:
                case TCLoggerStartStopModes.StartOnAlarmAndStopOnAlarmOnce:
                    return tCLoggerStartStopModes2Start == TCLoggerStartStopModes.StartOnAlarm || tCLoggerStartStopModes2Start == TCLoggerStartStopModes.StartOnAlarmAndStopOnAlarmOnce;
                case TCLoggerStartStopModes.StartOnButton:
                case TCLoggerStartStopModes.StartOnButtonAndStopOnAlarmOnce:
                    return tCLoggerStartStopModes2Start == TCLoggerStartStopModes.StartOnButton || tCLoggerStartStopModes2Start == TCLoggerStartStopModes.StartOnButtonAndStopOnAlarmOnce;
                case TCLoggerStartStopModes.StartOnRTC:
                case TCLoggerStartStopModes.StartOnRTCAndStopOnAlarmOnce:
                    return tCLoggerStartStopModes2Start == TCLoggerStartStopModes.StartOnRTC || tCLoggerStartStopModes2Start == TCLoggerStartStopModes.StartOnRTCAndStopOnAlarmOnce;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when both times exist and differ by one second or more in either
        /// direction: 0.999 s gives false and 1.0 s gives true. A null on either side gives false,
        /// so a missing time never counts as a mismatch.
        /// </summary>
        bool AreNotWithinASecond(DateTime? nullable1, DateTime? nullable2)
        {
            if ((nullable1.HasValue) && (nullable2.HasValue))
            {
                var difference = (nullable1.Value - nullable2.Value).TotalSeconds;
                if (difference < 0)
                {
                    difference *= -1;
                }
                return difference >= 1;
            }
            return false;
        }

        /// <summary>
        /// Opens the reading-trim form after two gates. If the logger has a trim password, the user
        /// must enter it; cancelling skips everything else, including the logging check. In any
        /// status other than NotLogging, the user must agree to a reset, which erases readings and
        /// then writes back the configuration read at the start so the settings survive. Answering
        /// No ends without showing the form.
        /// </summary>
        private void ReadingTrim(IConnectedDevice o)
        {
            var readValidPassword = true;

            var configgerReturned = TCLoggerOperations.GetConfiguration(o);

            if (!string.IsNullOrEmpty(configgerReturned.TrimPassword))
            {
                using (var loggerTrimPToPass = new PromptForAndValidatePassword(configgerReturned.TrimPassword))
                {
                    readValidPassword = loggerTrimPToPass.ShowDialog(new Win32WindowWrapper(theHost.GetHandle())) == DialogResult.OK;
                }
            }

            // cannot do any reading trim unless it is not logging
            if (readValidPassword && configgerReturned.Status != TCLoggerStatus.NotLogging)
            {
                var msgToShow = new StringBuilder();
                msgToShow.AppendLine(@"The logger " + o.SerialNo + @" is currently logging. In order to set the reading trim, it must not be logging.");
                msgToShow.AppendLine(string.Empty);
                msgToShow.AppendLine(@"Do you want to reset it so you can set the trim?");
                msgToShow.AppendLine(string.Empty);
                msgToShow.AppendLine(@"WARNING: this will ERASE any readings in the logger.");
                var retVal = XtraMessageBox.Show(msgToShow.ToString(),
                    Resources.LoggerProductName + " must not be logging", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);

                if (retVal == DialogResult.No)
                {
                    readValidPassword = false;
                }
                else
                {
                    TCLoggerOperations.ResetLogger(o);  // one must erase the data 

                    // Sends the earlier packet in the logger's own units, not the host's, so the
                    // settings return as they were before the reset.
                    TCLoggerOperations.SendSettings(new ConfigPacketWrapper(configgerReturned), o, false, configgerReturned.Units, TCLoggerOperations.Map(TimeServices.GetTimeDisplayFormat()), TCLoggerOperations.Map(TimeServices.GetTimeFormat()), null);

                }
            }

            if (readValidPassword)
            {
                // The form receives the configuration read at the start, before any reset.
                using (var readingTrimForm = new ReadingTrim(o, theHost.RequestDisplayFormat(), configgerReturned))
                {
                    readingTrimForm.ShowDialog(new Win32WindowWrapper(theHost.GetHandle()));
                } 
            }
        }

        private void buttonReadingTrim_Click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                using (var logger = PromptAndOpenDevice())
                {
                    if (logger != null)
                    {
                        ReadingTrim(logger);
                    }
                }
            }
            finally
            {
                talkingToLoggerLock.ExitWriteLock();
            }
        }

        private void Status_click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                using (var logger = PromptAndOpenDevice())
                {
                    if (logger != null)
                    {
                        GetStatus(logger);
                    }
                }
            }
            finally
            {
                talkingToLoggerLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The host's display format must implement IMSReadingFormat2, or the cast throws
        /// InvalidCastException before the form opens.
        /// </summary>
        private void GetStatus(IConnectedDevice logger)
        {
            using (var loggerStatusForm = new LoggerStatus(logger, (IMSReadingFormat2)theHost.RequestDisplayFormat()))
            {
                loggerStatusForm.ShowDialog(new Win32WindowWrapper(theHost.GetHandle()));
            }
        }

        /// <summary>
        /// Key for probesRegisteredWithHost. As a struct of value fields it compares by
        /// SerialNumber and InputNo, so each logger input maps to one key.
        /// </summary>
        public struct ProbeIndexKey   
        {

            public string SerialNumber;
            public int InputNo;
        }

        /// <summary>
        /// Probe ids returned by the host, one per logger serial and input. Entries are never
        /// removed, so an input keeps its id for the add-in's lifetime.
        /// </summary>
        private Dictionary<ProbeIndexKey, int> probesRegisteredWithHost = new Dictionary<ProbeIndexKey, int>();

        /// <summary>
        /// Registers a probe with the host on the first request for a serial and input, then caches
        /// the id; later calls return the cached id without contacting the host. The probe name is
        /// the serial and input number joined by a colon, such as "12345:2", with the number
        /// formatted in the invariant culture.
        /// </summary>
        private int GetProbeID(string serialNumber, int inputNo)
        {
            var inputDesc = new ProbeIndexKey {SerialNumber = serialNumber, InputNo = inputNo};

            if (!probesRegisteredWithHost.ContainsKey(inputDesc))
            {
                probesRegisteredWithHost.Add(inputDesc, theHost.SignalProbeAddition(probeType, $"{serialNumber}:{inputNo.ToString(CultureInfo.InvariantCulture)}", DateTime.MinValue, 4));
            }

            return probesRegisteredWithHost[inputDesc];
        }

        /// <summary>
        /// The form receives the host and the open device, and runs its exchange with the logger
        /// while the caller still holds the lock.
        /// </summary>
        private void LoggerSettings(IConnectedDevice connectedDevice)
        {
            using (var loggerSettings = new LoggerSettings())
            {
                loggerSettings.Initialise(theHost, connectedDevice);
                loggerSettings.ShowDialog(new Win32WindowWrapper(theHost.GetHandle()));
            }
        }

        private void LoggerSettings_click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                using (var logger = PromptAndOpenDevice())
                {
                    if (logger != null)
                    {
                        LoggerSettings(logger);
                    }
                }
            }
            finally
            {
                // Releasing before the refresh below matters: the refresh tries the same
                // no-recursion lock on this thread and would throw if the lock were still held.
                talkingToLoggerLock.ExitWriteLock();
            }
            // Update the state of the data options like reset
            UpdateButtonEnabledForConnectedDevices();
        }

        /// <summary>
        /// Stops the logger only after a Yes on a warning whose default button is No.
        /// </summary>
        private void StopLogger(IConnectedDevice connectedDevice)
        {
            var value = XtraMessageBox.Show(Resources.StopLogger_Warning_Text, Resources.StopLogger_Warning_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

            if (value == DialogResult.Yes)
            {
                TCLoggerOperations.StopLogger(connectedDevice);
            }
        }

        private void _Stop_click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                using (var logger = PromptAndOpenDevice())
                {
                    if (logger != null)
                    {
                        StopLogger(logger);
                    }
                }
            }
            finally
            {
                talkingToLoggerLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Starts the logger with no confirmation step.
        /// </summary>
        private void StartLogger(IConnectedDevice connectedDevice)
        {
            TCLoggerOperations.StartLogger(connectedDevice);
        }

        private void _Start_click(object sender, LoggerSerialEventArgs e)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                using (var logger = PromptAndOpenDevice())
                {
                    if (logger != null)
                    {
                        StartLogger(logger);
                    }
                }
            }
            finally
            {
                talkingToLoggerLock.ExitWriteLock();
            }
        }

        public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
        {
        }

        public bool ShouldOpenBlankDocument() => false;

        
        #region IProvideHelp 

        public string STOODescription => Resources.LoggerProductName + @" TC";

        /// <summary>
        /// The audience is NonTechnical only when the host implements IMSDataSourceHost3 and
        /// IsAnTORLANORBuild returns false. Every other host gets Technical.
        /// </summary>
        private TargetAudience GetTargetAudience()
        {
            if (theHost is IMSDataSourceHost3 h3)
            {
                if (h3.IsAnTORLANORBuild())
                {
                    return TargetAudience.Technical;
                }

                return TargetAudience.NonTechnical;
            }

            return TargetAudience.Technical;
        }
        /// <summary>
        /// Both images switch on GetTargetAudience, so they follow the same host check.
        /// </summary>
        public Image STOOImage => GetTargetAudience() == TargetAudience.NonTechnical ? Resources.torsavio_thermadata_tc_loggers : Resources.tclogger;

        public Image STOOWashoutImage => GetTargetAudience() == TargetAudience.NonTechnical ? Resources.torsavio_thermadata_tc_loggers_2: Resources.tclogger_washout;

        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            return string.Empty;
        } 
        public int GetHelpWeighting(TargetAudience audience)
        {
            return 330;
        } 

        /// <summary>
        /// Non-technical audiences get an empty array; every other audience gets the bundled help
        /// document.
        /// </summary>
        public byte[] GetHelpPDF(TargetAudience audience)
        {
            if (audience == TargetAudience.NonTechnical)
            {
                return new byte[0];
            }

            return Resources.TORLANOR_Help;
        } 
        #endregion

        /// <summary>
        /// Runs a job of the IProvideLoggers entry points on the wrapper's logger, under the shared
        /// lock as the buttons do, and closes the device afterwards.
        /// </summary>
        private void WithLogger(LoggerConnectionWrapper l, Action<IConnectedDevice> job)
        {
            talkingToLoggerLock.EnterWriteLock();
            try
            {
                // The wrapper's device is opened through the providers and disposed before the
                // lock is released.
                using (var device = Connect(l.Device))
                {
                    job(device);
                }
            }
            finally
            {
                talkingToLoggerLock.ExitWriteLock();
            }
        }

        #region IProvideLoggers
        /// <summary>
        /// Each public IProvideLoggers entry point accepts only a LoggerConnectionWrapper, which
        /// ConnectedLoggers creates; any other implementation, or null, throws
        /// ArgumentOutOfRangeException. The method group passed to WithLogger binds to the overload
        /// of the same name taking an IConnectedDevice, so no selection dialog is shown.
        /// </summary>
        public void DownloadLogger(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, DownloadLogger);
        } 
        public void FactoryReset(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, FactoryReset);
        } 
        public void InitialiseAndStart(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }
        } 
        public void InitialiseDefaults(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, InitialiseDefaults);
        } 
        public void InitialiseExisting(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, InitialiseExisting);
        } 

        public void LoggerSettings(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, LoggerSettings);
        }

        public void ReadingTrim(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, ReadingTrim);
        } 
        public void StartLogger(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, StartLogger);
        } 
        public void StopLogger(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, StopLogger);
        } 
        /// <summary>
        /// Builds a new wrapper for each device attached at the moment of the call. The list is a
        /// snapshot and does not follow later plug or unplug events.
        /// </summary>
        public IList<ILoggerConnection> ConnectedLoggers => (from device in ConnectedDevices select new LoggerConnectionWrapper(device)).Cast<ILoggerConnection>().ToList();

        #endregion 

        /// <summary>
        /// Exposes the flags that are set alongside each button's Enabled state during a refresh.
        /// </summary>
        public ILightUp LightUpButtons => lightup;

        /// <summary>
        /// Same type check and locked device sequence as the other entry points.
        /// </summary>
        public void GetStatus(ILoggerConnection connection)
        {
            if (!(connection is LoggerConnectionWrapper l))
            {
                throw new ArgumentOutOfRangeException(@"This add-in didn't create the object");
            }

            WithLogger(l, GetStatus);
        }
        public void GetCurrentTemperature(ILoggerConnection connection)
        {

        }

        /// <summary>
        /// Hides all ten buttons. It dereferences each button field, so InitialiseDataSource must
        /// have built them first.
        /// </summary>
        public void UnifyUI()
        {
            buttonStart.Visible = false;
            buttonStop.Visible = false;
            buttonStatus.Visible = false;
            buttonReadingTrim.Visible = false;
            buttonLoggerSettings.Visible  = false;
            buttonInitialiseForRestart.Visible = false;
            buttonInitialiseDefault.Visible = false;
            buttonGetDataNewDoc.Visible = false;
            buttonFactoryReset.Visible = false;
            buttonUserDefaults.Visible = false;
        }
    }
}
