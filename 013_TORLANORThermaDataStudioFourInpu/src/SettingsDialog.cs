/*
 * Shows a WinForms dialog that hosts a WPF configuration control bound to a view model of logger
 * settings. It lets the user load stored defaults, send the settings to a USB HID logger, and
 * start or stop logging, while it polls the instrument's status every two seconds. A thread-pool
 * timer and the UI-thread button handlers share one ReaderWriterLockSlim, used only in write mode,
 * so only one of them talks to the instrument at a time. Dispose takes the same lock to wait out a
 * running tick. Status results from polling or from a settings send fill the Contains and Status
 * labels and decide what the Start/Stop button does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;
using DevExpress.Data.Filtering;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using TORLANOR.ThermaDataStudio.FourInputLogger.LoggerSettingsExtensions;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using System.Threading;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    internal class SettingsDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Reading format whose units pick the temperature display units sent to the instrument and
        /// passed to the view model.
        /// </summary>
        private readonly MSDataSource.AddInViews.IMSReadingFormat2 _format;
        private readonly ILoggerType _instrumentType;
        private readonly int batteryLevel;
        private readonly HidLibrary.IHidDevice loggerConnection;
        /// <summary>
        /// Clock supplied by the caller and handed to the view model, both at construction and when
        /// defaults are loaded.
        /// </summary>
        private readonly Func<DateTime> getNow;
        private readonly ConfigureInstrumentViewModel viewModel;
        private System.Timers.Timer statusTimer;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton StartStopButton;
        private DevExpress.XtraEditors.LabelControl label2;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.LabelControl ContainsContent;
        private DevExpress.XtraEditors.LabelControl StatusContent;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private ConfigureInstrumentUserControl configureInstrumentUserControl1;
        private DevExpress.XtraEditors.ComboBoxEdit GetDefaults;
        /// <summary>
        /// Held in write mode by whichever of the send, start/stop or status-timer paths is talking
        /// to the instrument. Dispose sets it to null, and the timer checks for null to stop
        /// polling.
        /// </summary>
        private ReaderWriterLockSlim writeToInstrumentLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Counts status results that came back unsuccessful. It is changed with Interlocked
        /// because it is updated on timer threads.
        /// </summary>
        private int statusFailureCount = 0;
        private enum StartStopButtonDoesEnum : int { Unknown = 0, Nothing = 1, Start = 2, Stop = 3 };
        /// <summary>
        /// Set only by UpdateStateInner from the last status, and read by StartStopButton_Click to
        /// choose between starting and stopping. Nothing and Unknown make a click do nothing.
        /// </summary>
        private StartStopButtonDoesEnum StartStopButtonDoes = StartStopButtonDoesEnum.Nothing;
        private System.ComponentModel.IContainer components = null;

        public SettingsDialog(ILoggerSettings2 sso, MSDataSource.AddInViews.IMSReadingFormat2 format, ILoggerType instrumentType, int batteryLevel, HidLibrary.IHidDevice loggerConnection, Func<DateTime> GetNow)
        {
            this._instrumentType = instrumentType;
            this.batteryLevel = batteryLevel;
            this.loggerConnection = loggerConnection;
            this.getNow = GetNow;

            this._format = format;

            // The view model is created after InitializeComponent because elementHost1.Child,
            // which receives it as DataContext, only exists once the controls are built.
            InitializeComponent();
            this.viewModel = new ConfigureInstrumentViewModel(sso, format.UnitsAsEnum, batteryLevel, GetNow);
            if (this.elementHost1.Child is ConfigureInstrumentUserControl wpfUserControl)
            {
                wpfUserControl.DataContext = this.viewModel;
            }

            // Index 0 is the "Get Defaults" text item added in InitializeComponent. The change
            // handler skips index 0, so this selection leaves the view model as built from sso.
            this.GetDefaults.SelectedIndex = 0;

            foreach (LoggerSettingsRegistryWrapper item in DefaultsManager.Items)
            {
                if (item != null)
                    this.GetDefaults.Properties.Items.Add(item);
            }
            // A count below 2 means only the placeholder text is present and no stored defaults
            // were added, so there is nothing to choose.
            if (this.GetDefaults.Properties.Items.Count < 2)
            {
                this.GetDefaults.Enabled = false;
            }

        }

        /// <summary>
        /// Returns the live settings of the view model that the hosted control is bound to. It
        /// returns null if the host's child is not the configure control or its DataContext is not
        /// that view model.
        /// </summary>
        public IWriteableLoggerSettings2 Settings
        {
            get
            {
                if (this.elementHost1.Child is ConfigureInstrumentUserControl wpfUserControl)
                {
                    if (wpfUserControl.DataContext is ConfigureInstrumentViewModel viewModel)
                    {
                        return viewModel.Settings;
                    }
                }

                return null;
            }
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it with that result.
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Confirms the data wipe and then validates the stop and start times against each other
        /// and against the interval. It then stamps the display units and runs the send under the
        /// instrument lock, showing progress in a dialog owned by the WPF host's window. Any
        /// validation failure returns before the lock is taken.
        /// </summary>
        private void SendSettingsButton_Clock(object sender, EventArgs e)
        {
            DialogResult DR = MessageBox.Show("This will CLEAR ALL DATA on the device. Do you want to continue?", "Send Settings", MessageBoxButtons.OKCancel);
            if (DR == DialogResult.OK)
            {
                Win32WindowWrapper WindowWrapper = new Win32WindowWrapper(elementHost1.Handle);

                var settings = this.Settings.CloneAsWriteable();
                if (settings.StopMode == StopModeEnum.StopDateGiven
                    || settings.StopMode == StopModeEnum.StopDateAndStartGiven)
                {
                    // A stop time already in the past is rejected, because logging could never
                    // run.
                    if (settings.LogStopsAutomaticallyAt.Value < DateTime.Now)
                    {
                        MessageBox.Show("The stop date/time specified has passed, please check.\r\nSettings have not been sent.");
                        return;
                    }

                    if (settings.StartMode == StartModeEnum.StartDateGiven)
                    {
                        if (settings.LogStopsAutomaticallyAt.Value < settings.LogStartsAutomaticallyAt.Value)
                        {
                            MessageBox.Show("The stop date/time is before the start time, please check.\r\nSettings have not been sent.");
                            return;
                        }

                        // For example, a start of 10:00:00 and a stop of 10:00:30 with a
                        // one-minute interval give 30 s < 60 s, which is rejected.
                        if (settings.LogStopsAutomaticallyAt.Value - settings.LogStartsAutomaticallyAt.Value <
                         settings.IntervalBetweenReadings)
                        {
                            MessageBox.Show(
                                "The stop date/time is less than the recording interval from the start time, which would result in only having one reading. Please check.\r\nSettings have not been sent.");
                            return;
                        }
                    }
                }

                // Lock out the status timer so that it does not talk to the instrument at the same time
                this.writeToInstrumentLock.EnterWriteLock();
                try
                {
                    if (_format.UnitsAsEnum == MSDataSource.AddInViews.UnitsType.Fahrenheit)
                    {
                        settings.DisplayUnitsForTemperature = ReadingValueUnitsOrSpecialEnum.F;
                    }
                    else
                    {
                        settings.DisplayUnitsForTemperature = ReadingValueUnitsOrSpecialEnum.C;
                    }

                    using (var setSettings = new SetSettingsOperation(settings, loggerConnection))
                    {
                        using (var progressDisplay = new USBOperationProgress<InstrumentStatusPacket>(setSettings))
                        {
                            DialogResult dialogResult = DialogResult.Cancel;

                            dialogResult = progressDisplay.ShowDialog(WindowWrapper);
                            if (dialogResult == DialogResult.OK)
                            {
                                
                                if (progressDisplay.Result != null)
                                {
                                    var res = progressDisplay.Result;

                                    if (res != null)
                                    {
                                        // The status packet returned by the send updates the
                                        // labels at once. The multiple-logs flag comes from the
                                        // settings just sent rather than from the instrument's
                                        // configuration.
                                        UpdateStateInner(res, settings.MultipleLogsAllowed);
                                    }
                                }
                                else
                                {
                                    // Reached when the progress dialog reports OK but produced no
                                    // status packet. A non-OK result shows nothing.
                                    MessageBox.Show("Failed to Send Settings to instrument");
                                }
                            }
                        }
                    }
                }
                finally
                {
                    this.writeToInstrumentLock.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Loads a stored defaults entry into the existing view model and refreshes every binding.
        /// Items that are not ILoggerSettings2, including the placeholder string at index 0, are
        /// ignored.
        /// </summary>
        private void GetDefaults_SelectedValueChanged(object sender, EventArgs e)
        {
            var setting = (sender as DevExpress.XtraEditors.ComboBoxEdit).SelectedItem as ILoggerSettings;

            var sso = setting as ILoggerSettings2;

            if (sso != null)
            {
                if ((sender as DevExpress.XtraEditors.ComboBoxEdit).SelectedIndex != 0)
                {
                    this.viewModel.Initialize(sso, _format.UnitsAsEnum, batteryLevel, getNow);

                    this.viewModel.NotifyAllPropertiesChanged();

                    if (this.elementHost1.Child is ConfigureInstrumentUserControl wpfUserControl)
                    {
                        // The same view model instance is reassigned so the hosted control picks
                        // up the re-initialized values alongside the property notifications.
                        wpfUserControl.DataContext = this.viewModel;
                    }

                }
            }

            return;
        }

        private void ConfigureInstrumentUserControl1_UpdateStatusChanged(object sender, EventArgs e)
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is stopped and disposed first so no new ticks start while the lock is
            // being retired.
            if (this.statusTimer != null)
            {
                this.statusTimer.Stop();
                this.statusTimer.Dispose();
                this.statusTimer = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Taking the write lock blocks until an in-flight tick releases it. Nulling the field
            // while holding it makes later ticks return early before touching the lock.
            if (this.writeToInstrumentLock != null)
            {
                // Waits for a status tick that is still talking to the instrument.
                var instrumentLock = this.writeToInstrumentLock;
                instrumentLock.EnterWriteLock();
                this.writeToInstrumentLock = null;
                instrumentLock.ExitWriteLock();
                instrumentLock.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Converts a reading to Celsius when it is tagged Fahrenheit, otherwise returns it
        /// unchanged. For example, 212 F gives (212 - 32) / 1.8 = 100.
        /// </summary>
        static decimal ToStudio(ReadingValue reading)
        {
            if (reading.Units == ReadingValueUnitsOrSpecialEnum.F)
            {
                return (reading.Reading - 32) / 1.8m;
            }
            else
            {
                return reading.Reading;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread because the timer has no synchronizing object. It copies
        /// the lock field to a local first, so a concurrent Dispose nulling the field cannot affect
        /// this tick.
        /// </summary>
        private void StatusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GetStatusOperation.GetStatusOperationReturnValue res = null;

            var instrumentLock = this.writeToInstrumentLock;
            if (instrumentLock == null)
                return;

            bool entered;
            try
            {
                // Waits at most 5 ms. If a send or start/stop holds the lock, this tick is
                // skipped.
                entered = instrumentLock.TryEnterWriteLock(5);
            }
            catch (ObjectDisposedException)
            {
                // Covers the window where Dispose has disposed the lock after this tick read the
                // field.
                return;
            }

            if (entered)
            {
                try
                {
                    res = this.StatusTimerElapsedInner();
                }
                finally
                {
                    // Uses the local copy because Dispose sets the field to null once it holds
                    // the lock.
                    instrumentLock.ExitWriteLock();
                }
            }
            else
            {
                return;
            }
            
            // Do the UI update on the main thread to prevent Dialog Boxes being displayed from a background thread
            if (res != null)
            {
                // The lock is already released here, so a UI-thread handler waiting on the lock
                // cannot be blocked by this Invoke waiting on the UI thread. The disposed and
                // handle checks, plus the catch, cover the form closing between the check and the
                // call.
                if (res.Succeeded && !this.IsDisposed && this.IsHandleCreated)
                {
                    try
                    {
                        this.Invoke(new Action(() =>
                        {
                            this.UpdateState(res);
                        }));
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }

            
        }

        /// <summary>
        /// Runs the status query through a non-windowed progress wrapper and returns its result, or
        /// null if it did not finish with OK or threw. Only ArgumentOutOfRangeException is reported
        /// to the user; other exceptions are swallowed and yield null.
        /// </summary>
        private GetStatusOperation.GetStatusOperationReturnValue StatusTimerElapsedInner()
        {
            GetStatusOperation.GetStatusOperationReturnValue res = null;
            try
            {
                using (var statusCheck = new NonWindowsOperationInProgress<GetStatusOperation.GetStatusOperationReturnValue>(new GetStatusOperation(this.loggerConnection)))
                {
                    if (statusCheck.ShowDialog() == DialogResult.OK)
                    {
                        res = statusCheck.Result;
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                MessageBox.Show("An error occurred communicating with the instrument, it may not be connected",
                    "Communications Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Setting DialogResult closes the modal settings dialog.
                this.DialogResult = DialogResult.Cancel;
            }
            catch { }
            finally
            {
                if (res != null)
                {
                    // Only a returned but unsuccessful result counts. Null results from exceptions
                    // or a non-OK wrapper do not. Successes never reset the count, so three
                    // failures in total, not necessarily in a row, close the dialog.
                    if (!res.Succeeded)
                    {
                        Interlocked.Increment(ref this.statusFailureCount);

                        if (this.statusFailureCount >= 3)
                            this.DialogResult = DialogResult.Cancel;
                    }
                }
            }

            return res;
        }

        private void UpdateState(GetStatusOperation.GetStatusOperationReturnValue res)
        {
            // The multiple-logs flag is read from the instrument's own configuration flags in the
            // status reply.
            UpdateStateInner(res.StatusPacket, (res.InstrumentConfig.InstrumentConfiguration).HasFlag(TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types.InstrumentConfigEnums.MultipleLogsAllowed));
        }

        /// <summary>
        /// Builds the Contains text, then maps the instrument status to the Status label and the
        /// Start/Stop button's text, enabled state and action. For example, 2 logs and 150 readings
        /// give "2 logs, with 150 readings total."; zero readings give "no readings".
        /// </summary>
        private void UpdateStateInner(InstrumentStatusPacket StatusPacket, bool isMultipleLogs)
        {
            LoggerStatusEnum insStatus;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if(StatusPacket == null)
            {
                return;
            }
            if (StatusPacket.TotalLogReadings < 1)
            {
                sb.AppendLine("no readings");
            }
            else
            {
                if (StatusPacket.NumberOfLogs == 1)
                {
                    sb.Append("1 log, with ");
                }
                else
                {
                    sb.Append(StatusPacket.NumberOfLogs.ToString() + " logs, with ");
                }
                if (StatusPacket.TotalLogReadings == 1)
                {
                    sb.AppendLine("1 reading total.");
                }
                else
                {
                    sb.AppendLine(StatusPacket.TotalLogReadings.ToString() + " readings total.");
                }

            }
            insStatus = StatusPacket.InstrumentStatus;
            // On a multiple-logs instrument, completed automatic logging with fewer than 16000
            // readings is remapped to NoLoggingInProgress. The switch has no case for that value,
            // so the Status label and button keep their previous state and only the Contains text
            // changes.
            if (isMultipleLogs)
            {
                if (StatusPacket.InstrumentStatus == LoggerStatusEnum.AutomaticLoggingComplete)
                {
                    if (StatusPacket.TotalLogReadings < 16000)
                    {
                        insStatus = LoggerStatusEnum.NoLoggingInProgress;
                    }
                }
            }
            // All label and button changes are passed as one delegate to InvokeSync on label1.
            // This method is reached both from the send handler and from UpdateState via Invoke.
            label1.InvokeSync(() =>
            {
            
                switch (insStatus)
                {
                    case LoggerStatusEnum.ConfigurationOk:
                        StatusContent.Text = "Configured";
                        StartStopButton.Text = "";
                        StartStopButton.Enabled = false;
                        StartStopButtonDoes = StartStopButtonDoesEnum.Nothing;
                        break;
                    case LoggerStatusEnum.LoggingInProgress:
                        StatusContent.Text = "Logging";
                        StartStopButton.Text = "Stop";
                        StartStopButton.Enabled = true;
                        StartStopButtonDoes = StartStopButtonDoesEnum.Stop;
                        break;
                    case LoggerStatusEnum.AutomaticLoggingComplete:
                    case LoggerStatusEnum.ManualStoppedTimeoutExpired:
                    case LoggerStatusEnum.ManualStoppedByUser:
                    case LoggerStatusEnum.LoggingStoppedMemoryFull:
                        StatusContent.Text = "Stopped";
                        StartStopButton.Text = "";
                        StartStopButton.Enabled = false;
                        StartStopButtonDoes = StartStopButtonDoesEnum.Nothing;
                        break;
                    case LoggerStatusEnum.NoConfiguration:
                        StatusContent.Text = "Requires configuring";
                        StartStopButton.Text = "";
                        StartStopButton.Enabled = false;
                        StartStopButtonDoes = StartStopButtonDoesEnum.Nothing;
                        break;
                    // The action is recorded as Start, but the button stays disabled, so a click
                    // cannot trigger it in this state.
                    case LoggerStatusEnum.InStartDelay:
                        StatusContent.Text = "In Start Delay";
                        StartStopButton.Text = "Start";
                        StartStopButton.Enabled = false;
                        StartStopButtonDoes = StartStopButtonDoesEnum.Start;
                        break;
                    case LoggerStatusEnum.ManualWaitingToStart:
                        StatusContent.Text = "Waiting to be started manually";
                        StartStopButton.Text = "Start";
                        StartStopButton.Enabled = true;
                        StartStopButtonDoes = StartStopButtonDoesEnum.Start;
                        break;
                    case LoggerStatusEnum.AutomaticWaitingToStart:
                        StatusContent.Text = "Waiting for time to start";
                        StartStopButton.Text = "";
                        StartStopButton.Enabled = false;
                        StartStopButtonDoes = StartStopButtonDoesEnum.Nothing;
                        break;
                }

                ContainsContent.Text = sb.ToString();
            } );
        }

        /// <summary>
        /// The 2000 ms auto-reset timer starts only once the form loads, so the first status poll
        /// happens about two seconds after the dialog appears.
        /// </summary>
        private void SettingsDialog_Load(object sender, EventArgs e)
        {
            this.statusTimer = new System.Timers.Timer(2000);
            this.statusTimer.Elapsed += StatusTimer_Elapsed;
            this.statusTimer.AutoReset = true;
            this.statusTimer.Enabled = true;
        }

        /// <summary>
        /// Runs a start or stop operation chosen by the last status, under the instrument lock, so
        /// no status poll talks to the instrument at the same time. Both operations report an
        /// OperationStatus whose State is true on success. Any other outcome shows the fallback
        /// message.
        /// </summary>
        private void StartStopButton_Click(object sender, EventArgs e)
        {
            // Lock out the status timer so that it does not talk to the instrument at the same time
            this.writeToInstrumentLock.EnterWriteLock();
            try
            {
                switch (this.StartStopButtonDoes)
                {
                    case StartStopButtonDoesEnum.Start:
                        using (var progressDisplay = new NonWindowsOperationInProgress<StopLoggingOperation.OperationStatus>(new StartLoggingOperation(this.loggerConnection)))
                        {
                            progressDisplay.ShowDialog();

                            if (progressDisplay.Result != null && progressDisplay.Result.State == true)
                            {
                                MessageBox.Show("Instrument has started", "ThermaData 4 Channel Logger");
                            }
                            else
                            {
                                MessageBox.Show("Instrument will start as configured. Check display for details", "ThermaData 4 Channel Logger");
                            }
                        }
                        break;
                    case StartStopButtonDoesEnum.Stop:
                        using (var progressDisplay = new NonWindowsOperationInProgress<StopLoggingOperation.OperationStatus>(new StopLoggingOperation(this.loggerConnection)))
                        {
                            progressDisplay.ShowDialog();

                            if(progressDisplay.Result != null && progressDisplay.Result.State == true)
                            {
                                MessageBox.Show("Instrument has stopped", "ThermaData 4 Channel Loggert");
                            }
                            else
                            {
                                MessageBox.Show("Instrument failed to stop, check display for details", "ThermaData 4 Channel Logger");
                            }
                        }
                        break;
                }
            }
            finally
            {
                this.writeToInstrumentLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Builds a two-row layout. Row 0 is the WPF host spanning all five columns. Row 1 holds
        /// the status label panel, the defaults combo, the Send Settings button and the Start/Stop
        /// button. It also wires the click, selection and Load handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new DevExpress.XtraEditors.LabelControl();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.ContainsContent = new DevExpress.XtraEditors.LabelControl();
            this.StatusContent = new DevExpress.XtraEditors.LabelControl();
            this.StartStopButton = new DevExpress.XtraEditors.SimpleButton();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.GetDefaults = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.configureInstrumentUserControl1 = new ConfigureInstrumentUserControl();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GetDefaults.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Appearance.Options.UseTextOptions = true;
            this.label2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.label2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.tablePanel2.SetColumn(this.label2, 0);
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 25);
            this.label2.Name = "label2";
            this.tablePanel2.SetRow(this.label2, 1);
            this.label2.Size = new System.Drawing.Size(230, 16);
            this.label2.TabIndex = 9;
            this.label2.Text = "Status:";
            // 
            // label1
            // 
            this.label1.Appearance.Options.UseTextOptions = true;
            this.label1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.label1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.tablePanel2.SetColumn(this.label1, 0);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.tablePanel2.SetRow(this.label1, 0);
            this.label1.Size = new System.Drawing.Size(230, 16);
            this.label1.TabIndex = 8;
            this.label1.Text = "Contains:\r\n";
            // 
            // ContainsContent
            // 
            this.ContainsContent.Appearance.Options.UseTextOptions = true;
            this.ContainsContent.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ContainsContent.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.tablePanel2.SetColumn(this.ContainsContent, 1);
            this.ContainsContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContainsContent.Location = new System.Drawing.Point(239, 3);
            this.ContainsContent.Name = "ContainsContent";
            this.tablePanel2.SetRow(this.ContainsContent, 0);
            this.ContainsContent.Size = new System.Drawing.Size(230, 16);
            this.ContainsContent.TabIndex = 10;
            // 
            // StatusContent
            // 
            this.tablePanel2.SetColumn(this.StatusContent, 1);
            this.StatusContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatusContent.Location = new System.Drawing.Point(239, 25);
            this.StatusContent.Name = "StatusContent";
            this.tablePanel2.SetRow(this.StatusContent, 1);
            this.StatusContent.Size = new System.Drawing.Size(230, 16);
            this.StatusContent.TabIndex = 11;
            // 
            // StartStopButton
            // 
            this.StartStopButton.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tablePanel1.SetColumn(this.StartStopButton, 4);
            this.StartStopButton.Location = new System.Drawing.Point(720, 526);
            this.StartStopButton.Name = "StartStopButton";
            this.tablePanel1.SetRow(this.StartStopButton, 1);
            this.StartStopButton.Size = new System.Drawing.Size(94, 21);
            this.StartStopButton.TabIndex = 4;
            this.StartStopButton.Text = "Start";
            this.StartStopButton.Click += new System.EventHandler(this.StartStopButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tablePanel1.SetColumn(this.okButton, 3);
            this.okButton.Location = new System.Drawing.Point(620, 526);
            this.okButton.Name = "okButton";
            this.tablePanel1.SetRow(this.okButton, 1);
            this.okButton.Size = new System.Drawing.Size(94, 21);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Send Settings";
            this.okButton.Click += new System.EventHandler(this.SendSettingsButton_Clock);
            // 
            // tablePanel1
            // 
            this.tablePanel1.AutoSize = true;
            this.tablePanel1.Controls.Add(this.GetDefaults);
            this.tablePanel1.Controls.Add(this.tablePanel2);
            this.tablePanel1.Controls.Add(this.elementHost1);
            this.tablePanel1.Controls.Add(this.StartStopButton);
            this.tablePanel1.Controls.Add(this.okButton);
            this.tablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel1.Location = new System.Drawing.Point(0, 0);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Size = new System.Drawing.Size(817, 562);
            this.tablePanel1.TabIndex = 1;
            // 
            // GetDefaults
            // 
            this.GetDefaults.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tablePanel1.SetColumn(this.GetDefaults, 2);
            this.GetDefaults.Location = new System.Drawing.Point(481, 527);
            this.GetDefaults.Name = "GetDefaults";
            this.GetDefaults.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.GetDefaults.Properties.Items.AddRange(new object[] {
            "Get Defaults"});
            this.tablePanel1.SetRow(this.GetDefaults, 1);
            this.GetDefaults.Size = new System.Drawing.Size(133, 20);
            this.GetDefaults.TabIndex = 3;
            this.GetDefaults.SelectedValueChanged += new System.EventHandler(this.GetDefaults_SelectedValueChanged);
            // 
            // tablePanel2
            // 
            this.tablePanel1.SetColumn(this.tablePanel2, 0);
            this.tablePanel2.Controls.Add(this.StatusContent);
            this.tablePanel2.Controls.Add(this.ContainsContent);
            this.tablePanel2.Controls.Add(this.label2);
            this.tablePanel2.Controls.Add(this.label1);
            this.tablePanel2.Location = new System.Drawing.Point(3, 515);
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel1.SetRow(this.tablePanel2, 1);
            this.tablePanel2.Size = new System.Drawing.Size(471, 44);
            this.tablePanel2.TabIndex = 5;
            // 
            // elementHost1
            // 
            this.tablePanel1.SetColumn(this.elementHost1, 0);
            this.tablePanel1.SetColumnSpan(this.elementHost1, 5);
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(3, 3);
            this.elementHost1.Name = "elementHost1";
            this.tablePanel1.SetRow(this.elementHost1, 0);
            this.elementHost1.Size = new System.Drawing.Size(811, 506);
            this.elementHost1.TabIndex = 6;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.configureInstrumentUserControl1;
            // 
            // SettingsDialog
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(817, 562);
            this.Controls.Add(this.tablePanel1);
            this.IconOptions.ShowIcon = false;
            this.LookAndFeel.SkinName = "Office 2019 Colorful";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logger Settings";
            this.Load += new System.EventHandler(this.SettingsDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GetDefaults.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            this.tablePanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
