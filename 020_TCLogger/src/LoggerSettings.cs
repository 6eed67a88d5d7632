/*
 * Reads the connected thermocouple logger's configuration into an embedded settings control, and
 * lets the user load stored or factory defaults, send the shown settings, or start and stop
 * logging. Initialise must be called before the form loads, because the Load handler reads the
 * device through UpdateDetails, and the handlers look up display units through the host.
 * ConfigPacket holds the most recent configuration read; it is refreshed on load, after each send
 * or start/stop, and once a second by the timer. The timer refresh uses statusOnly, so it updates
 * the status text and buttons without overwriting the user's edits. A lock kept by the send path
 * makes the timer skip its poll while a reset and send are in progress.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.Thermocouple;
using DevExpress.XtraEditors;

namespace TCLogger
{
    /// <summary>
    /// Provides the Logger settings for a ThermaData Logger TCB/TCD
    /// </summary>
    public partial class LoggerSettings : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Used only in write mode: Send Settings holds it across reset, send and refresh, and the
        /// timer tick tries to take it for at most 10 ms.
        /// </summary>
        readonly ReaderWriterLockSlim communicatingWithLogger = new ReaderWriterLockSlim();

        /// <summary>
        /// Access to host interface: allows us to get the selected temperature unit
        /// </summary>
        public IMSDataSourceHost theHost { get; set; }

        /// <summary>
        /// Set by Initialise; every configuration read, reset, send and stop in this form targets
        /// this device.
        /// </summary>
        private IConnectedDevice theDevice;
        /// <summary>
        /// Last configuration read by UpdateDetails, or null if that read failed. The defaults menu
        /// reads its BatteryLevel and LoggerInputType.
        /// </summary>
        private ConfigPacket ConfigPacket;

        /// <summary>
        /// Constructor - initialises the controls on the form.
        /// </summary>
        public LoggerSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialise the logger settings form
        /// </summary>
        /// <param name="host">The host environment</param>
        /// <param name="theDevice">Device to be configured</param>
        public void Initialise(IMSDataSourceHost host, IConnectedDevice theDevice)
        {
            theHost = host;

            // Set up the logger and each of the channels with the host environment
            // This allows the controls to subscribe to the IUnits interface
            settingUpTCLogger1.Initialise(host);

            this.theDevice = theDevice;
        }

        private void GetDefaultsButton_Click(object sender, EventArgs e)
        {
            // The menu is rebuilt on every click so it reflects the current
            // DefaultsManager.DefaultSettings; without Clear, the entries would pile up.
            defaultsContextStrip.Items.Clear();

            var def = defaultsContextStrip.Items.Add("Factory Default");
            def.Click += GetDefaultsItemClick;
            // A null Tag marks the factory entry. GetDefaultsItemClick takes the factory path when
            // the Tag is not a StoredLoggerSettings.
            def.Tag = null;

            foreach (StoredLoggerSettings s in DefaultsManager.DefaultSettings)
            {
                var item = defaultsContextStrip.Items.Add(s.SettingName);
                item.Click += GetDefaultsItemClick;
                // The Tag carries the stored settings object that the click handler loads into the
                // control.
                item.Tag = s;
            }

            // The offset opens the menu at the button's bottom-left corner; with the designer's 29
            // px button it is (0, 29).
            defaultsContextStrip.Show(this.GetDefaultsButton, new System.Drawing.Point(0, GetDefaultsButton.Size.Height));
        }

        private void GetDefaultsItemClick(object sender, EventArgs eventArgs)
        {
            var menuItem = sender as System.Windows.Forms.ToolStripDropDownItem;
            if (menuItem == null)
            {
                // not sure how we ended up here!
                return;
            }

            // For a stored entry, the live battery level from the device is written onto the
            // stored object before loading it, so the control shows the device's current battery
            // rather than the saved value.
            var def = menuItem.Tag as StoredLoggerSettings;
            if (def != null)
            {
                def.BatteryLevel = (decimal)ConfigPacket.BatteryLevel;
                settingUpTCLogger1.Initialise(def, ConfigPacket.LoggerInputType);

                return;
            }

            // Factory path: defaults are built for the host's display units, mapped to logger
            // units, and for the device's input type.
            ILoggerSettings settings = DefaultsManager.GetFactoryDefaults(TCLoggerOperations.MapUnits(theHost.RequestDisplayFormat().UnitsAsEnum), ConfigPacket.LoggerInputType);
            ILoggerSettings2 s2 = settings as ILoggerSettings2;
            // Only settings that implement ILoggerSettings2 can take the device's battery level;
            // others are loaded as returned.
            if (s2 != null)
            {
                s2.OverrideBatteryLevel(ConfigPacket.BatteryLevel);
            }

            settingUpTCLogger1.Initialise(settings, ConfigPacket.LoggerInputType);
        }

        private void LoggerSettings_Load(object sender, EventArgs e)
        {
            UpdateDetails();
        }

        private void UpdateDetails(bool statusOnly=false)
        {
            // Re-reads the configuration from the device on each call, replacing the cached
            // packet.
            ConfigPacket = TCLoggerOperations.GetConfiguration(theDevice);

            // A null packet means the device could not be read; the form closes instead of showing
            // stale data.
            if (ConfigPacket == null)
            {
                Close();
                return;
            }

            // Timer refreshes pass statusOnly, which skips reloading the settings control so that
            // unsent edits are kept.
            if (!statusOnly)
            {
                settingUpTCLogger1.Initialise(new ConfigPacketWrapper(ConfigPacket), ConfigPacket.LoggerInputType);
            }

            label1.Text = GenerateStatusText();
            // Sending is offered only when the device is not logging, and the second button's
            // caption follows the same status.
            SendSettingsButton.Visible = ConfigPacket.Status != TCLoggerStatus.Logging;
            StartStopLoggingButton.Text = ConfigPacket.Status == TCLoggerStatus.Logging ? "Stop Logger" : "Start Logger";
        }

        /// <summary>
        /// As a side effect, this also sets the window title to the device's serial number.
        /// </summary>
        string GenerateStatusText()
        {
            var sb = new StringBuilder();

            if (ConfigPacket == null)
            {
                return string.Empty;
            }

            sb.Append("Logger currently contains ");
            sb.Append(ConfigPacket.NumberOfReadingsValid.ToString(System.Globalization.CultureInfo.CurrentCulture));

            // Singular only for exactly one reading. For example, 1 reading while logging gives
            // "Logger currently contains 1 sample " then a new line and "and is logging".
            sb.Append(ConfigPacket.NumberOfReadingsValid == 1
                ? " sample "
                : " samples ");

            sb.Append(Environment.NewLine);

            sb.Append("and is ");

            switch (ConfigPacket.Status)
            {
                case TCLoggerStatus.InStartDelay:
                    sb.Append("not active (in start delay)");
                    break;
                case TCLoggerStatus.WaitingForStartTime:
                    sb.Append("not active (waiting for start time)");
                    break;
                case TCLoggerStatus.Logging:
                    sb.Append("logging");
                    break;
                case TCLoggerStatus.Stopped:
                    sb.Append("not active (stopped manually)");
                    break;
                case TCLoggerStatus.Concluded:
                    sb.Append("not active (stopped by logger configuration)");
                    break;
                // Any status not listed above is reported as not recording.
                default:
                    sb.Append("not active (NOT recording samples)");
                    break;
            }

            Text = "Logger Settings for #" + ConfigPacket.SerialNumber;

            return sb.ToString();
        }

        private void SendSettingsButton_Click(object sender, EventArgs e)
        {
            // Raise message indicating that K will be displayed as C.
            if (theHost.RequestDisplayFormat().UnitsAsEnum == UnitsType.K)
            {
                XtraMessageBox.Show("The " + Properties.Resources.LoggerProductName + " TCB/TCD does not support displaying temperatures in K, they will be displayed in °C instead.",
                                "Limited K support",
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Warning);
            }

            // Any answer other than OK cancels the send before the device is touched.
            if (XtraMessageBox.Show("Warning: This will update the " + Properties.Resources.LoggerProductName + " with the settings shown. It will not cause the ThermaData Logger to start taking samples." + Environment.NewLine + Environment.NewLine + "To start the ThermaData Logger either press the manual start button on the unit or select 'Start' from this application. ",
                "Send Settings...",
                System.Windows.Forms.MessageBoxButtons.OKCancel,
                System.Windows.Forms.MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // Check for readings in device.
            var currentConfig = TCLoggerOperations.GetConfiguration(theDevice);
            // Reads the device again rather than using ConfigPacket, which may be up to a timer
            // tick old.
            if (currentConfig == null)
            {
                // device went away - nothing can be sent.
                return;
            }
            if (currentConfig.NumberOfReadingsValid > 0)
            {
                var sb = new StringBuilder();
                sb.AppendLine("Warning: This logger contains readings.");
                sb.AppendLine(string.Empty);
                sb.AppendLine("Sending new setting will erase the readings.");
                sb.AppendLine(string.Empty);
                sb.AppendLine("Is this OK?");

                // Cancel is the default button, so the readings are erased only by an explicit OK.
                // After confirmation the device is reset here, and it is reset again below.
                if (XtraMessageBox.Show(sb.ToString(),
                    "Logger has readings",
                    System.Windows.Forms.MessageBoxButtons.OKCancel,
                    System.Windows.Forms.MessageBoxIcon.Stop,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK)
                {
                    communicatingWithLogger.EnterWriteLock();

                    try
                    {
                        TCLoggerOperations.Reset(theDevice);
                    }
                    finally
                    {
                        communicatingWithLogger.ExitWriteLock();
                    }
                }
                else
                {
                    return;
                }
            }

            // The lock is held while the device is reset, the settings are sent without starting
            // logging, and the whole form is reloaded from the device.
            communicatingWithLogger.EnterWriteLock();
            try
            {
                TCLoggerOperations.Reset(theDevice);
                TCLoggerOperations.SendSettings(
                    this.settingUpTCLogger1,
                    this.theDevice,
                    false,
                    theHost.RequestDisplayFormat().UnitsAsEnum,
                    DataViewerPipelineCommon.TimeServices.GetTimeDisplayFormat(),
                    DataViewerPipelineCommon.TimeServices.GetTimeFormat());
                UpdateDetails();
            }
            finally
            {
                communicatingWithLogger.ExitWriteLock();
            }
        }

        private void StartStopLoggingButton_Click(object sender, EventArgs e)
        {
            // A fresh read decides whether the button stops or starts the logger.
            var cfg = TCLoggerOperations.GetConfiguration(theDevice);
            if (cfg == null)
            {
                // device went away - probably shouldn't happen as the dataviewer would be logging at this point.
                return;
            }
            if (cfg.Status == TCLoggerStatus.Logging)
            {
                // Stopping asks for no confirmation and sends no settings.
                TCLoggerOperations.StopLogger(theDevice);
            }
            else
            {
                // Raise message indicating that K will be displayed as C.
                if (theHost.RequestDisplayFormat().UnitsAsEnum == UnitsType.K)
                {
                    XtraMessageBox.Show("The " + Properties.Resources.LoggerProductName + " TCB/TCD does not support displaying temperatures in K, they will be displayed in °C instead.",
                                    "Limited K support",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Warning);
                }

                // Check for readings in device.
                if (cfg.NumberOfReadingsValid > 0)
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Warning: This logger contains readings.");
                    sb.AppendLine(string.Empty);
                    sb.AppendLine("Sending new settings and starting the logger will erase the readings.");
                    sb.AppendLine(string.Empty);
                    sb.AppendLine("Is this OK?");

                    if (XtraMessageBox.Show(sb.ToString(),
                        "Logger has readings",
                        System.Windows.Forms.MessageBoxButtons.OKCancel,
                        System.Windows.Forms.MessageBoxIcon.Stop,
                        System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK)
                    {
                        // The reset clears the readings; the configuration is then read again
                        // because the device may no longer answer.
                        TCLoggerOperations.Reset(theDevice);

                        // Reread the config in the case the TCLoggerOperations.Reset call has caused the device to disappear.
                        cfg = TCLoggerOperations.GetConfiguration(theDevice);
                    }
                    else
                    {
                        return;
                    }
                }

                // Settings are sent with true, where Send Settings passes false, only if the
                // device is still present and its status allows a start.
                if (cfg != null && cfg.Status.IsStartable())
                {
                    TCLoggerOperations.SendSettings(
                        this.settingUpTCLogger1,
                        this.theDevice,
                        true,
                        theHost.RequestDisplayFormat().UnitsAsEnum,
                        DataViewerPipelineCommon.TimeServices.GetTimeDisplayFormat(),
                        DataViewerPipelineCommon.TimeServices.GetTimeFormat());
                }
            }

            // Full refresh, which reloads the settings control from the device or closes the form
            // if the device can no longer be read.
            UpdateDetails();
        }

        private void updateStatus_Tick(object sender, EventArgs e)
        {
            // If the lock is busy, this tick is skipped and the next poll comes one interval (1000
            // ms) later.
            if (communicatingWithLogger.TryEnterWriteLock(10))
            {
                try
                {
                    // Refreshes only the status text and buttons, leaving the settings control
                    // untouched.
                    UpdateDetails(true);
                }
                finally
                {
                    communicatingWithLogger.ExitWriteLock();
                }
            }
        }
    }
}
