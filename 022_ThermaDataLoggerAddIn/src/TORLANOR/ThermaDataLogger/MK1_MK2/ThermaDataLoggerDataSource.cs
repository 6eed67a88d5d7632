using System;
using System.AddIn;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Interop;
using System.Xml.Serialization;
using DataViewerPipelineCommon;
using MSDataSource.AddInViews;
using ThermaDataLoggerAddIn;
using TORLANOR.ThermaDataStudio;
using Resources = ThermaDataLoggerAddIn.Properties.Resources;
using Task = ThermaDataLoggerAddIn.Task;

namespace TORLANOR.ThermaDataLogger.MK1_MK2
{
    /// <summary>
    /// The data source for the Mk1 and Mk2 ThermaData Loggers (serial port or USB cradle). Each button runs the
    /// add-in's tasks on the chosen port through a CommunicationDialog and opens the matching dialog; the port
    /// choice and the default settings are its two options pages.
    /// </summary>
    [AddIn("ThermaDataLogger", Description = "ThermaDataLogger Mk1 and Mk2", Publisher = "TORLANOR Ltd", Version = "1.0.0.0")]
    public class ThermaDataLoggerDataSource : IMSDataSource, ISupportTurningOnOff
    {
        private const string RibbonTabName = "&ThermaDataLogger";

        private readonly Dictionary<Guid, Action> _buttonActions = new Dictionary<Guid, Action>();
        private readonly List<IButtonRequestObject> _buttons = new List<IButtonRequestObject>();
        private readonly List<MSDataSource.AddInViews.IOptionsPage> _optionsPages = new List<MSDataSource.AddInViews.IOptionsPage>();
        private IMSDataSourceHost _host;
        private ReadingFormat _readingFormat;
        private string _portName;

        #region IMSDataSource Members

        public IList<IButtonRequestObject> Buttons
        {
            get { return _buttons; }
        }

        public bool InhibitReadings { get; set; }

        public string Name
        {
            get { return Resources.AddInName; }
        }

        /// <summary>
        /// The port choice and default settings pages (WPF), made when the host first asks for them.
        /// </summary>
        public IList<MSDataSource.AddInViews.IOptionsPage> OptionsPages
        {
            get
            {
                if (_optionsPages.Count == 0)
                {
                    _optionsPages.Add(new OptionsPage(new PortSelection(_host, true), new Guid("{6C0B3E0B-7A43-4C8E-9E0F-3B1C2D8A5E11}"),
                        Resources.SelectedPortOptionsPageCaption, Resources.SelectedPortOptionsPageTitle));
                    _optionsPages.Add(new OptionsPage(new DefaultSettings(_host, _readingFormat, DefaultSettings.DefaultSettigsOptions.All),
                        new Guid("{0F7D4C2A-5B86-4E1D-A3C9-8E2F6B1D7A42}"), Resources.AddInName + " - Default Settings", Resources.ConfigureDefaultsTab));
                }
                return _optionsPages;
            }
        }

        public IList<SupportedFileTypes> supportedFileTypes
        {
            get { return new List<SupportedFileTypes>(); }
        }

        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
        {
            _host = host;
            var host2 = host as IMSDataSourceHost2;
            _readingFormat = new ReadingFormat(host2 != null ? host2.RequestDisplayFormat2() : null);

            AddButton("{3E9B1F4C-2D7A-4B6E-9C15-A0D4E8F2B631}", Resources.ThermaDataLoggerAddIn_GetData, "&New Document", "&Data", GetData);
            AddButton("{7A2C5E91-4F3B-4D08-B6E2-1C9D8A7F5E24}", Resources.ThermaDataLoggerAddIn_status, "St&atus", "&Control", ShowStatus);
            AddButton("{B5D13A7E-6C2F-4E9A-8D41-F3A0C7B9E152}", Resources.ThermaDataLoggerAddIn_settings, "&Logger Settings", "&Control", ShowLoggerSettings);
            AddButton("{4F8E2B6D-1A9C-4C37-A5E0-D2B7F9C1E683}", Resources.ThermaDataLoggerAddIn_ReadingTrim, "&Reading Trim", "&Control", ShowReadingTrim);
            AddButton("{E1C7A3D9-8B5F-4A26-9E03-6D4B2F8C1A75}", Resources.ThermaDataLoggerAddIn_InitExisting, "&Existing Settings", "&Initialise", SendExistingSettings);
            AddButton("{2B6F9D3A-5E1C-4F87-B0A4-C8E3D7A91F26}", Resources.ThermaDataLoggerAddIn_InitDefault, "&User Defaults", "&Initialise", () => RunTasks(new GetStatusTask(false), new SendUserDefaultsTask()));
            AddButton("{9D4A7C2E-3F6B-4E15-8A9D-B1F0E5C3A847}", Resources.ThermaDataLoggerAddIn_clear, "E&rase", "&Tools", () => RunTasks(new GetStatusTask(false), new ResetLoggerTask()));
            AddButton("{C3E8B1F5-7D2A-4A69-9F14-E6A2D0B8C593}", Resources.ThermaDataLoggerAddIn_configuration_application, "&Factory Settings", "&Tools", () => RunTasks(new GetStatusTask(false), new SendFactorySettingsTask()));
            AddButton("{5A1D8E3C-9B4F-4D72-A6E8-F0C2B7D5E914}", Resources.ThermaDataLoggerAddIn_factoryreset, "Factory Re&set", "&Tools", () => RunTasks(new GetStatusTask(true), new FactoryResetTask()));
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
        /// The Options OK broadcast keeps the port chosen on the options page; any other ID runs its button.
        /// </summary>
        public void ButtonStateChangeOccured(Guid buttonID, bool newState)
        {
            if (buttonID == BroadcastButtonID.OptionsOKButton)
            {
                if (_optionsPages.Count > 0)
                {
                    SavePortChoice();
                }
                return;
            }
            Action action;
            if (_buttonActions.TryGetValue(buttonID, out action))
            {
                _portName = ChoosePort();
                if (_portName != null)
                {
                    action();
                }
            }
        }

        private void SavePortChoice()
        {
            var portSelection = (PortSelection)_optionsPages[0].page;
            if (portSelection.SelectedPort != null && portSelection.SelectionChanged)
            {
                PortSelection.SaveSelectedPortToRegistry(portSelection.SelectedPort.Name, portSelection.SaveSelectedPort);
            }
        }

        public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
        {
        }

        public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
        {
        }

        public void Dispose()
        {
        }

        #endregion

        #region ISupportTurningOnOff Members

        public string STOODescription
        {
            get { return Resources.ThermaDataLoggerText; }
        }

        public Image STOOImage
        {
            get { return Resources.MK1_MK2T_MK2H; }
        }

        public Image STOOWashoutImage
        {
            get { return Resources.MK1_MK2T_MK2H_washout; }
        }

        #endregion

        #region Buttons

        private void AddButton(string guid, Image icon, string text, string group, Action action)
        {
            var button = new ButtonRequestObject(new Guid(guid), icon, false, true, true, text, RibbonTabName + "|" + group, true);
            _buttons.Add(button);
            _buttonActions[button.Guid] = action;
        }

        /// <summary>
        /// Downloads the readings of the logger on the chosen port into a new document, with the logger's details.
        /// </summary>
        private void GetData()
        {
            var connection = RunTasks(new GetSettingsTask(), new GetDataTask());
            if (connection != null)
            {
                NewDocument(connection.Logger);
            }
        }

        /// <summary>
        /// Hands the downloaded readings and the logger's details to the host as a new document, named after the
        /// serial number (a Mk1's "n/a" with its "/" made a "-") and the time.
        /// </summary>
        private void NewDocument(ILogger logger)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(LogAdditionalInformation)).Serialize(writer, logger.LogAdditionalInfo);
            var name = Resources.AddInName + " " + logger.Info.SerialNumber + " " + DateTime.Now.ToString("yyyy-MM-dd HHmm");
            _host.MassAddHistoricDataNewFile(logger.Readings, string.Join("-", name.Split(Path.GetInvalidFileNameChars())), writer.ToString());
        }

        /// <summary>
        /// Sends the logger's own settings back with its clock set to the PC's.
        /// </summary>
        private void SendExistingSettings()
        {
            var connection = RunTasks(new GetStatusTask(false));
            if (connection != null)
            {
                var info = connection.Logger.Info;
                info.RTC = DateTime.Now;
                RunTasks(new GetStatusTask(false), new SendInformationTask(info));
            }
        }

        private void ShowStatus()
        {
            new StatusDialog(GetLoggerStatus, _readingFormat).ShowDialog();
        }

        private ILogger GetLoggerStatus(string getStatusString, bool getCurrentReadings)
        {
            var connection = RunTasks(new GetStatusTask(getStatusString, getCurrentReadings));
            return connection != null ? connection.Logger : null;
        }

        private void ShowLoggerSettings()
        {
            var connection = RunTasks(new GetSettingsTask());
            if (connection != null)
            {
                new LoggerSettingsDialog(connection.Logger, _readingFormat).ShowDialog();
            }
        }

        private void ShowReadingTrim()
        {
            var connection = RunTasks(new GetStatusTask("Getting Logger Settings", true));
            if (connection != null)
            {
                new ReadingTrimDialog(connection.Logger, _readingFormat).ShowDialog();
            }
        }

        /// <summary>
        /// Opens the port chosen for this button, runs the tasks and closes the port again; null when a task failed.
        /// </summary>
        private LoggerBase RunTasks(params Task[] tasks)
        {
            var connection = new LoggerBase(_portName, _readingFormat);
            var taskList = new List<Task> { new OpenPortTask() };
            taskList.AddRange(tasks);
            taskList.Add(new ClosePortTask());
            var dialog = new CommunicationDialog(taskList, connection);
            new WindowInteropHelper(dialog).Owner = _host.GetHandle();
            return dialog.ShowDialog() == true ? connection : null;
        }

        /// <summary>
        /// The port saved with "Show COM Port Selection" off, else the one picked in the port selection dialog.
        /// </summary>
        private static string ChoosePort()
        {
            if (PortSelection.SaveSelectedInRegistry)
            {
                return PortSelection.SelectedPortInRegistry;
            }
            var dialog = new PortSelectionDialog();
            return dialog.ShowDialog() == true ? dialog.SelectedPort.Name : null;
        }

        #endregion
    }
}
