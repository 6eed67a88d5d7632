/*
 * Tracks USB HID temperature loggers for a host application and runs configuration, reading trim,
 * factory reset, status and download operations on them. InitialiseDataSource captures the host's
 * interfaces, registers ribbon buttons keyed by GUID, and registers the supported instrument
 * variants. It also subscribes to both the HidSharp device list and LibUsbDotNet device
 * notifications, and both sources lead to DeviceList_Changed, which rebuilds _connectedLoggers and
 * updates the button enables. A button click goes through a Wrap handler that picks the connected
 * logger and calls the matching public operation. That operation runs support objects inside
 * USBOperationProgress dialogs, always reading the instrument before writing it. Downloaded
 * readings are sorted and packaged with metadata, then handed to the host as a new document.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataViewerPipelineCommon;
using TORLANOR.ThermaDataLite.Comms_State_Machines;
using TORLANOR.ThermaDataLite.ProductVariants;
using TORLANOR.ThermaDataLite.Properties;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio;
using TORLANOR.ThermaDataStudio.Analytics;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Logging;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces.UserInterface;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces.UserInterface.ContainerContents.AddIn;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces.UserInterface.ContainerContents.AddIn.ButtonsAndCommands;
using TORLANOR.Watchdog;
using Help.ThermaDataLite;
using LibUsbDotNet;
using LibUsbDotNet.DeviceNotify;
using LibUsbDotNet.DeviceNotify.Info;
using LibUsbDotNet.LibUsb;
using MSDataSource.AddInLoader;
using MSDataSource.AddInViews;
using MSDataSource.AddInViews.AddInClasses;
using Stateless.Graph;
using Win32Window = TORLANOR.ThermaDataLite.Win32Window;
using StartModeEnum = TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum;
using DateTimeOrNotSpecifiedState = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState;

namespace TORLANOR.ThermaDataLite
{
    /// <summary>
    /// Exposed to the host through the AddIn attribute, the class fills several host roles at once:
    /// data source, help provider, logger provider and handler of logger operations, all backed by
    /// the same _connectedLoggers and _buttons state.
    /// </summary>
    [AddIn("ThermaData Lite AddIn", Description = "ThermaData Lite AddIn", Publisher = "Northwind Gauges Co", Version = "1.0.18.0")]
    public class ThermaDataLiteDataSource : IMSDataSource, IDisposable, IProvideHelp, ISupportTurningOnOff, IProvideLoggers, ILoggerFunctionality
    {
        #region Private Static Constants

        /// <summary>
        /// Each GUID string below is parsed with new Guid in InitialiseDataSource and becomes the
        /// key of one ribbon button in _buttons, which is how ButtonStateChangeOccured routes host
        /// notifications back to that button; changing a value changes the identity the host sees
        /// for the button.
        /// </summary>
        private const string GetDataGuid = "{D0646DC1-DAA3-4120-A558-7E03DAC1DC76}";

        private const string InitialiseExistingAndStart = "{0463328E-F72B-473C-93C2-11D1F76E9736}";

        private const string InitializeDefaultsGuid = "{60479DC3-9584-456D-808F-01C230EA3F93}";

        private const string InitializeExistingGuid = "{B4B26216-AEB6-4155-97DC-BF750484DC07}";

        private const string FactoryResetGuid = "{A091E6C8-F712-4A87-889E-9A3AD6782B7A}";

        private const string StartGuid = "{C512438A-46CD-4DE5-B92F-50304DDF4233}";

        private const string StopGuid = "{7559437D-2EDE-416D-90C9-AE5B8A454C16}";

        private const string SettingsGuid = "{8613B6EC-5B85-40A8-B6BB-FCD31F9AE288}";

        private const string StatusGuid = "{E4DF5CDB-C8CD-4AEC-B6B1-6D521A0331DA}";

        private const string ReadingTrimGuid = "{045CC3D4-2232-4F1A-BAA8-39EB56F340C3}";

        #endregion

        #region Public Static Configuration

        /// <summary>
        /// MakeTabCategory joins this tab name to a group name with a '|' separator, so every
        /// button lands on this tab, in either the Data or the Control group.
        /// </summary>
        public const string RibbonTabName = "&ThermaData Lite";

        #endregion

        #region Private Data

        /// <summary>
        /// Set in InitialiseDataSource by casting the host; the operations below use it without a
        /// null check, so they need a host that implements IMSDataSourceHost8.
        /// </summary>
        private IMSDataSourceHost8 _host;

        /// <summary>
        /// Keyed by button GUID; filled once in InitialiseDataSource, then cleared and set to null
        /// in Dispose.
        /// </summary>
        private ConcurrentDictionary<Guid, UIButton> _buttons = new ConcurrentDictionary<Guid, UIButton>();

        /// <summary>
        /// Opened as soon as the object is constructed, but only enabled and subscribed in
        /// InitialiseDataSource; Dispose unsubscribes, disables and drops it.
        /// </summary>
        private IDeviceNotifier UsbDeviceNotifier = DeviceNotifier.OpenDeviceNotifier();

        /// <summary>
        /// Only stored and handed back by InhibitReadings; nothing else in this class reads it.
        /// </summary>
        private bool _inhibitReadings;

        /// <summary>
        /// Keyed by the serial number read from each HID device. DeviceList_Changed replaces the
        /// whole dictionary with a freshly built one rather than editing it in place, and its count
        /// drives both the button enables and the light-up state.
        /// </summary>
        private ConcurrentDictionary<SerialNumber, ILoggerConnection> _connectedLoggers = new ConcurrentDictionary<SerialNumber, ILoggerConnection>();

        /// <summary>
        /// Filled with the product variants in InitialiseDataSource; GetInstrument searches it in
        /// insertion order and returns the first entry that matches both product code and
        /// manufacturer.
        /// </summary>
        private readonly List<ILoggerType> supportedInstrumentTypes = new List<ILoggerType>();

        /// <summary>
        /// Built in the constructor around ShouldButtonsBeLitUp, so it reports lit while at least
        /// one logger is connected.
        /// </summary>
        private ILightUp _lightUpButtons;

        /// <summary>
        /// Taken from the assembly's AssemblyTitle attribute and left null if that attribute is
        /// absent; both Name and STOODescription return it.
        /// </summary>
        private string sTOODescription;

        private IList<IOptionsPage> _optionsPages;

        private IList<SupportedFileTypes> _supportedFileTypes;

        private Version _version;

        /// <summary>
        /// Null when the host provides no analytics; every use goes through ?. so tracking is
        /// skipped in that case.
        /// </summary>
        private IProvideAnalytics analytics;

        /// <summary>
        /// The HidSharp device list opened in InitialiseDataSource; its Changed event and each
        /// matching USB notification both lead to DeviceList_Changed, which enumerates it.
        /// </summary>
        private HidSharp.DeviceList list;

        private IDiagnosticsLogger logger;

        /// <summary>
        /// Null when the host does not report a target audience; the image properties fall back to
        /// their default resource then.
        /// </summary>
        private ITellYouWhichTargetAudience _passedInHostForAudience;

        #endregion

        #region Constructors

        /// <summary>
        /// Touches only this assembly's metadata and local collections; nothing involving the host
        /// or USB devices happens until InitialiseDataSource.
        /// </summary>
        public ThermaDataLiteDataSource()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = assembly.GetName();
            _supportedFileTypes = new List<SupportedFileTypes>();
            _version = assemblyName.Version;
            _optionsPages = new List<IOptionsPage>();
            AssemblyTitleAttribute titleAttribute = assembly.GetCustomAttribute<AssemblyTitleAttribute>();
            if (titleAttribute != null)
            {
                sTOODescription = titleAttribute.Title;
            }
            _inhibitReadings = false;
            // ShouldButtonsBeLitUp is passed as a delegate, so the light-up object reads the
            // current logger count on each query rather than a snapshot.
            _lightUpButtons = new LightUpButtonsObject(ShouldButtonsBeLitUp);
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Returns the Add-In's help file
        /// </summary>
        /// <returns>The PDF file as a byte array</returns>
        public byte[] GetHelpPDF(TargetAudience audience)
        {
            // The NortaRio audience gets the TORSAVIO help file; every other audience gets the
            // TORLANOR one.
            if (audience == TargetAudience.NortaRio)
            {
                return Resources.TORSAVIO_ThermaData_Lite_help_file;
            }
            else
            {
                return Resources.TORLANOR_ThermaData_Lite_Help_Files;
            }
        }

        /// <summary>
        /// The HTML markup to insert instead of the FAQs page 
        /// </summary>
        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            return string.Empty;
        }

        /// <summary>
        ///     Returns a weighting used to decide which help file to use of those available
        /// </summary>
        public int GetHelpWeighting(TargetAudience audience)
        {
            return 300;
        }

        /// <summary>
        /// Called when there is no active connection to the add-in
        /// </summary>
        public void UnifyUI()
        {
            // Only visibility changes here; Enabled stays under the control of
            // UpdateButtonEnables.
            foreach (KeyValuePair<Guid, UIButton> button in _buttons)
            {
                button.Value.Visible = false;
            }
        }

        public IList<ILoggerConnection> ConnectedLoggers
        {
            get
            {
                // Builds a new list on each call, so callers get a snapshot that later device
                // changes do not alter.
                return _connectedLoggers.Values.ToList();
            }
        }

        public ILightUp LightUpButtons
        {
            get
            {
                return _lightUpButtons;
            }
        }

        #region ILoggerFunctionality Members

        public void StartLogger(ILoggerConnection connection)
        {
            throw new NotImplementedException();
        }

        public void StopLogger(ILoggerConnection connection)
        {
            throw new NotImplementedException();
        }

        public void LoggerSettings(ILoggerConnection connection)
        {
            // Connections of any other type are ignored silently; the same as-cast guard opens
            // each logger operation below.
            ConnectedMK1Logger instrument = connection as ConnectedMK1Logger;
            if (instrument != null)
            {
                // Waits until Windows reports no pending device installation and the logger's
                // drive can be found before talking to the instrument; see BlockWaitingForInstall.
                BlockWaitingForInstall();
                // The current settings are read first. The settings dialog is seeded from them,
                // and their sensor trim and trim time are carried into the write below, so
                // changing settings leaves the trim as it was.
                using (var iso = new GetSettingsSupportObject(instrument))
                {
                    using (var p = new USBOperationProgress(iso))
                    {
                        p.ShowDialog();
                        // USBOperationProgress.Result is an object cast to bool here; false means
                        // the read failed, and the method stops before any dialog or write.
                        if ((bool)p.Result == false)
                        {
                            MessageBox.Show("Error communicating with instrument");
                            return;
                        }
                    }
                    // The product code and manufacturer the instrument reports select the
                    // ILoggerType passed to the dialog; with no match the user is told the model
                    // is unsupported and nothing is written.
                    ILoggerType instrumentType = this.GetInstrument(iso.ConfigurationInformation.ProductCode, iso.ConfigurationInformation.Manufacturer);
                    if (instrumentType == null)
                    {
                        ShowUnsupportedInstrumentTypeDialog(iso.ConfigurationInformation.ProductCode, iso.ConfigurationInformation.Manufacturer);
                        return;
                    }
                    using (var settingsDialog = new SettingsDialog(iso, _host.RequestDisplayFormat2(), _host, instrumentType))
                    {
                        if (settingsDialog.ShowDialog() == DialogResult.OK)
                        {
                            // Whatever the dialog returned, the display units are forced to the
                            // host's current units, so the instrument shows temperatures in the
                            // same scale as the host.
                            if (_host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Degrees_Fahrenheit)
                            {
                                settingsDialog.Settings.DisplayUnitsForTemperature = ReadingValueUnitsOrSpecialEnum.Degrees_Fahrenheit;
                            }
                            else
                            {
                                settingsDialog.Settings.DisplayUnitsForTemperature = ReadingValueUnitsOrSpecialEnum.Degrees_Celsius;
                            }
                            // The Fahrenheit flag passed to the writer is read from the host again
                            // here, separately from the units set on the settings object just
                            // above.
                            using (var sso = new SetSettingsSupportObject(
                                    settingsDialog.Settings
                                    , iso.SensorInformation.SensorTrim
                                    , iso.SensorInformation.TrimSetAt
                                    , (_host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Degrees_Fahrenheit)
                                    , instrument))
                            {
                                using (var p = new USBOperationProgress(sso))
                                {
                                    p.ShowDialog();
                                    // The closing message depends only on the chosen start mode. A
                                    // timed start gets the timed message, the immediate and sync
                                    // modes get the press-the-button message, and any other mode
                                    // shows nothing; the write's result is not consulted first.
                                    switch (settingsDialog.Settings.StartMode)
                                    {
                                        case StartModeEnum.SpecificTime:
                                            this.ShowInstrumentSetupCompleteMessageTimedStart();
                                            break;
                                        case StartModeEnum.Immediate:
                                        case StartModeEnum.ImmediateOrSyncStart:
                                        case StartModeEnum.FutureRTSync:
                                            this.ShowInstrumentSetupCompleteMessage();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void ReadingTrim(ILoggerConnection connection)
        {
            ConnectedMK1Logger instrument = connection as ConnectedMK1Logger;
            if (instrument != null)
            {
                BlockWaitingForInstall();
                // The dialog is owned by the host window and defaults to No (Button2), so pressing
                // Enter cancels the trim.
                if (MessageBox.Show(new Win32Window(_host.GetHandle()),
                                    "Any data currently held within the ThermaData Lite will need to be erased completely to complete any reading trim changes.{0}{0}Continue with Reading Trim?".F(Environment.NewLine),
                                    "Reading Trim",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2
                            ) == DialogResult.Yes)
                {
                    InnerReadingTrim(instrument);
                }
            }
        }

        /// <summary>
        /// Reads status and calibration, enforces the old trim password, reconciles the
        /// instrument's units with the host's, then writes the new trim. Both status objects are
        /// created outside using blocks because the second exists only after a unit change; the
        /// finally block disposes whichever ones were created, on every return path.
        /// </summary>
        private void InnerReadingTrim(ConnectedMK1Logger instrument)
        {
            GetStatusAndCalibrationSupportObject giso = null;
            GetStatusAndCalibrationSupportObject isg = null;
            try
            {
                giso = new GetStatusAndCalibrationSupportObject(instrument);
                using (var p = new USBOperationProgress(giso))
                {
                    p.ShowDialog();
                    if ((bool)p.Result == false)
                    {
                        MessageBox.Show("Timed out communicating with instrument");
                        return;
                    }
                    GetStatusAndCalibrationSupportObject iso;
                    // An empty password means no trim password is set; otherwise the old-password
                    // dialog must return Yes, or the method leaves without changes.
                    if (string.IsNullOrEmpty(giso.CalibrationInformation.TrimPassword) == false)
                    {
                        using (var ro = new ReadingTrimEnterOldPasswordDialog(giso.CalibrationInformation.TrimPassword))
                        {
                            if (ro.ShowDialog() != DialogResult.Yes)
                            {
                                return;
                            }
                        }
                    }
                    // Four unit cases arise. An instrument in °F with the host in °C, or an
                    // instrument in °C with the host in °F, gets a conversion offer, and declining
                    // it ends the method with nothing written. When instrument and host agree,
                    // nothing is converted and the first status read is used.
                    if (giso.SensorInformation.SensorConfiguration.HasFlag(SensorInformationPacket.SensorConfig.UnitsInOperatorDisplayFahrenheit))
                    {
                        if (_host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Degrees_Celsius)
                        {
                            if (MessageBox.Show("The instrument is set of operate in °F, but ThermaData Studio is running in °C.{0}{0}Would you like the instrument changed to °C?".F(Environment.NewLine),
                                            "ThermaData Lite - Units Mismatch",
                                            MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                // Convert all the temperature settings in the old instrument to °C
                                giso.SensorInformation.SensorHighLimit = new Temperature { Reading = (giso.SensorInformation.SensorHighLimit.Reading - 32.0m) / 1.8m, };
                                giso.SensorInformation.SensorLowLimit = new Temperature { Reading = (giso.SensorInformation.SensorLowLimit.Reading - 32.0m) / 1.8m, };
                                // Clearing the flag switches the instrument to °C; the limits
                                // above use (F − 32) / 1.8, so a 98.6 °F high limit becomes 37 °C.
                                giso.SensorInformation.SensorConfiguration &= ~SensorInformationPacket.SensorConfig.UnitsInOperatorDisplayFahrenheit;
                                // Write that to the instrument
                                using (var sso = new SetSettingsSupportObject(instrument, giso.ConfigurationInformation, giso.LoggerInformation, giso.SensorInformation, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty))
                                {
                                    // The converted configuration, logger and sensor packets are
                                    // written back with empty strings for the seven remaining
                                    // arguments; only the re-read below has its result checked.
                                    using (var settingsProgress = new USBOperationProgress(sso))
                                    {
                                        settingsProgress.ShowDialog();
                                    }
                                }
                                // Reads the instrument again after the unit change, so the trim
                                // dialog works from what is now on the device; a failed read ends
                                // the method, and the finally block disposes both objects.
                                isg = new GetStatusAndCalibrationSupportObject(instrument);
                                using (var statusProgress = new USBOperationProgress(isg))
                                {
                                    statusProgress.ShowDialog();
                                    if ((bool)statusProgress.Result == false)
                                    {
                                        MessageBox.Show("Timed out communicating with instrument");
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (_host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Degrees_Fahrenheit)
                        {
                            if (MessageBox.Show("The instrument is set of operate in °C, but ThermaData Studio is running in °F.{0}{0}Would you like the instrument changed to °F?".F(Environment.NewLine),
                                            "ThermaData Lite - Units Mismatch",
                                            MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                // Convert all the temperature settings in the old instrument to °F
                                giso.SensorInformation.SensorHighLimit = new Temperature { Reading = giso.SensorInformation.SensorHighLimit.Reading * 1.8m + 32.0m, };
                                giso.SensorInformation.SensorLowLimit = new Temperature { Reading = giso.SensorInformation.SensorLowLimit.Reading * 1.8m + 32.0m, };
                                // Setting the flag switches the instrument to °F; the limits above
                                // use C × 1.8 + 32, so a 37 °C limit becomes 98.6 °F.
                                giso.SensorInformation.SensorConfiguration |= SensorInformationPacket.SensorConfig.UnitsInOperatorDisplayFahrenheit;
                                // Write that to the instrument
                                using (var sso = new SetSettingsSupportObject(instrument, giso.ConfigurationInformation, giso.LoggerInformation, giso.SensorInformation, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty))
                                {
                                    using (var settingsProgress = new USBOperationProgress(sso))
                                    {
                                        settingsProgress.ShowDialog();
                                    }
                                }
                                isg = new GetStatusAndCalibrationSupportObject(instrument);
                                using (var statusProgress = new USBOperationProgress(isg))
                                {
                                    statusProgress.ShowDialog();
                                    if ((bool)statusProgress.Result == false)
                                    {
                                        MessageBox.Show("Timed out communicating with instrument");
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    // isg is non-null only when a unit conversion was written and re-read, so the
                    // trim uses those fresh values then, and the first read otherwise.
                    iso = giso;
                    if (isg != null)
                    {
                        iso = isg;
                    }
                    using (var ro = new ReadingTrimDialog(instrument, iso, _host.RequestDisplayFormat2()))
                    {
                        if (ro.ShowDialog() == DialogResult.OK)
                        {
                            // The new trim is stamped with the current UTC time and sent together
                            // with the existing trim password; cancelling the dialog writes
                            // nothing.
                            using (var sto = new SetTrimSupportObject(instrument, iso.SensorInformation, ro.trimToSet, DateTime.UtcNow, iso.CalibrationInformation.TrimPassword))
                            {
                                using (var trimProgress = new USBOperationProgress(sto))
                                {
                                    trimProgress.ShowDialog();
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on every return path, including the early returns for timeouts, a rejected
                // password and a declined unit change.
                if (giso != null)
                {
                    giso.Dispose();
                    giso = null;
                }
                if (isg != null)
                {
                    isg.Dispose();
                    isg = null;
                }
            }
        }

        public void FactoryReset(ILoggerConnection connection)
        {
            ConnectedMK1Logger instrument = connection as ConnectedMK1Logger;
            if (instrument != null)
            {
                BlockWaitingForInstall();
                // Same confirmation pattern as the reading trim: owned by the host window, with No
                // as the default.
                if (MessageBox.Show(new Win32Window(_host.GetHandle()),
                                    "A Factory Reset will delete all data currently held within the instrument.{0}{0}Continue with Factory Reset?".F(Environment.NewLine),
                                    "Factory Reset",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2
                            ) == DialogResult.Yes)
                {
                    using (var sso = new FactoryResetSupportObject(instrument))
                    {
                        using (var p = new USBOperationProgress(sso))
                        {
                            p.ShowDialog();
                            // Only success gets a message; a failed reset closes without one.
                            if ((bool)p.Result == true)
                            {
                                MessageBox.Show("Instrument reset to factory settings");
                            }
                        }
                    }
                }
            }
        }

        public void InitialiseExisting(ILoggerConnection connection)
        {
            ConnectedMK1Logger instrument = connection as ConnectedMK1Logger;
            if (instrument != null)
            {
                BlockWaitingForInstall();
                // Reads the current settings so they can be written back unchanged apart from the
                // clock and units; a failed read ends the method with no message.
                using (var iso = new GetSettingsSupportObject(instrument))
                {
                    using (var p = new USBOperationProgress(iso))
                    {
                        p.ShowDialog();
                        if ((bool)p.Result == false)
                        {
                            return;
                        }
                    }
                    // All seven instruction lines are passed through as read, together with the
                    // configuration, logger and sensor packets.
                    using (var sso = new SetSettingsSupportObject(instrument, iso.ConfigurationInformation, iso.LoggerInformation, iso.SensorInformation, iso.InstructionsLine1, iso.InstructionsLine2, iso.InstructionsLine3, iso.InstructionsLine4, iso.InstructionsLine5, iso.InstructionsLine6, iso.InstructionsLine7))
                    {
                        // NB - since in this configuration the trim is left as it is, we don't want to provide any
                        //      information on trims to the configuration dialog or object responsible for
                        //      writing to the logger
                        //      But do set the clock to UTC
                        iso.LoggerInformation.RealTimeClock = UtcDateTimeOrNotSpecified.UtcNow;
                        // The clock and unit changes are made on the objects already passed to
                        // sso, after it is constructed and before the progress dialog below runs
                        // the write. The unit flag follows the host: cleared for Celsius, set for
                        // Fahrenheit, and left as read for any other units value.
                        switch (_host.RequestDisplayFormat2().UnitsAsEnum)
                        {
                            case UnitsType.Degrees_Celsius:

                                iso.SensorInformation.SensorConfiguration &= ~SensorInformationPacket.SensorConfig.UnitsInOperatorDisplayFahrenheit;
                                break;

                            case UnitsType.Degrees_Fahrenheit:

                                iso.SensorInformation.SensorConfiguration |= SensorInformationPacket.SensorConfig.UnitsInOperatorDisplayFahrenheit;
                                break;
                        }
                        using (var p = new USBOperationProgress(sso))
                        {
                            p.ShowDialog();
                            // Here the start mode comes from the instrument's own logger
                            // information rather than from a dialog, so the message reflects how
                            // the instrument will start with its existing settings; ManualStart
                            // shows nothing.
                            switch (iso.LoggerInformation.Start_Mode)
                            {
                                case TORLANOR.ThermaDataLoggerMK1.Protocol.Types.StartModeEnum.SpecificTime:
                                    this.ShowInstrumentSetupCompleteMessageTimedStart();
                                    break;
                                case TORLANOR.ThermaDataLoggerMK1.Protocol.Types.StartModeEnum.Immediate:
                                case TORLANOR.ThermaDataLoggerMK1.Protocol.Types.StartModeEnum.ImmediateOrSyncStart:
                                case TORLANOR.ThermaDataLoggerMK1.Protocol.Types.StartModeEnum.FutureRTSync:
                                    this.ShowInstrumentSetupCompleteMessage();
                                    break;

                                case TORLANOR.ThermaDataLoggerMK1.Protocol.Types.StartModeEnum.ManualStart:

                                    break;

                            }
                        }
                    }
                }
            }
        }

        private void ShowInstrumentSetupCompleteMessage()
        {
            MessageBox.Show(
                        "Unplug the ThermaData Lite from the USB, and press the button to start the instrument",
                        "Instrument Configuration Complete");
        }

        private void ShowInstrumentSetupCompleteMessageTimedStart()
        {
            MessageBox.Show(
                        "Unplug the ThermaData Lite from the USB, the instrument will start at the time specified.",
                        "Instrument Configuration Complete");
        }

        public void InitialiseDefaults(ILoggerConnection connection)
        {
            ConnectedMK1Logger instrument = connection as ConnectedMK1Logger;
            if (instrument != null)
            {
                BlockWaitingForInstall();
                // The user first picks a set of defaults; cancelling that dialog ends the method
                // before the instrument is contacted.
                using (var cfu = new ChooseDefaultToUseDialog())
                {
                    if (cfu.ShowDialog() == DialogResult.OK)
                    {
                        // The instrument is read only to get its current trim and trim time, which
                        // are carried into the write so that applying defaults keeps the existing
                        // trim.
                        using (var iso = new GetSettingsSupportObject(instrument))
                        {
                            using (var p = new USBOperationProgress(iso))
                            {
                                p.ShowDialog();
                                if ((bool)p.Result == false)
                                {
                                    return;
                                }
                            }
                            using (var sso = new SetSettingsSupportObject(
                                                cfu.Result
                                                , iso.SensorInformation.SensorTrim
                                                , iso.SensorInformation.TrimSetAt
                                                , _host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Degrees_Fahrenheit
                                                , instrument))
                            {
                                using (var p = new USBOperationProgress(sso))
                                {
                                    p.ShowDialog();
                                    // Message selection matches LoggerSettings, keyed on the start
                                    // mode of the chosen defaults.
                                    switch (cfu.Result.StartMode)
                                    {
                                        case StartModeEnum.SpecificTime:
                                            this.ShowInstrumentSetupCompleteMessageTimedStart();
                                            break;
                                        case StartModeEnum.Immediate:
                                        case StartModeEnum.ImmediateOrSyncStart:
                                        case StartModeEnum.FutureRTSync:
                                            this.ShowInstrumentSetupCompleteMessage();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void InitialiseAndStart(ILoggerConnection connection)
        {
            throw new NotImplementedException();
        }

        public void DownloadLogger(ILoggerConnection connection)
        {
            ConnectedMK1Logger instrument = connection as ConnectedMK1Logger;
            if (instrument != null)
            {
                // One read gathers the configuration, logger and sensor packets plus the stored
                // readings; only the Succeeeded, SucceededNoData and FailedTimedOut outcomes lead
                // to any action below.
                using (var download = new DownloadInstrumentSupportObject(instrument))
                {
                    var success = DownloadInstrumentSupportObject.RequestDataReturnType.Unknown;
                    using (var p = new USBOperationProgress(download))
                    {
                        p.ShowDialog();
                        // The outcome starts as Unknown and takes the progress dialog's object
                        // result, cast to the enum.
                        success = (DownloadInstrumentSupportObject.RequestDataReturnType)p.Result;
                    }
                    if (success == DownloadInstrumentSupportObject.RequestDataReturnType.Succeeeded)
                    {
                        // Takes the first sensor description of the matching instrument type. The
                        // ?. turns a missing type into null, which is reported as unsupported
                        // before any reading is converted.
                        var instrumentInformation = this.GetInstrument(download.ConfigurationInformation.ProductCode, download.ConfigurationInformation.Manufacturer)?.SensorInformation[0];
                        if (instrumentInformation == null)
                        {
                            ShowUnsupportedInstrumentTypeDialog(download.ConfigurationInformation.ProductCode, download.ConfigurationInformation.Manufacturer);
                            return;
                        }
                        List<IHistoricReading> hrs = new List<IHistoricReading>();
                        var excludedReadings = 0;
                        // A reading is kept only when its time stamp exists and its State is
                        // HasValue; others are counted, and the count goes to the trace. For
                        // example, 100 stored readings with 3 unset time stamps give 97 historic
                        // readings and a trace line reporting 3 excluded.
                        foreach (var savedReading in download.Readings)
                        {
                            if (savedReading.IndicatedDateTime == null)
                            {
                                excludedReadings++;
                                continue;
                            }
                            if (savedReading.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.HasValue)
                            {
                                excludedReadings++;
                                continue;
                            }
                            hrs.Add(new HistoricReading(savedReading, instrumentInformation));
                        }
                        analytics?.TrackEvent("ThermaDataLite-Download-OK", string.Empty, "ThermaDataLite-Download-OK", value: hrs.Count);
                        Trace.WriteLine("{0} excluded as invalid".F(excludedReadings));
                        // Multiplying the comparison by -1 sorts newest first, so the list handed
                        // to the host starts with the latest reading.
                        hrs.Sort((a, b) =>
                            {
                                return -1 * a.timeOfReading.CompareTo(b.timeOfReading);
                            }
                            );
                        // The document name is built from the instrument name and the local time
                        // of the first reading. With the name Fridge, a first reading at 14:05 and
                        // a 24-hour display, it reads Fridge(<date>@14.05(d-m-y)).msdb, where
                        // <date> is ConvertDateTime's output with '-' separators.
                        var firstReading = download.ConfigurationInformation.FirstReading.Value.ToLocalTime();
                        var rf = new ThermaDataLoggerAddIn.ReadingFormat(_host.RequestDisplayFormat2());
                        var sb = new StringBuilder();
                        sb.Append(download.ConfigurationInformation.InstrumentName);
                        sb.Append("(");
                        sb.Append(rf.ConvertDateTime(firstReading, "-"));
                        sb.Append("@");
                        sb.Append(firstReading.ToString("HH.mm"));
                        // The order tag is chosen from the time format alone: a 24-hour display
                        // gives d-m-y, any other gives m-d-y.
                        if (rf.TimeFormat == DataViewerPipelineCommon.TimeServices.TimeChoices.Time24H)
                        {
                            sb.Append("(d-m-y)");
                        }
                        else
                        {
                            sb.Append("(m-d-y)");
                        }
                        sb.Append(").msdb");
                        // Metadata stored alongside the readings describes a single channel, index
                        // 0: recording interval, acquisition time and zone, alarms enabled, the
                        // input name, limits in °C, and the trim.
                        var aai = new LogAdditionalInformation3();
                        // The uint cast truncates TotalSeconds, so a 90.5 second interval would be
                        // stored as 90.
                        aai.RecordingIntervalInSeconds = (uint)download.LoggerInformation.RecordingInterval.TotalSeconds;
                        aai.AcquisitionTime = DateTime.UtcNow;
                        aai.AcquisitionTimeZoneOffset = TimeZoneHelper.Current;
                        aai.AlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
                        aai.AlarmDisabled[0] = false;
                        aai.HighAlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
                        aai.HighAlarmDisabled[0] = false;
                        aai.LowAlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
                        aai.LowAlarmDisabled[0] = false;
                        aai.Input1Type = 1;
                        aai.Input2Type = 0;
                        aai.InputNames = new SerializableConcurrentDictionary<int, string>();
                        aai.InputNames[0] = download.ConfigurationInformation.InstrumentName;
                        aai.LogStoppedDueToFlatBattery = false;
                        aai.LoggerInternalClockAtAcquisition = download.LoggerInformation.RealTimeClock.Value;
                        aai.LoggerSerialNumber = download.ConfigurationInformation.SerialNumber.ToStringWithPrefix();
                        aai.LoggerType = download.ConfigurationInformation.ProductCode.ToString();
                        aai.Notes = string.Empty;
                        aai.ShowLegacyLoggerSaveAsDialog = true;
                        // Records which scale the instrument displayed in, using the same
                        // Fahrenheit flag that ToDegreesCForStudio checks.
                        aai.LogAcquiredByDeviceIn = download.SensorInformation.SensorConfiguration.HasFlag(SensorInformationPacket.SensorConfig.UnitsInOperatorDisplayFahrenheit) ?
                                                    DataViewerPipelineCommon.LogAdditionalInformationAcquiredIn.DegreesFahrenheit :
                                                    DataViewerPipelineCommon.LogAdditionalInformationAcquiredIn.DegreesCentigrade;
                        // Limits are stored in °C; ToDegreesCForStudio converts them only when the
                        // instrument's Fahrenheit flag is set.
                        aai.HighLimits = new SerializableConcurrentDictionary<int, decimal>();
                        aai.HighLimits[0] = ToDegreesCForStudio(download.SensorInformation.SensorHighLimit, download);
                        aai.LowLimits = new SerializableConcurrentDictionary<int, decimal>();
                        aai.LowLimits[0] = ToDegreesCForStudio(download.SensorInformation.SensorLowLimit, download);
                        aai.readingTrims = new SerializableConcurrentDictionary<int, decimal>();
                        // The trim reading is stored as read, with no unit conversion.
                        aai.readingTrims[0] = download.SensorInformation.SensorTrim.Reading;
                        aai.readingTrimsSetAt = new SerializableConcurrentDictionary<int, DateTime>();
                        aai.readingTrimsSetAt[0] = download.SensorInformation.TrimSetAt.Value;
                        // The sorted readings, the built name and the serialized metadata go to
                        // the host in a single call that creates a new document.
                        _host.MassAddHistoricDataNewFile(hrs, sb.ToString(), aai.Serialize());
                    }
                    // The three outcome checks are independent if statements; any other outcome,
                    // such as Unknown, ends without a message.
                    if (success == DownloadInstrumentSupportObject.RequestDataReturnType.SucceededNoData)
                    {
                        MessageBox.Show("The instrument contained no data");
                        analytics?.TrackEvent("ThermaDataLite-Download-NoData", string.Empty, "ThermaDataLite-Download-NoData");
                    }

                    if (success == DownloadInstrumentSupportObject.RequestDataReturnType.FailedTimedOut)
                    {
                        MessageBox.Show("Timed-out communicating with the instrument");
                        analytics?.TrackEvent("ThermaDataLite-Download-Timeout", string.Empty, "ThermaDataLite-Download-Timeout");
                    }
                }
            }
            else
            {
                analytics?.TrackEvent("ThermaDataLite-Download", string.Empty, "ThermaDataLite-Download");
            }
        }

        /// <summary>
        /// Used for both the high and the low limit. The Fahrenheit flag is read from the
        /// downloaded sensor information, not from the host: with the flag set, 50 °F gives (50 −
        /// 32) / 1.8 = 10; without it, the value is returned unchanged.
        /// </summary>
        private decimal ToDegreesCForStudio(TORLANOR.ThermaDataLoggerMK1.Protocol.Types.Temperature sensorHighLimit, DownloadInstrumentSupportObject iso)
        {
            if (iso.SensorInformation.SensorConfiguration.HasFlag(SensorInformationPacket.SensorConfig.UnitsInOperatorDisplayFahrenheit))
            {
                return (sensorHighLimit.Reading - 32.0m) / 1.8m;
            }
            else
            {
                return sensorHighLimit.Reading;
            }
        }

        /// <summary>
        /// The reported product code and manufacturer are formatted into the message text.
        /// </summary>
        private void ShowUnsupportedInstrumentTypeDialog(TORLANOR.ThermaDataLoggerMK1.Protocol.Types.TORLANORProductCode value, InstrumentManufacturerEnum manufacturer)
        {
            MessageBox.Show("Instrument isn't supported on this version of the ThermaData Lite add-in for Studio{0}{0}Instrument reports it is a {1} by {2}".F(Environment.NewLine, value, manufacturer)
                            , "Unrecognised instrument type");
        }

        /// <summary>
        /// Linear search over the registered variants. An entry matches only when its ModelCode,
        /// wrapped as a product code, equals the reported code, and it derives from the
        /// ProductVariants base type with the same manufacturer. The same model code can therefore
        /// map to a different entry for each manufacturer.
        /// </summary>
        private ILoggerType GetInstrument(TORLANORProductCode productCode, InstrumentManufacturerEnum manufacturer)
        {
            foreach (var instrument in supportedInstrumentTypes)
            {
                if (new TORLANORProductCode(instrument.ModelCode) == productCode)
                {
                    if ((instrument is TORLANOR.ThermaDataLite.ProductVariants.ThermaData_Lite_Base tdlb) && (manufacturer == tdlb.Manufacturer))
                    {
                        return instrument;
                    }
                }
            }
            return null;
        }

        public void GetStatus(ILoggerConnection connection)
        {
            var download = false;
            ConnectedMK1Logger instrument = connection as ConnectedMK1Logger;
            if (instrument != null)
            {
                BlockWaitingForInstall();
                // The status dialog appears only when the progress dialog closes with OK and its
                // result is true; both failure routes show the same message.
                using (var iso = new GetStatusSupportObject(instrument))
                {
                    using (var p = new USBOperationProgress(iso))
                    {
                        if (p.ShowDialog() == DialogResult.OK)
                        {
                            if ((bool)p.Result == true)
                            {
                                // The status dialog is owned by the host window, and the firmware
                                // version comes from the connection rather than from the status
                                // read.
                                using (var f = new StatusDialog(iso, _host.RequestDisplayFormat2(), instrument.FirmwareVersion))
                                {
                                    f.ShowDialog(new Win32WindowWrapper(_host.GetHandle()));
                                    download = f.DoDownload;
                                }
                            }
                            else
                            {
                                MessageBox.Show("Error occurred communication with ThermaData Lite");
                            }
                        }
                        else
                        {
                            MessageBox.Show("Error occurred communication with ThermaData Lite");
                        }
                    }
                }
            }
            // A download requested in the status dialog runs only after the status support object
            // and its progress dialog have been disposed, and it reuses the same connection.
            if (download)
            {
                this.DownloadLogger(connection);
            }
        }

        #endregion

        /// <summary>
        ///     We have an issue that we can't actually do anything useful with the SetupDi Rest API
        ///     from .Net 3.5 because of the new prevention methods they have in place with Win10.
        ///     If we attempt things like individually begin, enumerate and end install sets we will
        ///     get confusing side effects so here we just hang about until the .Net 3.5 class says
        ///     everything is back to normal.
        /// </summary>
        private void BlockWaitingForInstall()
        {
            try
            {
                // With a zero timeout CMP_WaitNoPendingInstallEvents returns at once: zero means
                // no device installation is pending, and any other value makes the loop wait 100
                // ms and ask again.
                while (NativeMethods.CMP_WaitNoPendingInstallEvents(0) != 0)
                {
                    Thread.Sleep(100);
                }
            }
            catch (DllNotFoundException)
            {
                // Cfgmgr32 belongs to Windows: where it is missing, no device installation is pending.
            }
            // Looks for a ready, removable, FAT-formatted drive whose total size is exactly 81408
            // bytes; finding one returns at once. Otherwise a pending-installation dialog is
            // shown, and the method returns when it closes. Drives that are not ready are skipped
            // before DriveFormat is read.
            foreach (var drv in DriveInfo.GetDrives())
            {
                if (drv.IsReady == false)
                {
                    continue;
                }
                if (drv.DriveFormat.Contains("FAT") == false)
                {
                    continue;
                }
                if (drv.DriveType != DriveType.Removable)
                {
                    continue;
                }
                if (drv.TotalSize != 81408)
                {
                    continue;
                }
                if (drv.IsReady == false)
                {
                    continue;
                }
                return;
            }
            using (PendingInstallation pi = new PendingInstallation())
            {
                pi.ShowDialog();
            }
        }

        public void GetCurrentTemperature(ILoggerConnection connection)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Public Properties

        public IList<IButtonRequestObject> Buttons
        {
            get
            {
                var list = new List<IButtonRequestObject>();
                list.AddRange(_buttons.Values);
                // Sorted with Comparison, so the buttons come back in ascending Weighting order; a
                // fresh list is built on each get.
                list.Sort(Comparison);
                return list;
            }
        }

        public bool InhibitReadings
        {
            get
            {
                return _inhibitReadings;
            }
            set
            {
                _inhibitReadings = value;
            }
        }

        /// <summary>
        /// Name and STOODescription both return the assembly title.
        /// </summary>
        public string Name
        {
            get
            {
                return sTOODescription;
            }
        }

        public string STOODescription
        {
            get
            {
                return sTOODescription;
            }
        }

        public Image STOOImage
        {
            get
            {
                // Without an audience provider from the host, the TORLANOR image is used.
                var iapt = _passedInHostForAudience;
                if (iapt != null)
                {
                    if (iapt.GetTargetAudience() == TargetAudience.NortaRio)
                    {
                        return Resources.TORSAVIO_STDO_normal;
                    }
                    else
                    {
                        return Resources.TORLANOR_STDO_normal;
                    }
                }
                return Resources.TORLANOR_STDO_normal;
            }
        }

        public Image STOOWashoutImage
        {
            get
            {
                // The washout image follows the same audience choice as STOOImage, with the same
                // fallback when no audience provider was passed in.
                var iapt = _passedInHostForAudience;
                if (iapt != null)
                {
                    if (iapt.GetTargetAudience() == TargetAudience.NortaRio)
                    {
                        return Resources.TORSAVIO_STDO_washout;
                    }
                    else
                    {
                        return Resources.TORLANOR_STDO_washout;
                    }
                }
                return Resources.TORLANOR_STDO_washout;
            }
        }

        public IList<IOptionsPage> OptionsPages
        {
            get
            {
                return _optionsPages;
            }
        }

        public IList<SupportedFileTypes> supportedFileTypes
        {
            get
            {
                return _supportedFileTypes;
            }
        }

        public Version Version
        {
            get
            {
                return _version;
            }
        }

        #endregion

        #region IMSDataSource Members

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

        private bool ShouldButtonsBeLitUp()
        {
            return _connectedLoggers.Count > 0;
        }

        public void ButtonStateChangeOccured(Guid buttonID, bool newState)
        {
            // The Options OK broadcast is handled here rather than by a button. Any other ID is
            // forwarded only when it belongs to one of this add-in's buttons, so unknown IDs are
            // ignored.
            if (buttonID.CompareTo(BroadcastButtonID.OptionsOKButton) == 0)
            {
                SaveOptionsPages();
            }
            else
            {
                if (_buttons.ContainsKey(buttonID))
                {
                    _buttons[buttonID].ButtonStateChange(newState);
                }
            }
        }

        /// <summary>
        /// Kept apart because the pages are WPF: where WPF is missing (mono), the button handling
        /// above still runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveOptionsPages()
        {
            foreach (var page in _optionsPages)
            {
                // The explicit cast throws if a page is not the AddInViews options page type;
                // pages whose inner page does not implement ISaveable are skipped.
                var saveable = ((TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage)page).page as ISaveable;
                if (saveable != null)
                {
                    saveable.Save();
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Unhooking and disabling the notifier first stops further USB callbacks from starting
            // rescans while the buttons are torn down.
            if (UsbDeviceNotifier != null)
            {
                UsbDeviceNotifier.OnDeviceNotify -= NotifyOfUSBDeviceChanges;
                UsbDeviceNotifier.Enabled = false;
                UsbDeviceNotifier = null;
            }
            if (_buttons != null)
            {
                // The values are copied before Clear so each button can still be disposed after
                // the dictionary is emptied. Because _buttons is then null, a second Dispose call
                // skips this block.
                var tmpList = _buttons.Values.ToList();
                _buttons.Clear();
                foreach (var tmp in tmpList)
                {
                    tmp.Dispose();
                }
                _buttons = null;
            }
        }

        #region ISupportTurningOnOff Members

        public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
        {
        }

        #endregion

        #endregion

        #region IMSDataSource Members

        public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
        {
            // Each cast yields null when the host lacks that interface; analytics and the audience
            // provider are null-checked where they are used, but _host is used directly.
            _passedInHostForAudience = host as ITellYouWhichTargetAudience;
            _host = host as IMSDataSourceHost8;
            analytics = host as IProvideAnalytics;
            logger = host as IDiagnosticsLogger;
            // CreateSubKey opens the defaults key, creating it first if it is absent, and the
            // empty using block closes it at once.
            using (var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\ThermaData Lite\Defaults"))
            {
            }
            // The exception filter catches only the load failures that arise when WPF is absent;
            // any other exception still propagates out of initialisation.
            try
            {
                AddDefaultsOptionsPage();
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
            {
                // The Defaults page is WPF: where WPF is missing (mono), the add-in runs without it.
            }
            // Writes the identities of the protocol, Stateless and LibUsbDotNet assemblies to the
            // trace, which also loads each of them at this point.
            Trace.WriteLine(typeof(TORLANOR.ThermaDataLoggerMK1.Protocol.TORLANOR_ThermaDataLite).Assembly.ToString());
            Trace.WriteLine(typeof(Stateless.Graph.State).Assembly.ToString());
            Trace.WriteLine(typeof(LibUsbDotNet.UsbDevice).Assembly.ToString());
            // The notifier is enabled before its handler is attached, so an event raised in
            // between is not seen.
            UsbDeviceNotifier.Enabled = true;
            UsbDeviceNotifier.OnDeviceNotify += NotifyOfUSBDeviceChanges;

            // Each call registers one button under its parsed GUID and hooks its Clicked event to
            // the Wrap method that resolves a connection and calls the matching operation; the
            // leading number is different for every button.
            AddButtonToListAndHookButtonClick(new UIButton(1, new Guid(GetDataGuid), Resources.ThermaDataLoggerAddIn_GetData, "&Download", MakeTabCategory(RibbonTabName, "&Data"), "Downloads data from the logger and opens it in a new document"), DownloadLoggerWrap);
            AddButtonToListAndHookButtonClick(new UIButton(10, new Guid(InitialiseExistingAndStart), Resources.ThermaDataLoggerAddIn_InitExistingStart, "&Initialse And Start", MakeTabCategory(RibbonTabName, "&Control"), "Starts the Logger with its existing settings."), InitialiseAndStartWrap);
            AddButtonToListAndHookButtonClick(new UIButton(9, new Guid(InitializeDefaultsGuid), Resources.ThermaDataLoggerAddIn_InitDefault, "&Initialse Default Settings", MakeTabCategory(RibbonTabName, "&Control"), "Initialise the Instrument with default settings."), InitialiseDefaultsWrap);
            AddButtonToListAndHookButtonClick(new UIButton(8, new Guid(InitializeExistingGuid), Resources.ThermaDataLoggerAddIn_InitExisting, "&Initialise Existing Settings", MakeTabCategory(RibbonTabName, "&Control"), "Initialise the Instrument with existing settings."), InitialiseExistingWrap);
            AddButtonToListAndHookButtonClick(new UIButton(7, new Guid(FactoryResetGuid), Resources.ThermaDataLoggerAddIn_factoryreset, "&Factory Reset", MakeTabCategory(RibbonTabName, "&Control"), "Resets the instrument to the settings it came out of the factory (including trim)."), FactoryResetWrap);
            AddButtonToListAndHookButtonClick(new UIButton(2, new Guid(StartGuid), Resources.ThermaDataLoggerAddIn_start, "&Start", MakeTabCategory(RibbonTabName, "&Control"), "Starts the Logger."), StartLoggerWrap);
            AddButtonToListAndHookButtonClick(new UIButton(3, new Guid(StopGuid), Resources.ThermaDataLoggerAddIn_Stop, "S&top", MakeTabCategory(RibbonTabName, "&Control"), "Stops the Logger."), StopLoggerWrap);
            AddButtonToListAndHookButtonClick(new UIButton(4, new Guid(SettingsGuid), Resources.ThermaDataLoggerAddIn_settings, "&Logger Settings", MakeTabCategory(RibbonTabName, "&Control"), "Allows you to configure the logger, including\n* Logging Interval\n* Whether the logger wraps round\n* Alarm Limits"), LoggerSettingsWrap);
            AddButtonToListAndHookButtonClick(new UIButton(5, new Guid(StatusGuid), Resources.ThermaDataLoggerAddIn_status, "St&atus", MakeTabCategory(RibbonTabName, "&Control"), "Retrieves the status of the logger"), GetStatusWrap);
            AddButtonToListAndHookButtonClick(new UIButton(6, new Guid(ReadingTrimGuid), Resources.ThermaDataLoggerAddIn_ReadingTrim, "&Reading    Trim", MakeTabCategory(RibbonTabName, "&Control"), "Configures the Reading Trim of the logger.\n\nThis gives one the opportunity to add an offset to the reading to correct any known inaccuracies."), ReadingTrimWrap);
            // No logger is known yet at this point, so this disables every button;
            // DeviceList_Changed enables them once a logger is found.
            UpdateButtonEnables();

            // Ten variants are registered, and GetInstrument tries them in this order.
            supportedInstrumentTypes.Add(new TORLANOR_White_ThermaDataLite());
            supportedInstrumentTypes.Add(new TORLANOR_Yellow_ThermaDataLite());
            supportedInstrumentTypes.Add(new TORLANOR_Blue_ThermaDataLite());
            supportedInstrumentTypes.Add(new TORLANOR_Black_ThermaDataLite());

            supportedInstrumentTypes.Add(new TORSAVIO_White_ThermaDataLite());
            supportedInstrumentTypes.Add(new TORSAVIO_Yellow_ThermaDataLite());
            supportedInstrumentTypes.Add(new TORSAVIO_Blue_ThermaDataLite());
            supportedInstrumentTypes.Add(new TORSAVIO_Black_ThermaDataLite());

            supportedInstrumentTypes.Add(new TORLANOR_StainlessSteelReplacement());
            supportedInstrumentTypes.Add(new TORSAVIO_StainlessSteelReplacement());
            // Changed is attached before the first explicit scan, so devices already plugged in
            // are picked up by that scan and later changes by the event.
            list = UsbDeviceList.Open(typeof(ThermaDataLiteDataSource), "SimulatedUsbLoggers", "SimulatedUsbLoggers.SimulatedUsbLoggerList");
            list.Changed += DeviceList_Changed;
            DeviceList_Changed(this, null);
            return true;
        }

        /// <summary>
        /// NoInlining keeps this method a separate JIT unit. The WPF types it references therefore
        /// load only when it is first called, inside the try in InitialiseDataSource, where the
        /// load failure can be caught.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddDefaultsOptionsPage()
        {
            _optionsPages.Add(new OptionsPage(
                                                "ThermaData® Lite - Defaults"
                                            , new Options___Defaults(_host)
                                            , new Guid("{A96B6332-5066-4D27-A7A5-AFF24D1CAFD7}")
                                            , "Defaults"
                                            , new Point(700, 550)
                                            )
                            );
        }

        /// <summary>
        /// Devices that report this serial number are never added to the connected loggers.
        /// </summary>
        readonly TORLANOR.ThermaDataLoggerMK1.Protocol.Types.SerialNumber snToBlock = new SerialNumber("D01010101");

        /// <summary>
        /// Rebuilds the connected-logger set from the present HID devices. A connection whose
        /// ConnectionID contains a present device's path is carried over, and a new device gets a
        /// ConnectedMK1Logger keyed by serial number. Whatever is left in the old dictionary
        /// belongs to devices that have gone and is disposed. For example, old {A, B} with devices
        /// A and C present gives new {A, C} and disposes B.
        /// </summary>
        private void DeviceList_Changed(object sender, HidSharp.DeviceListChangedEventArgs e)
        {
            // ToArray takes a snapshot before the lock, so the rest of the method works on a fixed
            // set of devices.
            var hidDevices = list.GetHidDevices().ToArray();
            // The lock is taken on the dictionary object current at entry, which this method then
            // replaces.
            lock (_connectedLoggers)
            {
                var newList = new ConcurrentDictionary<SerialNumber, ILoggerConnection>();
                foreach (HidSharp.HidDevice hidDevice in hidDevices)
                {
                    // Only HID paths containing this vendor and product string are considered; the
                    // notifier handler filters on the same two IDs.
                    if (hidDevice.DevicePath.Contains("vid_0483&pid_a270"))
                    {
                        var thisConnection = false;
                        foreach (var loggerInList in _connectedLoggers)
                        {
                            if (loggerInList.Value.ConnectionID != null && loggerInList.Value.ConnectionID.Contains(hidDevice.DevicePath))
                            {
                                ILoggerConnection ilc;
                                // A connection that can no longer be taken out of the old
                                // dictionary is skipped, and the search moves on to the next
                                // entry.
                                if (_connectedLoggers.TryRemove(loggerInList.Key, out ilc) == false)
                                {
                                    continue;
                                }
                                newList[loggerInList.Key] = ilc;
                                thisConnection = true;
                                break;
                            }
                        }
                        if (thisConnection == false)
                        {
                            try
                            {
                                // An empty serial number, the blocked serial, or any exception
                                // while reading it leaves the device out. Two devices with the
                                // same serial number end up as a single entry, with the later one
                                // replacing the earlier.
                                var serialNumberStr = hidDevice.GetSerialNumber();
                                if (string.IsNullOrEmpty(serialNumberStr) == false)
                                {
                                    // This could be a factory device which if connected
                                    // causes problems - so let's check
                                    var serialNumber = new SerialNumber(serialNumberStr);
                                    if (serialNumber != snToBlock)
                                    {
                                        // The new connection is created from the HID device path.
                                        newList[serialNumber] = new ConnectedMK1Logger(hidDevice.DevicePath);
                                    }
                                }
                            }
                            catch
                            {
                                // Ignore, no-op.  This means we can't use the device but that's not a fatal error
                            }
                        }
                    }
                }
                // Connections still in the old dictionary here were not matched to any present
                // device, so they are cleared out and disposed when they are disposable.
                if (_connectedLoggers.Count > 0)
                {
                    var tmpLoggers = _connectedLoggers.ToArray();
                    _connectedLoggers.Clear();
                    foreach (var tmpLogger in tmpLoggers)
                    {
                        if (tmpLogger.Value is IDisposable)
                        {
                            (tmpLogger.Value as IDisposable).Dispose();
                        }
                    }
                }
                // The new dictionary is swapped in before the enables are updated, so the button
                // state matches the set just built.
                _connectedLoggers = newList;
                UpdateButtonEnables();
            }
        }

        public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Joins tab and group with '|'; for example, RibbonTabName with "&amp;Control" gives the
        /// tab name followed by "|&amp;Control".
        /// </summary>
        private string MakeTabCategory(string ribbonTabName, string download)
        {
            return ribbonTabName + "|" + download;
        }

        /// <summary>
        /// Adding a button under an existing GUID replaces the stored entry, and the Clicked
        /// handler is attached to the new button.
        /// </summary>
        private void AddButtonToListAndHookButtonClick(UIButton button, EventHandler<EventArgs> clickHandler)
        {
            _buttons[button.Guid] = button;
            button.Clicked += clickHandler;
        }

        /// <summary>
        /// Acts only on arrivals and completed removals of vendor 0x0483, product 0xA270. Each
        /// match starts a new thread to rescan, so the notifier callback returns without waiting
        /// for the HID enumeration; other event types and devices are ignored.
        /// </summary>
        private void NotifyOfUSBDeviceChanges(object sender, DeviceNotifyEventArgs e)
        {
            switch (e.EventType)
            {
                case EventType.DeviceArrival:
                case EventType.DeviceRemoveComplete:
                    {
                        if (e.Device == null)
                        {
                            return;
                        }
                        if (e.Device.IdVendor != 0x0483)
                        {
                            return;
                        }
                        if (e.Device.IdProduct != 0xA270)
                        {
                            return;
                        }
                        new Thread(new ThreadStart(() =>
                            {
                                DeviceList_Changed(this, null);
                            })).Start();
                        break;
                    }
            }
        }

        /// <summary>
        /// Every button follows one rule: enabled exactly when at least one logger is connected.
        /// </summary>
        private void UpdateButtonEnables()
        {
            foreach (KeyValuePair<Guid, UIButton> item in _buttons)
            {
                item.Value.Enabled = (_connectedLoggers.Count > 0);
            }
        }

        /// <summary>
        /// This and the other Wrap methods share one pattern: PromptForConnection picks the
        /// connection, and a null result means the click does nothing.
        /// </summary>
        private void ReadingTrimWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                ReadingTrim(ilc);
            }
        }

        /// <summary>
        /// Returns the connected logger only when exactly one is present; with none, or with two or
        /// more, it returns null and the clicked operation does not run.
        /// </summary>
        private ILoggerConnection PromptForConnection()
        {
            if (_connectedLoggers.Count == 0)
            {
                return null;
            }
            if (_connectedLoggers.Count == 1)
            {
                return _connectedLoggers.First().Value;
            }
            return null;
        }

        private void GetStatusWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                GetStatus(ilc);
            }
        }

        private void LoggerSettingsWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                LoggerSettings(ilc);
            }
        }

        private void StopLoggerWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                StopLogger(ilc);
            }
        }

        private void StartLoggerWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                StartLogger(ilc);
            }
        }

        private void FactoryResetWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                FactoryReset(ilc);
            }
        }

        private void InitialiseExistingWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                InitialiseExisting(ilc);
            }
        }

        private void InitialiseDefaultsWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                InitialiseDefaults(ilc);
            }
        }

        private void InitialiseAndStartWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                InitialiseAndStart(ilc);
            }
        }

        private void DownloadLoggerWrap(object sender, EventArgs e)
        {
            ILoggerConnection ilc = PromptForConnection();
            if (ilc != null)
            {
                DownloadLogger(ilc);
            }
        }

        /// <summary>
        /// Orders UIButtons by ascending Weighting; if either object is not a UIButton the result
        /// is -1, which places ra first.
        /// </summary>
        private int Comparison(IButtonRequestObject ra, IButtonRequestObject rb)
        {
            var uia = ra as UIButton;
            var uib = rb as UIButton;
            if (uia != null && uib != null)
            {
                return uia.Weighting.CompareTo(uib.Weighting);
            }
            return -1;
        }

        #endregion

        #region Nested type: NativeMethods

        /// <summary>
        /// Holds the Windows configuration manager import used by BlockWaitingForInstall; a missing
        /// Cfgmgr32.dll surfaces at the call as DllNotFoundException, which that method catches.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("Cfgmgr32.dll")]
            public static extern uint CMP_WaitNoPendingInstallEvents(uint timeout);

        }
        #endregion
    }
}
