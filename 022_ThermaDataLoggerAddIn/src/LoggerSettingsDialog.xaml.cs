/*
 * Shows a settings window for one connected logger, built around a shared settings control
 * (commonSettingsUpLogger) that is first filled from the logger's info, with the window title
 * tracking that control's title and modified state. Stop, Start and Send Settings each build an
 * ordered list of communication tasks and run it in a modal CommunicationDialog over a new
 * LoggerBase on the logger's port. When the dialog succeeds, the logger it read back replaces
 * _logger and is loaded back into the control. A defaults button offers user, factory and
 * registry-saved setting sets in a popup menu, clamped to the device type's alarm limits before
 * loading. Closing with unsent changes asks for confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using ThermaDataLoggerAddIn.Properties;

namespace ThermaDataLoggerAddIn
{
    /// <summary>
    ///     Interaction logic for LoggerSettingsDialog.xaml
    /// </summary>
    public partial class LoggerSettingsDialog
    {
        /// <summary>
        /// Not readonly because each successful device action replaces it with the logger read back
        /// over that connection, so later actions use the newest port and info.
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// The same reading format goes to every control initialisation and every new connection.
        /// </summary>
        private readonly ReadingFormat _readingFormat;

        public LoggerSettingsDialog(ILogger logger, ReadingFormat readingFormat)
        {
            InitializeComponent();

            _logger = logger;
            _readingFormat = readingFormat;

            // Seeds the control from the device's current settings, not from any saved defaults.
            commonSettingsUpLogger.Initialise(_logger.Info, _readingFormat);

            commonSettingsUpLogger.SettingChanged += CommonSettingsUpLogger_SettingChanged;
            // The title is set here explicitly, so it is correct before any SettingChanged event
            // fires.
            UpdateTitle();
        }

        private void CommonSettingsUpLogger_SettingChanged(object sender, EventArgs e)
        {
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            // For a control titled "Freezer 2" with edits pending this gives "ThermaData Logger
            // Settings - Freezer 2 (MODIFIED)"; with no edits the suffix is empty.
            Title = "ThermaData Logger Settings - " + commonSettingsUpLogger.Title + (commonSettingsUpLogger.IsChanged
                ? " (MODIFIED)"
                : string.Empty);
        }

        // ReSharper disable once UnusedMember.Local
        private void GetDefaults_Click(object sender, RoutedEventArgs e)
        {
            // Each subkey under the application-defaults key in HKEY_CURRENT_USER is read as one
            // saved set. If that key is missing, the menu holds only the two built-in entries.
            var registeredSettings = new List<LoggerSettings>();

            using (var mkKey = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_ApplicationDefaults))
                if (mkKey != null)
                    foreach (var modelKey in mkKey.GetSubKeyNames())
                        using (var key = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_ApplicationDefaults +
                                                                         @"\" + modelKey))
                        {
                            var settings = new LoggerSettings();
                            // A set is listed only when GetSettingFromRegistry returns true, so
                            // subkeys it cannot read are skipped.
                            if (DefaultSettings.GetSettingFromRegistry(key, ref settings))
                                registeredSettings.Add(settings);
                        }
            // The menu is rebuilt on every click, so registry changes show up the next time it
            // opens.
            var contextMenu = new ContextMenu
            {
                PlacementTarget = getDefaults,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
            };

            // Tag carries the settings object that menuItem_Click loads. User and factory defaults
            // are looked up by the connected logger's type code.
            var miUser = new MenuItem
                {Header = "User Default", Tag = LoggerSettings.GetUserDefaults(_logger.Info.Type.Code)};
            miUser.Click += menuItem_Click;
            contextMenu.Items.Add(miUser);

            var miFactory = new MenuItem
                {Header = "Factory Default", Tag = LoggerSettings.GetFactoryDefaults(_logger.Info.Type.Code)};
            miFactory.Click += menuItem_Click;
            contextMenu.Items.Add(miFactory);

            // The separator appears only when at least one registry set follows it.
            if (registeredSettings.Count > 0)
                contextMenu.Items.Add(new Separator());

            foreach (var settings in registeredSettings)
            {
                var mi = new MenuItem {Header = settings.Title, Tag = settings};
                mi.Click += menuItem_Click;
                contextMenu.Items.Add(mi);
            }

            contextMenu.IsOpen = true;
        }

        private void menuItem_Click(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem) sender;
            // Items whose Tag is not a LoggerSettings are ignored.
            if (mi.Tag is LoggerSettings)
            {
                var settings = (LoggerSettings) mi.Tag;
                // The type is overwritten so a set saved for another model loads as this logger's
                // type.
                settings.Type = _logger.Info.Type;


                // Alarm limits are clamped into the type's default range: high limits are capped
                // at the default high and low limits are raised to the default low. For example, a
                // saved high of 150 against a default high of 125 becomes 125.
                if (settings.InternalAlarmHighLimit >
                    _logger.Info.Type.DefaultInternalHighLimit)
                    settings.InternalAlarmHighLimit = _logger.Info.Type.DefaultInternalHighLimit;
                if (settings.InternalAlarmLowLimit <
                    _logger.Info.Type.DefaultInternalLowLimit)
                    settings.InternalAlarmLowLimit = _logger.Info.Type.DefaultInternalLowLimit;
                if (settings.ExternalAlarmHighLimit > _logger.Info.Type.DefaultExternalHighLimit)
                    settings.ExternalAlarmHighLimit = _logger.Info.Type.DefaultExternalHighLimit;
                if (settings.ExternalAlarmLowLimit < _logger.Info.Type.DefaultExternalLowLimit)
                    settings.ExternalAlarmLowLimit = _logger.Info.Type.DefaultExternalLowLimit;

                commonSettingsUpLogger.Initialise(settings, false, _readingFormat);
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            if (_logger == null)
                return;

            // No is the default button, so pressing Enter does not stop the logger.
            var dr = MessageBox.Show("Once stopped, the " + Properties.Resources.AddInName +
                                     " may not be restarted without erasing all existing memory." +
                                     "\nDo you wish to continue?", "Stop logger", MessageBoxButton.YesNo,
                MessageBoxImage.Warning, MessageBoxResult.No);

            if (dr != MessageBoxResult.Yes)
                return;

            // Each action opens its own connection, and the tasks run in list order. The second
            // status read comes after the stop, so connection.Logger holds the state read after
            // stopping.
            var connection = new LoggerBase(_logger.PortName, _readingFormat);
            var taskManager = new CommunicationDialog(new List<Task>
            {
                new OpenPortTask(),
                new GetStatusTask(false),
                new StopLoggerTask(),
                new GetStatusTask(false),
                new ClosePortTask()
            }, connection) {Owner = this};
            // Only a true result counts as success. Otherwise _logger and the control are left as
            // they were.
            if (taskManager.ShowDialog() == true)
            {
                _logger = connection.Logger;
                commonSettingsUpLogger.Initialise(_logger.Info, _readingFormat);
                MessageBox.Show(Properties.Resources.AddInName + " stopped OK.", "Stop The DataLogger", MessageBoxButton.OK,
                    MessageBoxImage.Information, MessageBoxResult.OK);
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            if (_logger == null)
                return;

            var dr = MessageBox.Show("Any existing samples within the logger will be destroyed." +
                                     "\nDo you wish to continue?", "Start logger", MessageBoxButton.YesNo,
                MessageBoxImage.Warning, MessageBoxResult.No);

            if (dr != MessageBoxResult.Yes)
                return;

            var connection = new LoggerBase(_logger.PortName, _readingFormat);
            // The settings are sent right after the reset and before the start command, so the
            // logger starts with whatever the control shows, even if it was never sent separately.
            var taskManager = new CommunicationDialog(new List<Task>
            {
                new OpenPortTask(),
                new GetStatusTask(false),
                new ResetLoggerTask(),
                new SendSettingsTask(commonSettingsUpLogger.SelectedSettings),
                new StartLoggerTask(),
                new GetStatusTask(false),
                new ClosePortTask()
            }, connection) {Owner = this};
            if (taskManager.ShowDialog() == true)
            {
                _logger = connection.Logger;
                commonSettingsUpLogger.Initialise(_logger.Info, _readingFormat);
                MessageBox.Show("Start sequence completed - OK", Properties.Resources.AddInName + " Start", MessageBoxButton.OK,
                    MessageBoxImage.Information, MessageBoxResult.OK);
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void SendSettings_Click(object sender, RoutedEventArgs e)
        {
            // A pair is checked only when both its limits are set, and equal values count as
            // overlapping. For example, high 10 with low 10 is rejected.
            if (commonSettingsUpLogger.SelectedHighLimit1 != null &&
                commonSettingsUpLogger.SelectedLowLimit1 != null &&
                commonSettingsUpLogger.SelectedHighLimit1.Value <= commonSettingsUpLogger.SelectedLowLimit1.Value)
            {
                MessageBox.Show(
                    "Cannot have over/under alarm levels overlapping!",
                    "Sending Settings Error", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            if (commonSettingsUpLogger.SelectedHighLimit2 != null &&
                commonSettingsUpLogger.SelectedLowLimit2 != null &&
                commonSettingsUpLogger.SelectedHighLimit2.Value <= commonSettingsUpLogger.SelectedLowLimit2.Value)
            {
                MessageBox.Show(
                    "Cannot have over/under alarm levels overlapping!",
                    "Sending Settings Error", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // The limit checks run before this null check, so invalid limits are reported even
            // with no logger.
            if (_logger == null)
                return;

            // Type code 255 selects wording that mentions the unit's manual start button; other
            // types get wording that mentions the magnet.
            var md = MessageBox.Show(
                _logger.Info.Type.Code == 255
                    ? "This will update the " + Properties.Resources.AddInName +
                      " with the settings shown." +
                      " Any existing samples within the logger will be destroyed." +
                      " It will not cause the " +
                      Properties.Resources.AddInName + " to start taking samples." +
                      "\nTo start the " + Properties.Resources.AddInName +
                      " either press the manual start button on the unit or select 'start' from this application."
                    : "This will update the " + Properties.Resources.AddInName +
                      " with the settings shown." +
                      " Any existing samples within the logger will be destroyed." +
                      " It will not cause the " +
                      Properties.Resources.AddInName + " to start taking samples." +
                      "\nTo start the " + Properties.Resources.AddInName +
                      " either use the magnet or select 'start' from the application", "Send Settings",
                MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
            if (md != MessageBoxResult.OK)
                return;

            var connection = new LoggerBase(_logger.PortName, _readingFormat);
            // This is the same sequence as Start but without the start command, so the logger is
            // reset and reprogrammed yet does not begin sampling.
            var taskManager = new CommunicationDialog(new List<Task>
            {
                new OpenPortTask(),
                new GetStatusTask(commonSettingsUpLogger.SelectedSettings, false),
                new ResetLoggerTask(),
                new SendSettingsTask(commonSettingsUpLogger.SelectedSettings),
                new GetStatusTask(false),
                new ClosePortTask()
            }, connection) {Owner = this};
            if (taskManager.ShowDialog() == true)
            {
                // Reloading the control from the logger read back shows the settings as the device
                // now holds them.
                _logger = connection.Logger;
                commonSettingsUpLogger.Initialise(_logger.Info, _readingFormat);
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The prompt appears only when the control reports changes. Answering No cancels the
            // close, and Yes lets the window close and drops the edits.
            if (commonSettingsUpLogger.IsChanged && MessageBox.Show(
                    "Changes have been made but not sent to the " +
                    "ThermaData Logger. Do you wish to abandon the changes made?",
                    "Settings have changed", MessageBoxButton.YesNo, MessageBoxImage.Warning,
                    MessageBoxResult.No) == MessageBoxResult.No)
                e.Cancel = true;
        }
    }
}
