/*
 * Runs the logger settings dialog for a connected instrument. Load opens the connection passed to
 * the constructor and subscribes to its packet events, and a one-second timer keeps polling for
 * logger information and configuration packets. Each configuration packet rewrites the reading
 * count and status text and sets which footer buttons are visible. Sending settings, starting and
 * stopping each run as modal USBOperationProgress operations, with the poll timer paused and then
 * resumed in a finally block. Dispose unsubscribes from the events and disposes the connection, so
 * the dialog owns it from then on.
 */
using DevExpress.XtraEditors;
using TORLANOR.StainlessSteelPro.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using MSDataSource.AddInViews;
using System;
using System.Windows.Forms;
using StartModeEnum = TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum;
using InstrumentStartMode = TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum;

namespace TORLANOR.StainlessSteelPro
{
	internal partial class SettingsDialog : XtraForm
	{
		private readonly IMSReadingFormat2 _format;
		private readonly IMSDataSourceHost theHost;
		/// <summary>
		/// Supplies the sensor trim for writes and the battery level that is passed again whenever
		/// a defaults entry is applied.
		/// </summary>
		private readonly GetSettingsSupportObject _sso;
		private readonly ILoggerType _instrumentType;
		private readonly ConnectedStainlessSteelProLogger loggerConnection;

		/// <summary>
		/// Latest logger information packet, read by the configuration handler for start mode and
		/// delay text; null until the first one arrives.
		/// </summary>
		private InstrumentLoggerInformationPacket lastPacket;
		/// <summary>
		/// Latest configuration packet; StartStopButton_Click chooses start or stop from its status
		/// and does nothing while it is null.
		/// </summary>
		private InstrumentConfigurationPacket lastStatusPacket;

		public SettingsDialog(GetSettingsSupportObject sso, IMSReadingFormat2 format, IMSDataSourceHost8 _host, IMSDataSourceHost theHost, ILoggerType instrumentType, ConnectedStainlessSteelProLogger loggerConnection)
		{
			_sso = sso;
			_instrumentType = instrumentType;
			this.loggerConnection = loggerConnection;
			this._format = format;
			this.theHost = theHost;

			// The designer must build the user control before it can be scaled and initialised;
			// the host goes in before the settings.
			InitializeComponent();
			configureInstrumentUserControl1.AutoScaleMode = AutoScaleMode.Dpi;
			configureInstrumentUserControl1.Initialise(theHost);
			configureInstrumentUserControl1.Initialise(sso, instrumentType, sso.ConfigurationInformation.BatteryLevelPercentage);

			// Index 0 is the "Get Defaults" placeholder from the designer, which the selection
			// handler ignores, so choosing it leaves the current settings alone.
			GetDefaults.SelectedIndex = 0;

			foreach (var defaults in DefaultsManager.Items)
			{
				if (defaults != null)
					GetDefaults.Properties.Items.Add(defaults);
			}

			// With only the placeholder present there are no defaults to offer, so the combo is
			// disabled.
			if (GetDefaults.Properties.Items.Count < 2)
			{
				GetDefaults.Enabled = false;
			}
		}

		public IWriteableLoggerSettings Settings
		{
			get
			{
				if (configureInstrumentUserControl1 == null) { return null; }
				else { return configureInstrumentUserControl1.Settings; }
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Pausing the timer keeps status polls off the link during the write; the finally block
		/// restarts polling after success, cancel or an exception.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if (XtraMessageBox.Show("This will CLEAR ALL DATA on the device. Do you want to continue?", "Send Settings", MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				GetStatusTimer.Enabled = false;

				try
				{
					// The temperature display units follow the host's display format; the same
					// Fahrenheit test is repeated for the support object's flag.
					if (((IMSDataSourceHost2)theHost).RequestDisplayFormat2().UnitsAsEnum == UnitsType.Fahrenheit)
					{
						Settings.DisplayUnitsForTemperature = ReadingValueUnitsOrSpecialEnum.Fahrenheit;
					}
					else
					{
						Settings.DisplayUnitsForTemperature = ReadingValueUnitsOrSpecialEnum.Celcius;
					}

					var inner = new SetSettingsSupportObject(
						Settings,
						_sso.SensorInformation.SensorTrim,
						_sso.SensorInformation.TrimSetAt,
						((IMSDataSourceHost2)theHost).RequestDisplayFormat2().UnitsAsEnum == UnitsType.Fahrenheit,
						loggerConnection);

					using (inner)
					{
						var operation = new USBOperationProgress(inner);
						using (operation)
						{
							// IsDirty is cleared only after a successful write; the status handler
							// reads it to decide whether manual Start is allowed.
							if (operation.ShowDialog() == DialogResult.OK)
							{
								((ConfigureInstrumentUserControlBacking)configureInstrumentUserControl1.Settings).IsDirty = false;

								// Manual and any unlisted start mode go through
								// ShowInstrumentSetupCompleteMessage.
								switch (Settings.StartMode)
								{
									case StartModeEnum.Time:
										ShowInstrumentSetupCompleteMessageTimedStart();
										break;
									case StartModeEnum.TemperatureRange:
									case StartModeEnum.TemperatureThreshold:
										ShowInstrumentSetupCompleteMessageTemperature();
										break;
									case StartModeEnum.Manual:
									default:
										ShowInstrumentSetupCompleteMessage();
										break;
								}
							}
						}
					}
				}
				finally
				{
					GetStatusTimer.Enabled = true;
				}
			}
		}

		private void ShowInstrumentSetupCompleteMessageTemperature()
		{
			XtraMessageBox.Show("Unplug the Stainless Steel Pro from the USB, the instrument will start when the temperature threshold is met.", "Instrument Configuration Complete");
		}

		private void ShowInstrumentSetupCompleteMessage()
		{
		}

		private void ShowInstrumentSetupCompleteMessageTimedStart()
		{
			XtraMessageBox.Show("Unplug the Stainless Steel Pro from the USB, the instrument will start at the time specified.", "Instrument Configuration Complete");
		}

		/// <summary>
		/// Entries after index 0 are the DefaultsManager items added in the constructor, cast to
		/// ILoggerSettings and loaded into the control.
		/// </summary>
		private void GetDefaults_SelectedValueChanged(object sender, EventArgs e)
		{
			ComboBoxEdit cbe = sender as ComboBoxEdit;
			ILoggerSettings selectedSettings = cbe.SelectedItem as ILoggerSettings;

			if (cbe.SelectedIndex != 0)
			{
				configureInstrumentUserControl1.Initialise(selectedSettings, _instrumentType, _sso.ConfigurationInformation.BatteryLevelPercentage);
			}
		}

		private void ConfigureInstrumentUserControl1_UpdateStatusChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The timer stops first so no tick touches the connection after disposal, and both events
		/// are detached before the connection itself is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			GetStatusTimer.Enabled = false;

			loggerConnection.InstrumentConfigurationPacketReceived -= LoggerConnection_InstrumentConfigurationPacketReceived;
			loggerConnection.InstrumentLoggerInformaionReceived -= LoggerConnection_InstrumentLoggerInformaionReceived;
			//Close the connection
			loggerConnection.Dispose();

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Converts Fahrenheit to Celsius, e.g. 212 becomes (212 - 32) / 1.8 = 100; readings in any
		/// other unit come back unchanged.
		/// </summary>
		decimal ToStudio(ReadingValue reading)
		{
			if (reading.Units == ReadingValueUnitsOrSpecialEnum.Fahrenheit)
			{
				return (reading.Reading - 32.0M) / 1.8M;
			}
			else
			{
				return reading.Reading;
			}
		}

		/// <summary>
		/// A closed connection stops polling and closes the dialog with OK. Otherwise logger
		/// information is requested before configuration, which gives lastPacket a chance to
		/// refresh before the status text uses it. The 100 ms sleep blocks the UI thread on every
		/// tick.
		/// </summary>
		private void GetStatusTimer_Tick(object sender, EventArgs e)
		{
			if (!loggerConnection.IsOpen)
			{
				GetStatusTimer.Enabled = false;
				XtraMessageBox.Show("Instrument has been disconnected." + Environment.NewLine + Environment.NewLine + "The settings dialog will now close",
					"Instrument Disconnected", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

				DialogResult = DialogResult.OK;
				return;
			}

			loggerConnection.RequestNewLoggerInformationFromInstrument();
			System.Threading.Thread.Sleep(100);
			loggerConnection.RequestNewConfigurationFromInstrument();
		}

		/// <summary>
		/// Requests go out in the opposite order to the timer, so the first status text may be
		/// built while lastPacket is still null and show the generic start-condition wording.
		/// </summary>
		private void SettingsDialog_Load(object sender, EventArgs e)
		{
			loggerConnection.Open();
			loggerConnection.InstrumentLoggerInformaionReceived += LoggerConnection_InstrumentLoggerInformaionReceived;
			loggerConnection.InstrumentConfigurationPacketReceived += LoggerConnection_InstrumentConfigurationPacketReceived;

			loggerConnection.RequestNewConfigurationFromInstrument();
			System.Threading.Thread.Sleep(100);
			loggerConnection.RequestNewLoggerInformationFromInstrument();
		}

		private void LoggerConnection_InstrumentLoggerInformaionReceived(object sender, InstrumentLoggerInformationPacket e)
		{
			lastPacket = e;
		}

		/// <summary>
		/// Builds two lines, the reading count with "reading" or "readings", then the status, and
		/// applies them through Invoke so that controls are changed on the UI thread.
		/// </summary>
		private void LoggerConnection_InstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
		{
			lastStatusPacket = e;

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(e.NumberOfReadingsInMemory.ToString());
			sb.AppendLine(e.NumberOfReadingsInMemory == 1 ? " reading" : " readings");

			switch (e.LoggingStatus)
			{
				case InstrumentLoggingStatus.Logging:
					sb.Append("Logging");
					break;
				case InstrumentLoggingStatus.NeedsConfiguraton:
					sb.Append("Awaiting Configuration");
					break;
				case InstrumentLoggingStatus.WaitingForManualStart:
					sb.Append("Waiting for start command from PC");
					break;
				case InstrumentLoggingStatus.WaitingForStartCondition:
					if (null != lastPacket)
					{
						if (lastPacket.Start_Mode == InstrumentStartMode.TemperatureThreshold
							|| lastPacket.Start_Mode == InstrumentStartMode.TemperatureRange)
						{
							sb.Append("Waiting for Start Temperature condition to be met");
						}
						else if (lastPacket.Start_Mode == InstrumentStartMode.Time)
						{
							sb.Append("Waiting for Start Time");
						}
						else
						{
							sb.Append("Waiting for Start Condition");
						}
					}
					else
					{
						sb.Append("Waiting for Start Condition");
					}
					break;
				case InstrumentLoggingStatus.WaitingForStartTime:
					if (null != lastPacket)
					{
						sb.Append("Will start in ");
						// TotalMinutes is truncated and includes hours, while Seconds is only the
						// seconds part. A 2 min 30 s delay gives "Will start in 2 minutes and 30
						// secs.", 1 h 5 min gives "65 minutes", and 0 min 1 s gives "Will start in
						// 1 sec.".
						int mins = (int)lastPacket.Delay.TotalMinutes;
						bool didM = false;
						if (mins > 1)
						{
							sb.Append(mins.ToString() + " minutes");
							didM = true;
						}
						else if (mins > 0)
						{
							sb.Append("1 minute");
							didM = true;
						}

						int secs = lastPacket.Delay.Seconds;
						if (secs > 0)
						{
							if (didM)
							{
								sb.Append(" and ");
							}

							if (secs > 1)
							{
								sb.Append(secs.ToString() + " secs");
							}
							else if (secs > 0)
							{
								sb.Append("1 sec");
							}
						}

						sb.Append(".");
					}
					else
					{
						sb.Append("Waiting for Start Condition");
					}
					break;
				case InstrumentLoggingStatus.Stopped:
					sb.Append("Stopped");
					break;
				case InstrumentLoggingStatus.Unknown:
					sb.Append("Not Known");
					break;
			}

			try
			{
				// Invoke throws ObjectDisposedException when a packet arrives after the dialog is
				// gone; that case is caught and the packet dropped.
				statusInformationWindow.Invoke(new Action(() =>
				{
					switch (e.LoggingStatus)
					{
						case InstrumentLoggingStatus.WaitingForManualStart:
							StartStopButton.Text = "Start";
							StartStopButton.Enabled = true;
							break;
						case InstrumentLoggingStatus.NeedsConfiguraton:
						case InstrumentLoggingStatus.Stopped:
							StartStopButton.Text = "";
							StartStopButton.Enabled = false;
							break;
						case InstrumentLoggingStatus.WaitingForStartCondition:
						case InstrumentLoggingStatus.WaitingForStartTime:
						case InstrumentLoggingStatus.Logging:
							StartStopButton.Text = "Stop";
							StartStopButton.Enabled = true;
							break;
						default:
							break;
					}

					// Edited settings that have not been sent block a manual start, even though
					// the status switch above enabled the button.
					if (((ConfigureInstrumentUserControlBacking)configureInstrumentUserControl1.Settings).IsDirty)
					{
						if (InstrumentLoggingStatus.WaitingForManualStart == e.LoggingStatus)
						{
							StartStopButton.Enabled = false;
						}
					}

					// The last column holds Start/Stop and the one before it Send Settings; a
					// width of 0 hides the button, and 100 matches the designer width.
					if (StartStopButton.Enabled)
					{
						tableLayoutPanel1.Columns[tableLayoutPanel1.Columns.Count - 1].Width = 100f;
					}
					else
					{
						tableLayoutPanel1.Columns[tableLayoutPanel1.Columns.Count - 1].Width = 0f;
					}

					tableLayoutPanel1.Columns[tableLayoutPanel1.Columns.Count - 2].Width = CanSendSettingsTo(e.LoggingStatus) ? 100f : 0f;

					// Column 0 is switched from relative to a fixed half of the form width, which
					// leaves room for the status text.
					tableLayoutPanel1.Columns[0].Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute;
					tableLayoutPanel1.Columns[0].Width = Width / 2;
					tableLayoutPanel1.Columns[1].Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute;

					statusInformationWindow.Text = sb.ToString().Replace("\t", "    ");
				}
				));
			}
			catch (ObjectDisposedException)
			{
				return;
			}
		}

		/// <summary>
		/// Settings can be sent only when the instrument needs configuration, waits for a manual
		/// start, or has stopped; every other status, Unknown included, returns false.
		/// </summary>
		internal static bool CanSendSettingsTo(InstrumentLoggingStatus loggingStatus)
		{
			switch (loggingStatus)
			{
				case InstrumentLoggingStatus.NeedsConfiguraton:
				case InstrumentLoggingStatus.WaitingForManualStart:
				case InstrumentLoggingStatus.Stopped:
					return true;
				case InstrumentLoggingStatus.Logging:
				case InstrumentLoggingStatus.WaitingForStartCondition:
				case InstrumentLoggingStatus.WaitingForStartTime:
					return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// The action comes from the last polled status, which may be up to a tick old. Logging or
		/// waiting states stop the instrument, WaitingForManualStart starts it, and any other
		/// status does nothing.
		/// </summary>
		private void StartStopButton_Click(object sender, EventArgs e)
		{
			bool wasWaitingForManualStart = false;
			bool shouldStop = false;

			if (lastStatusPacket == null)
			{
				return;
			}

			switch (lastStatusPacket.LoggingStatus)
			{
				case InstrumentLoggingStatus.NeedsConfiguraton:
					break;
				case InstrumentLoggingStatus.WaitingForManualStart:
					wasWaitingForManualStart = true;
					break;
				case InstrumentLoggingStatus.WaitingForStartCondition:
					shouldStop = true;
					break;
				case InstrumentLoggingStatus.WaitingForStartTime:
					shouldStop = true;
					break;
				case InstrumentLoggingStatus.Logging:
					shouldStop = true;
					break;
				case InstrumentLoggingStatus.Stopped:
					break;
				case InstrumentLoggingStatus.Unknown:
					break;
				default:
					break;
			}

			if (shouldStop)
			{
				GetStatusTimer.Enabled = false;

				try
				{
					StopLoggingSupportObject operation = new StopLoggingSupportObject(loggerConnection);
					using (operation)
					{
						USBOperationProgress p = new USBOperationProgress(operation);
						using (p)
						{
							if (p.ShowDialog() == DialogResult.OK)
							{
								// Any result not listed, communication failures included, shows
								// the generic error. The Succeeded message uses the reading count
								// from the packet polled before the stop.
								switch ((StopLoggingSupportObject.StopLoggingResult)p.Result)
								{
									default:
										XtraMessageBox.Show("Error communicating with instrument", "Stop Instrument Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										break;
									case StopLoggingSupportObject.StopLoggingResult.NotAlreadyStarted:
										XtraMessageBox.Show("Unable to stop logger, as it had not recorded any readings", "Stop Instrument Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										break;
									case StopLoggingSupportObject.StopLoggingResult.Succeeded:
										if (lastStatusPacket.NumberOfReadingsInMemory > 0)
										{
											XtraMessageBox.Show("New data available to download within ThermaData Studio." + Environment.NewLine + Environment.NewLine + "To generate the latest PDF, please disconnect and re-connect the instrument from the USB.",
												"Instrument Stopped OK");
										}
										else
										{
											XtraMessageBox.Show("Logger Stopped");
										}
										break;
								}
							}
						}
					}
				}
				finally
				{
					GetStatusTimer.Enabled = true;
				}
			}

			// Same timer pause and resume pattern as stopping; the two flags never both hold, so
			// only one operation runs per click.
			if (wasWaitingForManualStart)
			{
				try
				{
					GetStatusTimer.Enabled = false;

					var operation = new StartLoggingSupportObject(loggerConnection);
					using (operation)
					{
						var p = new USBOperationProgress(operation);
						using (p)
						{
							if (p.ShowDialog() == DialogResult.OK)
							{
								// FailedToVerifyStart shares the communication error message; an
								// unlisted result shows nothing.
								switch ((StartLoggingSupportObject.StartLoggingResult)p.Result)
								{
									case StartLoggingSupportObject.StartLoggingResult.Succeeded:
										XtraMessageBox.Show("Instrument logging started successfully");
										break;
									case StartLoggingSupportObject.StartLoggingResult.AlreadyStarted:
										XtraMessageBox.Show("Instrument was already started");
										break;
									case StartLoggingSupportObject.StartLoggingResult.CommunicationsError:
										XtraMessageBox.Show("Error communicating with instrument");
										break;
									case StartLoggingSupportObject.StartLoggingResult.FailedToVerifyStart:
										XtraMessageBox.Show("Error communicating with instrument");
										break;
									default:
										break;
								}
							}
						}
					}
				}
				finally
				{
					GetStatusTimer.Enabled = true;
				}
			}
		}
	}
}
