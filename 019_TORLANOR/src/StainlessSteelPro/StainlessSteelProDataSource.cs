/*
 * Exposes USB HID temperature loggers to the host application as a data source: ribbon buttons
 * whose click handlers each drive one device operation (download, start, stop, settings, status,
 * reading trim, factory reset, initialise) through a modal progress dialog that wraps a support
 * object. InitialiseDataSource must run first, because it captures the host interfaces, registers
 * the buttons, fills the list of supported variants and opens the HID device list. USB
 * notifications and device-list changes call DeviceList_Changed, which rebuilds _connectedLoggers
 * keyed by serial number and enables every button when at least one logger is present. A click
 * acts only when exactly one logger is connected, and most operations first wait for any pending
 * driver installation. Downloaded readings are filtered and sorted, given a file name and
 * acquisition details, and passed to the host as a new file.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using DataViewerPipelineCommon;
using TORLANOR.StainlessSteelPro;
using TORLANOR.StainlessSteelPro.Comms_State_Machines;
using TORLANOR.StainlessSteelPro.ProductVariants;
using TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using ThermaDataLoggerAddIn;
using TORLANOR.ThermaDataStudio;
using TORLANOR.ThermaDataStudio.Analytics;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Logging;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces.UserInterface.ContainerContents.AddIn.ButtonsAndCommands;
using HidSharp;

using LibUsbDotNet;
using LibUsbDotNet.DeviceNotify;
using LibUsbDotNet.DeviceNotify.Info;
using LibUsbDotNet.Main;

using Microsoft.Win32;

using MSDataSource.AddInViews;

using Stateless.Graph;

using IMSDataSourceHost8 = TORLANOR.ThermaDataStudio.CommonInterfaces2.IMSDataSourceHost8;
using LogAdditionalInformationAcquiredIn = DataViewerPipelineCommon.LogAdditionalInformationAcquiredIn;
using StartModeEnum = TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types.StartModeEnum;
using DateTimeOrNotSpecifiedState = TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types.DateTimeOrNotSpecifiedState;
using TimeSpan = System.TimeSpan;


namespace TORLANOR.StainlessSteelPro
{

	/// <summary>
	/// TORLANOR StainlessSteel data source data source tied to MSDataSource and provides the MSDataSource interface to the rest of the particular instrument code.
	/// </summary>
	/// \ingroup Stainless_Steel_Pro_Addin
	[AddIn("Stainless Steel Pro", Version = "1.0.24.0", Publisher = "Example Vendor Company",
		Description = "Stainless Steel Pro")]
	public class StainlessSteelProDataSource : IMSDataSource, IDisposable, IProvideHelp
		, ISupportTurningOnOff, IProvideLoggers, ILoggerFunctionality
	{
		/// <summary>
		/// Tab part of every button's category string; MakeTabCategory joins it to a group name
		/// with a '|' separator, and the ampersand marks the access-key letter in the displayed
		/// text.
		/// </summary>
		public const string RibbonTabName = "&Stainless Steel Pro";

		/// <summary>
		/// Holds the single configuration-manager import used by BlockWaitingForInstall; the
		/// DllNotFoundException handler there covers platforms where the library cannot be loaded.
		/// </summary>
		private static class NativeMethods
		{
			/// <summary>
			/// With a timeout of 0 the call does not wait and only reports the current state: 0
			/// means no device installation is pending, so BlockWaitingForInstall polls it until it
			/// returns 0.
			/// </summary>
			[DllImport("Cfgmgr32.dll")]
			public static extern uint CMP_WaitNoPendingInstallEvents(uint timeout);
		}

		/// <summary>
		/// Fixed identifiers of the ten ribbon buttons. Each is parsed into a Guid in
		/// InitialiseDataSource and becomes that button's key in _buttons, so
		/// ButtonStateChangeOccured can route host notifications back to the matching button.
		/// Changing one changes the identity the host sees for that button.
		/// </summary>
		private const string GetDataGuid = "{b0425a48-0bd2-4988-b8b2-faf9c5eaa8c2}";
		private const string InitialiseExistingAndStart = "{5af2042a-885a-4a51-b802-43e0479df8d0}";
		private const string InitializeDefaultsGuid = "{c50706e6-54c8-4c82-91ce-91186507118f}";
		private const string InitializeExistingGuid = "{b7f2dfb5-4f16-4806-a9c2-48c896b842ea}";
		private const string FactoryResetGuid = "{638fb0b8-f5f7-4b86-8a36-bb5cc39edadc}";
		private const string StartGuid = "{d4b8f91f-ad46-474e-8aec-0fb73c8ef3d8}";
		private const string StopGuid = "{4f81d5cc-10ec-412b-8382-7d8c574239f3}";
		private const string SettingsGuid = "{55458afa-6114-4a19-a297-3d2260bd9521}";
		private const string StatusGuid = "{f7487a84-71e1-4444-be6b-130e11fe9fe8}";
		private const string ReadingTrimGuid = "{7909a0ff-b89b-489c-a8b7-57c40154a95c}";

		/// <summary>
		/// Host references are captured in InitialiseDataSource through 'as' casts, and each stays
		/// null if the host lacks that interface. Most operations dereference _host directly, so
		/// InitialiseDataSource must have run before any of them.
		/// </summary>
		private IMSDataSourceHost8 _host = null;
		private ITellYouWhichTargetAudience _passedInHostForAudience;
		/// <summary>
		/// Buttons keyed by their Guid. Dispose sets this field to null, which is why
		/// UpdateButtonEnables copies it to a local before testing it.
		/// </summary>
		private ConcurrentDictionary<Guid, UIButton> _buttons = new ConcurrentDictionary<Guid, UIButton>();
		private bool _inhibitReadings;
		private ILightUp _lightUpButtons;
		/// <summary>
		/// Current loggers keyed by serial number. DeviceList_Changed builds a fresh dictionary and
		/// replaces this field wholesale, so readers such as PromptForConnection and
		/// ConnectedLoggers see either the old set or the new one. Its count alone decides whether
		/// buttons are enabled and lit.
		/// </summary>
		private ConcurrentDictionary<SerialNumber, ILoggerConnection> _connectedLoggers
			= new ConcurrentDictionary<SerialNumber, ILoggerConnection>();
		/// <summary>
		/// Assembly title read in the constructor. Both Name and STOODescription return it, and it
		/// is null when the assembly has no title attribute.
		/// </summary>
		private string sTOODescription;
		private IList<IOptionsPage> _optionsPages;
		private IList<SupportedFileTypes> _supportedFileTypes;
		private Version _version;
		/// <summary>
		/// Variants that product codes read from a device are matched against. It stays empty until
		/// InitialiseDataSource fills it, so GetInstrument returns null for any device before then.
		/// </summary>
		private List<ILoggerType> supportedInstrumentTypes = new List<ILoggerType>();
		private IProvideAnalytics analytics = null;
		/// <summary>
		/// HID device list opened in InitialiseDataSource; its Changed event feeds
		/// DeviceList_Changed.
		/// </summary>
		private DeviceList list;
		private IDiagnosticsLogger logger;

		/// <summary>
		/// Opened when the object is constructed, but enabled and subscribed to only in
		/// InitialiseDataSource; Dispose reverses both and clears the field.
		/// </summary>
		private IDeviceNotifier UsbDeviceNotifier = DeviceNotifier.OpenDeviceNotifier();

		/// <summary>
		/// DeviceList_Changed never adds a device reporting this serial number to
		/// _connectedLoggers.
		/// </summary>
		private SerialNumber snToBlock = new SerialNumber("D01010101");

		/// <summary>
		/// Reads the version and title from the executing assembly and creates the empty
		/// option-page and file-type lists. The light-up object receives ShouldButtonsBeLitUp as a
		/// callback, so its lit state follows _connectedLoggers through that method.
		/// </summary>
		public StainlessSteelProDataSource()
		{
			Assembly thisAssemblyToOpen = Assembly.GetExecutingAssembly();
			AssemblyName assemblyName = thisAssemblyToOpen.GetName();

			_supportedFileTypes = new List<SupportedFileTypes>();
			_version = assemblyName.Version;
			_optionsPages = new List<IOptionsPage>();

			AssemblyTitleAttribute titleAttribute = thisAssemblyToOpen.GetCustomAttribute<AssemblyTitleAttribute>();
			if (titleAttribute != null)
			{
				this.sTOODescription = titleAttribute.Title;
			}

			_inhibitReadings = false;
			_lightUpButtons = new LightUpButtonsObject(ShouldButtonsBeLitUp);
		}

		/// <summary>
		/// Attempts to start the logger referenced by the connection object passed in by the call.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void StartLogger(ILoggerConnection connection)
		{
			// Connections of any other type are ignored without a message. The start runs inside a
			// modal progress dialog. Only when that dialog closes with OK is its Result cast to
			// the start-result enum and reported. Unknown and CommunicationsError share one
			// message, and a value outside the listed cases shows nothing.
			ConnectedStainlessSteelProLogger logger = (connection as ConnectedStainlessSteelProLogger);
			if (null != logger)
			{
				// Each device operation waits here first, so no command is sent while a driver for
				// a newly plugged logger is still being installed.
				BlockWaitingForInstall();

				using (StartLoggingSupportObject sso = new StartLoggingSupportObject(logger))
				{
					using (USBOperationProgress sbp = new USBOperationProgress(sso))
					{
						if (sbp.ShowDialog() == DialogResult.OK)
						{
							switch ((StartLoggingSupportObject.StartLoggingResult)sbp.Result)
							{
								case StartLoggingSupportObject.StartLoggingResult.Unknown:
								case StartLoggingSupportObject.StartLoggingResult.CommunicationsError:
									MessageBox.Show("Error communicating with instrument");
									break;
								case StartLoggingSupportObject.StartLoggingResult.FailedToVerifyStart:
									MessageBox.Show("Instrument didn't start successfully");
									break;
								case StartLoggingSupportObject.StartLoggingResult.Cancelled:
									MessageBox.Show("Instrument Start cancelled");
									break;
								case StartLoggingSupportObject.StartLoggingResult.AlreadyStarted:
									MessageBox.Show("The instrument has already started");
									break;
								case StartLoggingSupportObject.StartLoggingResult.Succeeded:
									MessageBox.Show("Instrument Started");
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Stops the logger referenced by the connection object passed in by the call (if stoppable).
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void StopLogger(ILoggerConnection connection)
		{
			// Mirrors StartLogger, except that the error results show an error icon and a title. A
			// closed or cancelled progress dialog shows no message.
			ConnectedStainlessSteelProLogger logger = (connection as ConnectedStainlessSteelProLogger);
			if (null != logger)
			{
				BlockWaitingForInstall();

				using (StopLoggingSupportObject sso = new StopLoggingSupportObject(logger))
				{
					using (USBOperationProgress sbp = new USBOperationProgress(sso))
					{
						if (sbp.ShowDialog() == DialogResult.OK)
						{
							switch ((StopLoggingSupportObject.StopLoggingResult)sbp.Result)
							{
								case StopLoggingSupportObject.StopLoggingResult.CommunicationsError:
									MessageBox.Show("Error communicating with instrument", "Stop Instrument Error",
										MessageBoxButtons.OK, MessageBoxIcon.Error);
									break;
								case StopLoggingSupportObject.StopLoggingResult.NotAlreadyStarted:
									MessageBox.Show("Unable to stop logger, as it had not recorded any readings", "Stop Instrument Error",
										MessageBoxButtons.OK, MessageBoxIcon.Error);
									break;
								case StopLoggingSupportObject.StopLoggingResult.Succeeded:
									MessageBox.Show("Instrument stopped OK");
									break;
							}
						}
					}
				}

				// This runs after both using blocks have released the stop support object and its
				// dialog, whatever the dialog returned, including a cancelled or failed stop.
				logger.RequestInstrumentStops();
			}
		}
		/// <summary>
		/// Requests a read of the loggers current settings and then runs a dialog allowing the changing of the logging interval
		/// and re-setting the settings on the logger for the instrument referenced by the connection object passed in by the call.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void LoggerSettings(ILoggerConnection connection)
		{
			// The progress dialog's Result is cast to bool, and true means the settings were read.
			// The product code and manufacturer read from the device then select the variant.
			// Without a match the unsupported-type message is shown and no settings dialog opens.
			ConnectedStainlessSteelProLogger logger = (connection as ConnectedStainlessSteelProLogger);
			if (null != logger)
			{
				BlockWaitingForInstall();

				using (GetSettingsSupportObject gsso = new GetSettingsSupportObject(logger))
				{
					using (USBOperationProgress usboppProgress = new USBOperationProgress(gsso))
					{
						if (usboppProgress.ShowDialog() == DialogResult.OK)
						{
							if ((bool)usboppProgress.Result)
							{
								ILoggerType instrument = GetInstrument(gsso.ConfigurationInformation.ProductCode, gsso.ConfigurationInformation.Manufacturer);
								if (null == instrument)
								{
									ShowUnsupportedInstrumentTypeDialog(gsso.ConfigurationInformation.ProductCode, gsso.ConfigurationInformation.Manufacturer);
									return;
								}
								else
								{
									// The host is passed twice, once for each of two parameters
									// the dialog takes. The matched variant and the settings
									// already read into gsso seed the dialog.
									using (SettingsDialog sd =
										new SettingsDialog(gsso, _host.RequestDisplayFormat2(), _host, _host, instrument, logger))
									{
										sd.ShowDialog();
									}


								}
							}
							else
							{
								MessageBox.Show("Error communicating with instrument");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Allows the user to trim the InstrumentXXXX reading for the logger referenced by the connection object passed in by the call.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void ReadingTrim(ILoggerConnection connection)
		{
			ConnectedStainlessSteelProLogger logger = (connection as ConnectedStainlessSteelProLogger);
			if (null != logger)
			{
				BlockWaitingForInstall();

				// The confirmation is parented to the host window and its default button is No, so
				// pressing Enter cancels the trim.
				if (MessageBox.Show(new Win32Window(_host.GetHandle()),
					 "Any data currently held within the Stainless Steel Pro will need to be erased completely to complete any reading trim changes." + Environment.NewLine + Environment.NewLine +
					 "Continue with Reading Trim?"
					 , "Reading Trim", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
				  == DialogResult.Yes)
				{
					InnerReadingTrim(logger);
				}
			}
		}

		/// <summary>
		/// Reads status and calibration, optionally aligns the instrument's units with the host's,
		/// then shows the trim dialog and writes the chosen trim. The two support objects are
		/// created outside using blocks: the first must outlive its progress dialog, and the second
		/// exists only on the units path. The finally block disposes whichever exist on every exit,
		/// including the early returns. Cancelling the first read, a timed-out read or declining a
		/// units change ends the method without trimming.
		/// </summary>
		private void InnerReadingTrim(ConnectedStainlessSteelProLogger instrument)
		{
			GetStatusAndCalibrationSupportObject gsaco = null;
			GetStatusAndCalibrationSupportObject gsaco2 = null;

			try
			{
				gsaco = new GetStatusAndCalibrationSupportObject(instrument);
				using (USBOperationProgress usboppProgress = new USBOperationProgress(gsaco))
				{
					if (usboppProgress.ShowDialog() == DialogResult.OK)
					{
						// A dialog closed with OK but with a false Result means the read did not
						// finish in time.
						if (!(bool)usboppProgress.Result)
						{
							MessageBox.Show("Timed out communicating with instrument");
							return;
						}
					}
					else
					{
						return;
					}
				}

				// A set flag means the instrument works in °F. This branch handles a °F instrument
				// under a °C host, and the else branch handles the reverse. When units already
				// agree, neither prompt appears and the trim runs on gsaco alone.
				if (gsaco.SensorInformation.SensorConfiguration.HasFlag(SensorConfig.StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet))
				{
					if (_host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Centigrade)
					{
						// not applicable in most cases...
						if (MessageBox.Show("The instrument is set of operate in °F, but ThermaData Studio is running in °C." + Environment.NewLine + Environment.NewLine +
						   "Would you like the instrument changed to °C?", "Stainless Steel Pro - Units Mismatch",
						   MessageBoxButtons.YesNo)
						   == DialogResult.Yes)
						{
							// Limits are converted with C = (F - 32) / 1.8; for example, a high
							// limit of 41 °F becomes (41 - 32) / 1.8 = 5 °C. Both limits are
							// rebuilt with RepresentsDisabledLimit false, and the flag is then
							// cleared so the instrument works in °C.
							gsaco.SensorInformation.SensorHighLimit = new LimitTemperature()
							{
								Reading = (gsaco.SensorInformation.SensorHighLimit.Reading - 32.0m) / 1.8m,
								RepresentsDisabledLimit = false
							};
							gsaco.SensorInformation.SensorLowLimit = new LimitTemperature()
							{
								Reading = (gsaco.SensorInformation.SensorLowLimit.Reading - 32.0m) / 1.8m,
								RepresentsDisabledLimit = false
							};
							gsaco.SensorInformation.SensorConfiguration &= (~SensorConfig.StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet);

							// The instruction lines are sent empty. This write's dialog outcome is
							// not checked; the re-read that follows into gsaco2 is where a timeout
							// is detected.
							using (SetSettingsSupportObject ssso = new SetSettingsSupportObject(instrument
								, gsaco.ConfigurationInformation
								, gsaco.LoggerInformation, gsaco.SensorInformation
								, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
								, string.Empty, string.Empty))
							{
								using (USBOperationProgress usboppProgress = new USBOperationProgress(ssso))
								{
									usboppProgress.ShowDialog();
								}
							}

							// Re-reads so the trim dialog works with the settings now on the
							// instrument. Here the dialog's return value is not checked, only its
							// Result.
							gsaco2 = new GetStatusAndCalibrationSupportObject(instrument);
							using (USBOperationProgress usboppProgress = new USBOperationProgress(gsaco2))
							{
								usboppProgress.ShowDialog();

								if (!(bool)usboppProgress.Result)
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
					if (_host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Fahrenheit)
					{
						// not applicable in most cases...
						if (MessageBox.Show("The instrument is set of operate in °C, but ThermaData Studio is running in °F." + Environment.NewLine + Environment.NewLine +
							"Would you like the instrument changed to °F?", "Stainless Steel Pro - Units Mismatch",
						   MessageBoxButtons.YesNo)
						   == DialogResult.Yes)
						{
							// Reverse conversion F = C × 1.8 + 32; for example, 5 °C becomes 5 ×
							// 1.8 + 32 = 41 °F. Setting the flag marks the instrument as working
							// in °F.
							gsaco.SensorInformation.SensorHighLimit = new LimitTemperature()
							{
								Reading = (gsaco.SensorInformation.SensorHighLimit.Reading * 1.8m) + 32m,
								RepresentsDisabledLimit = false
							};
							gsaco.SensorInformation.SensorLowLimit = new LimitTemperature()
							{
								Reading = (gsaco.SensorInformation.SensorLowLimit.Reading * 1.8m) + 32m,
								RepresentsDisabledLimit = false
							};
							gsaco.SensorInformation.SensorConfiguration |= (SensorConfig.StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet);

							using (SetSettingsSupportObject ssso = new SetSettingsSupportObject(instrument
								, gsaco.ConfigurationInformation
								, gsaco.LoggerInformation, gsaco.SensorInformation
								, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
								, string.Empty, string.Empty))
							{
								using (USBOperationProgress usboppProgress = new USBOperationProgress(ssso))
								{
									usboppProgress.ShowDialog();
								}
							}

							gsaco2 = new GetStatusAndCalibrationSupportObject(instrument);
							using (USBOperationProgress usboppProgress = new USBOperationProgress(gsaco2))
							{
								usboppProgress.ShowDialog();

								if (!(bool)usboppProgress.Result)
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

				// gsaco2 exists only when a units change was written, so the trim works on the
				// most recent read.
				GetStatusAndCalibrationSupportObject currentData = gsaco;
				if (null != gsaco2) currentData = gsaco2;

				using (ReadingTrimDialog rtd = new ReadingTrimDialog(instrument, currentData, _host.RequestDisplayFormat2()))
				{
					if (rtd.ShowDialog() == DialogResult.OK)
					{
						// The trim is stamped with the current UTC time and sent with the trim
						// password taken from the calibration read. Only an OK dialog shows the
						// success message; any other outcome shows nothing.
						using (SetTrimSupportObject stso = new SetTrimSupportObject(instrument, currentData.SensorInformation, rtd.trimToSet,
							DateTime.UtcNow, currentData.CalibrationInformation.TrimPassword))
						{
							using (USBOperationProgress usboppProgress = new USBOperationProgress(stso))
							{
								if (usboppProgress.ShowDialog() == DialogResult.OK)
								{
									MessageBox.Show("Trim update successful.");
								}
							}
						}
					}
				}
			}
			finally
			{
				// Runs on every exit path, so a support object created before an early return is
				// still disposed.
				if (null != gsaco)
				{
					gsaco.Dispose();
					gsaco = null;
				}
				if (null != gsaco2)
				{
					gsaco2.Dispose();
					gsaco2 = null;
				}
			}
		}

		/// <summary>
		/// Sends a commands to the logger referenced by the connection object passed in by the call to perform a 'Factory Reset'
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void FactoryReset(ILoggerConnection connection)
		{
			// Asks for confirmation, with No as the default button. The success message appears
			// only when the dialog closes with OK and Result is true, so a failed or cancelled
			// reset shows nothing.
			ConnectedStainlessSteelProLogger logger = (connection as ConnectedStainlessSteelProLogger);
			if (null != logger)
			{
				BlockWaitingForInstall();

				if (MessageBox.Show(new Win32Window(_host.GetHandle()),
					 "A Factory Reset will delete all data currently held within the instrument." + Environment.NewLine + Environment.NewLine +
					 "This will not remove any trim in the instrument." + Environment.NewLine + Environment.NewLine +
					 "Continue with Factory Reset?"
					 , "Factory Reset", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
				  == DialogResult.Yes)
				{
					using (FactoryResetSupportObject fsso = new FactoryResetSupportObject(logger))
					{
						using (USBOperationProgress usboppProgress = new USBOperationProgress(fsso))
						{
							if (usboppProgress.ShowDialog() == DialogResult.OK && ((bool)usboppProgress.Result))
							{
								MessageBox.Show("Instrument reset to factory settings");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Initialises an existing settings for the logger referenced by the connection object passed in by the call.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void InitialiseExisting(ILoggerConnection connection)
		{
			// Reads the current settings. If SettingsDialog.CanSendSettingsTo accepts the logging
			// status, the same settings are written back with the clock reset and the unit flag
			// matched to the host, and the user is told how the logger will start. Otherwise an
			// error is shown and nothing is written. A cancelled or failed read ends the method
			// without a message.
			ConnectedStainlessSteelProLogger logger = connection as ConnectedStainlessSteelProLogger;
			if (null != logger)
			{
				BlockWaitingForInstall();

				using (GetSettingsSupportObject gsso = new GetSettingsSupportObject(logger))
				{
					using (USBOperationProgress usboppProgress = new USBOperationProgress(gsso))
					{
						if (usboppProgress.ShowDialog() == DialogResult.OK && (bool)usboppProgress.Result)
						{
							if (SettingsDialog.CanSendSettingsTo(gsso.ConfigurationInformation.LoggingStatus))
							{
								using (SetSettingsSupportObject ssso = new SetSettingsSupportObject(logger,
									gsso.ConfigurationInformation,
									gsso.LoggerInformation, gsso.SensorInformation, gsso.InstructionsLine1, gsso.InstructionsLine2,
									gsso.InstructionsLine3, gsso.InstructionsLine4, gsso.InstructionsLine5, gsso.InstructionsLine6,
									gsso.InstructionsLine7))
								{
									// this should remove the risk of the logger thinking its being continued...
									gsso.LoggerInformation.RealTimeClock = UtcDateTimeOrNotSpecified.UtcNow;

									// These edits change gsso's objects after ssso was constructed
									// from them and before ssso runs in the progress dialog below.
									// Only Centigrade and Fahrenheit change the flag; any other
									// host unit leaves it as read.
									UnitsType viewerUnits = _host.RequestDisplayFormat2().UnitsAsEnum;
									switch (viewerUnits)
									{
										case UnitsType.Centigrade:
											gsso.SensorInformation.SensorConfiguration &= (~SensorConfig.StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet);
											break;
										case UnitsType.Fahrenheit:
											gsso.SensorInformation.SensorConfiguration |= (SensorConfig.StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet);
											break;
									}




									using (USBOperationProgress usbOpProgSetSettings = new USBOperationProgress(ssso))
									{
										usbOpProgSetSettings.ShowDialog();

										// The message depends on the start mode read from the
										// device, and a mode not listed shows no message. The
										// write's outcome is not checked before the message
										// appears.
										switch (gsso.LoggerInformation.Start_Mode)
										{
											case StartModeEnum.Timed:
												ShowInstrumentSetupCompleteMessageTimedStart();
												break;
											case StartModeEnum.StartWhenTempFallsBelow:
											case StartModeEnum.StartWhenTempRisesAboveThreshold:
												ShowInstrumentSetupCompleteMessageTemperature();
												break;
											case StartModeEnum.StartWhenButtonPressed:
												ShowInstrumentSetupCompleteMessage();
												break;
										}
									}
								}
							}
							else
							{
								MessageBox.Show("Unable to send settings to instrument, it needs to be stopped.",
									"Unable to Change Settings",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Shared by both temperature-threshold start modes in InitialiseExisting.
		/// </summary>
		private void ShowInstrumentSetupCompleteMessageTemperature()
		{
			MessageBox.Show("Unplug the Stainless Steel Pro from the USB, the instrument will start when the temperature threshold is met.",
				"Instrument Configuration Complete");
		}

		private void ShowInstrumentSetupCompleteMessage()
		{
			MessageBox.Show("Instrument configured, press start button in Studio to begin logging.", "Instrument Configuration Complete");
		}

		private void ShowInstrumentSetupCompleteMessageTimedStart()
		{
			MessageBox.Show("Unplug the Stainless Steel Pro from the USB, the instrument will start at the time specified.",
				"Instrument Configuration Complete");
		}

		/// <summary>
		/// Initialises default settings for the logger referenced by the connection object passed in by the call.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void InitialiseDefaults(ILoggerConnection connection)
		{
			// The user picks a default set first, and cancelling that chooser ends the method
			// before the device is contacted. The current settings are then read only to check the
			// logging status and to carry the existing trim and its set time into the new
			// settings. The host's units decide the Fahrenheit flag passed to the write.
			ConnectedStainlessSteelProLogger logger = connection as ConnectedStainlessSteelProLogger;
			if (null != logger)
			{
				BlockWaitingForInstall();
				using (ChooseDefaultToUseDialog cdtud = new ChooseDefaultToUseDialog())
				{
					if (cdtud.ShowDialog() == DialogResult.OK)
					{
						using (GetSettingsSupportObject gsso = new GetSettingsSupportObject(logger))
						{
							using (USBOperationProgress usboppProgress = new USBOperationProgress(gsso))
							{
								if (usboppProgress.ShowDialog() == DialogResult.OK)
								{
									if ((bool)usboppProgress.Result)
									{
										if (SettingsDialog.CanSendSettingsTo(gsso.ConfigurationInformation.LoggingStatus))
										{
											using (SetSettingsSupportObject ssso = new SetSettingsSupportObject(cdtud.Result,
												gsso.SensorInformation.SensorTrim, gsso.SensorInformation.TrimSetAt
												, _host.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Fahrenheit
												, logger))
											{
												using (USBOperationProgress usboppProgress2 = new USBOperationProgress(ssso))
												{
													usboppProgress2.ShowDialog();
													// The start mode comes from the chosen defaults,
													// whose enum is a different type from the device
													// protocol's enum used in InitialiseExisting. Modes
													// not listed show nothing.
													switch (cdtud.Result.StartMode)
													{
														case TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum.Timed:
															ShowInstrumentSetupCompleteMessageTimedStart();
															break;
														case TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum.StartWhenButtonPressed:
														case TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum.StartWhenInstructed:
														case TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum.StartWhenInstructedLockedToHTTPCertificate:
															ShowInstrumentSetupCompleteMessage();
															break;
													}
												}
											}
										}
										else
										{
											MessageBox.Show("Unable to send settings to instrument, it needs to be stopped.",
												"Unable to Change Settings",
												MessageBoxButtons.OK, MessageBoxIcon.Error);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Initialises existing settings AND STARTS for the logger referenced by the connection object passed in by the call.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void InitialiseAndStart(ILoggerConnection connection)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Downloads data from the logger referenced by the connection object passed in by the call.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void DownloadLogger(ILoggerConnection connection)
		{
			// Unlike the other operations, this one does not call BlockWaitingForInstall. The
			// dialog's return value is ignored and its Result is cast to the download result enum.
			// Each outcome is tested in its own if, and any other outcome shows nothing.
			ConnectedStainlessSteelProLogger logger = connection as ConnectedStainlessSteelProLogger;
			if (null != logger)
			{
				using (DownloadInstrumentSupportObject soDownloadAll = new DownloadInstrumentSupportObject(logger))
				{
					DownloadInstrumentSupportObject.RequestDataReturnType usbResult = DownloadInstrumentSupportObject.RequestDataReturnType.Unknown;
					using (USBOperationProgress usboppProgress = new USBOperationProgress(soDownloadAll))
					{
						usboppProgress.ShowDialog();
						usbResult = (DownloadInstrumentSupportObject.RequestDataReturnType)(usboppProgress.Result);
					}
					if (usbResult == DownloadInstrumentSupportObject.RequestDataReturnType.Succeeeded)
					{
						// temperatures don't ned converting...

						ILoggerTypeSensorInformation sensorInformation = GetInstrument(
							soDownloadAll.ConfigurationInformation.ProductCode, soDownloadAll.ConfigurationInformation.Manufacturer)
							?.SensorInformation[0];
						if (null == sensorInformation)
						{
							ShowUnsupportedInstrumentTypeDialog(soDownloadAll.ConfigurationInformation.ProductCode, soDownloadAll.ConfigurationInformation.Manufacturer);
							return;
						}

						List<IHistoricReading> readings = new List<IHistoricReading>();
						int excluded = 0;
						// Readings without a specific timestamp are dropped and counted, whether
						// the value is null or its state is not DateTimeIsSpecific. The count goes
						// only to trace output.
						foreach (SavedReading value in soDownloadAll.Readings)
						{
							if (null != value.IndicatedDateTime)
							{
								if (value.IndicatedDateTime.State == DateTimeOrNotSpecifiedState.DateTimeIsSpecific)
								{
									readings.Add(new HistoricReading(value, sensorInformation));
								}
								else
								{
									excluded++;
								}
							}
							else
							{
								excluded++;
							}
						}

						analytics?.TrackEvent("SSPro-Download-OK", string.Empty, "SSPro-Download-OK", readings.Count);

						Trace.WriteLine(excluded.ToString() + " excluded as invalid");
						// The comparison is negated, so the list ends up newest first.
						readings.Sort((a, b) => { return -1 * (a.timeOfReading.CompareTo(b.timeOfReading)); });

						// The file name is built as InstrumentName, then in parentheses: the local
						// date of the first reading with '-' separators from the host's reading
						// format, '@', the local time as HH.mm (14:05 gives 14.05), a date-order
						// hint, and the .msdb extension.
						DateTime firstTimeLocal = soDownloadAll.ConfigurationInformation.FirstReading.Value.ToLocalTime();
						ReadingFormat rf = new ReadingFormat(_host.RequestDisplayFormat2());
						StringBuilder fileName = new StringBuilder();
						fileName.Append(soDownloadAll.ConfigurationInformation.InstrumentName);
						fileName.Append("(");
						fileName.Append(rf.ConvertDateTime(firstTimeLocal, "-"));
						fileName.Append("@");
						fileName.Append(firstTimeLocal.ToString("HH.mm"));

						// The date-order hint follows the clock choice: 24-hour time labels the
						// date d-m-y, and any other choice labels it m-d-y.
						if (rf.TimeFormat == DataViewerPipelineCommon.TimeServices.TimeChoices.TwentyFourHourTime)
							fileName.Append("(d-m-y)");
						else
							fileName.Append("(m-d-y)");

						fileName.Append(").msdb");

						// Acquisition details travel with the readings as a serialized blob. Every
						// per-channel dictionary here uses only key 0.
						LogAdditionalInformation3 _laiToSend = new LogAdditionalInformation3();
						// appears to be ignored...
						_laiToSend.RecordingIntervalInSeconds = (uint)soDownloadAll.LoggerInformation.RecordingInterval.TotalSeconds;
						_laiToSend.AcquisitionTime = DateTime.UtcNow;
						_laiToSend.AcquisitionTimeZoneOffset = TORLANOR.ThermaDataLoggerMK1.Protocol.TimeZoneHelper.Current;
						_laiToSend.AlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
						_laiToSend.AlarmDisabled[0] = false;
						_laiToSend.HighAlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
						_laiToSend.HighAlarmDisabled[0] = false;
						_laiToSend.LowAlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
						_laiToSend.LowAlarmDisabled[0] = false;
						_laiToSend.Input1Type = 1;
						_laiToSend.Input2Type = 0;
						_laiToSend.InputNames = new SerializableConcurrentDictionary<int, string>();
						_laiToSend.InputNames[0] = soDownloadAll.ConfigurationInformation.InstrumentName;
						_laiToSend.LogStoppedDueToFlatBattery = false;
						_laiToSend.LoggerInternalClockAtAcquisition = soDownloadAll.LoggerInformation.RealTimeClock.Value;
						_laiToSend.LoggerSerialNumber = soDownloadAll.ConfigurationInformation.SerialNumber.ToStringWithPrefix();
						_laiToSend.LoggerType = soDownloadAll.ConfigurationInformation.ProductCode.ToString();
						_laiToSend.Notes = string.Empty;
						_laiToSend.ShowLegacyLoggerSaveAsDialog = true;
						// The unit the device logged in follows the same sensor flag that the
						// limit conversion below reads.
						_laiToSend.LogAcquiredByDeviceIn = soDownloadAll.SensorInformation.SensorConfiguration.HasFlag(SensorConfig.StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet) ?
							LogAdditionalInformationAcquiredIn.Fahrenheit : LogAdditionalInformationAcquiredIn.Centigrade;

						// Limits are handed over in °C whatever unit the device used, and a
						// disabled limit becomes the fixed value returned by ToDegreesCForStudio.
						// Trims are copied unconverted.
						_laiToSend.HighLimits = new SerializableConcurrentDictionary<int, decimal>();
						_laiToSend.HighLimits[0] = ToDegreesCForStudio(soDownloadAll.SensorInformation.SensorHighLimit, soDownloadAll);
						_laiToSend.LowLimits = new SerializableConcurrentDictionary<int, decimal>();
						_laiToSend.LowLimits[0] = ToDegreesCForStudio(soDownloadAll.SensorInformation.SensorLowLimit, soDownloadAll);

						_laiToSend.readingTrims = new SerializableConcurrentDictionary<int, decimal>();
						_laiToSend.readingTrims[0] = soDownloadAll.SensorInformation.SensorTrim.Reading;
						_laiToSend.readingTrimsSetAt = new SerializableConcurrentDictionary<int, DateTime>();
						_laiToSend.readingTrimsSetAt[0] = soDownloadAll.SensorInformation.TrimSetAt.Value;

						// Readings, file name and serialized details go to the host in one call,
						// which opens them as a new document.
						_host.MassAddHistoricDataNewFile(readings, fileName.ToString(), _laiToSend.Serialize());
					}
					// The remaining outcomes each show a message and record an analytics event;
					// analytics is null when the host does not provide it.
					if (usbResult == DownloadInstrumentSupportObject.RequestDataReturnType.SucceededNoData)
					{
						MessageBox.Show("The instrument contained no data", "Stainless Steel Pro");
						analytics?.TrackEvent("SSPro-Download-NoData", string.Empty, "SSPro-Download-NoData");
					}
					if (usbResult == DownloadInstrumentSupportObject.RequestDataReturnType.SucceededIncorrectState)
					{
						MessageBox.Show("Logger not ready for download, please reconnect.", "Stainless Steel Pro");
						analytics?.TrackEvent("SSPro-Download-NoData", string.Empty, "SSPro-Download-IncorrectState");
					}

					if (usbResult == DownloadInstrumentSupportObject.RequestDataReturnType.FailedTimedOut)
					{
						MessageBox.Show("Timed-out communicating with the instrument", "Stainless Steel Pro");
						analytics?.TrackEvent("SSPro-Download-Timeout", string.Empty, "SSPro-Download-Timeout");
					}
				}
			}
			else
			{
				// A connection of another type does nothing beyond recording this analytics event.
				analytics?.TrackEvent("SSPro-Download", string.Empty, "StainlessSteelPro-Download");
			}
		}

		/// <summary>
		/// Decides the conversion from the download's sensor flag, not from anything on the value
		/// itself.
		/// </summary>
		private decimal ToDegreesCForStudio(Temperature sensorHighLimit, DownloadInstrumentSupportObject iso)
		{
			if (iso.SensorInformation.SensorConfiguration.HasFlag(SensorConfig.StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet))
			{
				// need deg f to c
				return ((sensorHighLimit.Reading - 32.0m) / 1.8m);
			}
			else
			{
				// already in c
				return sensorHighLimit.Reading;
			}
		}
		/// <summary>
		/// The disabled marker is checked first, so a disabled limit returns -6666.6 regardless of
		/// units. Otherwise a set flag means °F; for example, 41 °F gives (41 - 32) / 1.8 = 5. A
		/// clear flag returns the reading unchanged.
		/// </summary>
		private decimal ToDegreesCForStudio(LimitTemperature sensorHighLimit, DownloadInstrumentSupportObject iso)
		{
			if (sensorHighLimit.RepresentsDisabledLimit)
				return (decimal)-6666.6;

			if (iso.SensorInformation.SensorConfiguration.HasFlag(SensorConfig.StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet))
			{
				// need deg f to c
				return ((sensorHighLimit.Reading - 32.0m) / 1.8m);
			}
			else
			{
				// already in c
				return sensorHighLimit.Reading;
			}
		}

		/// <summary>
		/// Names the reported product code and manufacturer so the user can see what was connected.
		/// </summary>
		private void ShowUnsupportedInstrumentTypeDialog(TORLANORProductCode value, InstrumentManufacturerEnum manufacturer)
		{
			MessageBox.Show("Instrument isn't supported on this version of the Stainless Steel Pro add-in for Studio" + Environment.NewLine + ""
				+ Environment.NewLine + "Instrument reports it is a " + value.ToString() + " by " + manufacturer.ToString()
				, "Unrecognised instrument type");
		}

		/// <summary>
		/// Searches linearly. A variant matches only if its ModelCode converts to the same product
		/// code, it derives from StainlessSteelPro_Base, and its manufacturer is the same, so two
		/// variants sharing a model code are told apart by manufacturer. The first match wins, and
		/// null means unsupported.
		/// </summary>
		private ILoggerType GetInstrument(TORLANORProductCode productCode, InstrumentManufacturerEnum manufacturer)
		{
			foreach (ILoggerType loggerType in supportedInstrumentTypes)
			{
				TORLANORProductCode lt = new TORLANORProductCode(loggerType.ModelCode);
				if (lt == productCode)
				{
					ProductVariants.StainlessSteelPro_Base ssb = loggerType as ProductVariants.StainlessSteelPro_Base;
					if (null != ssb)
					{
						if (manufacturer == ssb.Manufacturer)
							return loggerType;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Requests a read of the loggers current status the logger referenced by the connection object passed in by the call.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void GetStatus(ILoggerConnection connection)
		{
			// The status dialog can ask for a download. The request is held in doDownload and
			// acted on only after the status support object and both dialogs are disposed, so the
			// download runs with its own support object once the status one is released. A
			// cancelled read and a failed read show the same error.
			bool doDownload = false;
			ConnectedStainlessSteelProLogger logger = connection as ConnectedStainlessSteelProLogger;
			if (null != logger)
			{
				BlockWaitingForInstall();

				using (GetStatusSupportObject gsso = new GetStatusSupportObject(logger))
				{
					using (USBOperationProgress usboppProgress = new USBOperationProgress(gsso))
					{
						if (usboppProgress.ShowDialog() == DialogResult.OK)
						{
							if ((bool)usboppProgress.Result)
							{
								using (StatusDialog sd = new StatusDialog(gsso, _host.RequestDisplayFormat2(), logger.FirmwareVersion, logger))
								{
									sd.ShowDialog(new Win32WindowWrapper(_host.GetHandle()));
									doDownload = sd.DoDownload;
								}
							}
							else
							{
								MessageBox.Show("Error occurred communication with Stainless Steel Pro");
							}
						}
						else
						{
							MessageBox.Show("Error occurred communication with Stainless Steel Pro");
						}

					}
				}
			}

			if (doDownload)
			{
				DownloadLogger(connection);
			}
		}


		/// <summary>
		/// Gates device commands on driver installation. It first polls every 100 ms until no
		/// device installation is pending. It then returns at once if any ready, removable,
		/// FAT-formatted drive has a total size of exactly 81408 bytes. Otherwise it shows the
		/// PendingInstallation dialog modally and returns when that dialog closes. The drive test
		/// runs on every call, so without such a drive each operation shows the dialog.
		/// </summary>
		private void BlockWaitingForInstall()
		{
			try
			{
				while (NativeMethods.CMP_WaitNoPendingInstallEvents(0) != 0)
				{
					Thread.Sleep(100);
				};
			}
			catch (DllNotFoundException)
			{
				// Cfgmgr32 belongs to Windows: where it is missing, no device installation is pending.
			}

			foreach (System.IO.DriveInfo x in System.IO.DriveInfo.GetDrives())
			{
				if (x.IsReady && (x.DriveFormat.Contains("FAT") && (x.DriveType == System.IO.DriveType.Removable) && (x.TotalSize == 81408)) && x.IsReady)
				{
					// drive exists with the right capacity, assume the device driver is installed
					return;
				}

			}

			using (PendingInstallation pi = new PendingInstallation())
			{
				pi.ShowDialog();
			}
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		/// <param name="connection">ILoggerConnection reference from the call.</param>
		public void GetCurrentTemperature(ILoggerConnection connection)
		{
			throw new NotSupportedException();
		}

		#region Interface properties
		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public IList<IButtonRequestObject> Buttons
		{
			// Returns a new list on each call, sorted ascending by weighting through Comparison,
			// so Download (weighting 1) comes first and Initialise And Start (weighting 10) comes
			// last.
			get
			{
				List<IButtonRequestObject> listOfButtons = new List<IButtonRequestObject>();
				listOfButtons.AddRange(_buttons.Values);
				listOfButtons.Sort(Comparison);
				return listOfButtons;
			}
		}

		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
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
		/// IMsDataSource Interface infomation.
		/// </summary>
		public string Name
		{
			get
			{
				return sTOODescription;
			}
		}
		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public IList<IOptionsPage> OptionsPages
		{
			get
			{
				return _optionsPages;
			}
		}
		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public IList<SupportedFileTypes> supportedFileTypes
		{
			get
			{
				return _supportedFileTypes;
			}
		}
		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public Version Version
		{
			get
			{
				return _version;
			}
		}
		#endregion

		#region Interface functions
		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public LoadForPreviewReturnType LoadForPreview(string filename)
		{
			return null;
		}
		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public void OpenFile(string Filename)
		{
		}
		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public void ButtonStateChangeOccured(Guid buttonID, bool newState)
		{

			// The options OK broadcast saves all option pages. Any other ID is passed on only if
			// it belongs to one of this add-in's buttons, and unknown IDs are ignored.
			if (buttonID.CompareTo(BroadcastButtonID.OptionsOKButton) == 0)
			{
				SaveOptionsPages();
			}
			else
			{
				// some button state may have changed...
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
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SaveOptionsPages()
		{
			// Only pages whose content implements ISaveable are saved; the others are skipped.
			foreach (IOptionsPage x in _optionsPages)
			{
				ISaveable toSave = x.page as ISaveable;
				if (null != toSave)
				{
					toSave.Save();
				}
			}
		}

		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public void Dispose()
		{
			// Removing a newly created delegate works because delegates for the same method and
			// target compare equal. The buttons are copied out before the dictionary is cleared
			// and nulled, so disposal runs over a snapshot. After this, UpdateButtonEnables does
			// nothing because it sees a null dictionary.
			if (null != UsbDeviceNotifier)
			{
				UsbDeviceNotifier.OnDeviceNotify -= new EventHandler<DeviceNotifyEventArgs>(NotifyOfUSBDeviceChanges);
				UsbDeviceNotifier.Enabled = false;
				UsbDeviceNotifier = null;
			}

			if (null != _buttons)
			{
				List<UIButton> buttons = _buttons.Values.ToList();
				_buttons.Clear();
				foreach (UIButton x in buttons)
				{
					x.Dispose();
				}
				_buttons = null;
			}
		}

		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
		{
			// Deprecated
		}

		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
		{
			// Each interface cast yields null when the host lacks that interface. The registry key
			// under the current user is created if absent, and its handle is closed at once.
			_passedInHostForAudience = host as ITellYouWhichTargetAudience;
			_host = host as IMSDataSourceHost8;
			analytics = host as IProvideAnalytics;
			logger = host as IDiagnosticsLogger;
			Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\Stainless Steel Pro\\Defaults").Dispose();

			try
			{
				AddDefaultsOptionsPage();
			}
			catch (Exception e) when (e is System.IO.FileNotFoundException || e is TypeLoadException)
			{
				// The Defaults page is WPF: where WPF is missing (mono), the add-in runs without it.
			}

			// This will force the reference to TORLANOR.Logger and Stateless to exist...
			Trace.WriteLine(typeof(TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.TORLANOR_StainlessSteelMK2).Assembly.ToString());
			Trace.WriteLine(typeof(Stateless.Graph.State).Assembly.ToString());
			Trace.WriteLine(typeof(LibUsbDotNet.UsbDevice).Assembly.ToString());
			// The notifier is enabled before the handler is attached, and the handler is attached
			// only here.
			UsbDeviceNotifier.Enabled = true;
			UsbDeviceNotifier.OnDeviceNotify += new EventHandler<DeviceNotifyEventArgs>(NotifyOfUSBDeviceChanges);

			// Each button gets a weighting, a fixed Guid, an icon, a caption, a 'tab|group'
			// category and a tooltip. Registration stores the button in _buttons and attaches its
			// click handler. Display order comes from the weighting, not from registration order.
			AddButtonToListAndHookButtonClick(
				new UIButton(1, new Guid(GetDataGuid), Properties.Resources.ThermaDataLoggerAddIn_GetData,
					"&Download", MakeTabCategory(RibbonTabName, "&Data"),
					"Downloads data from the logger and opens it in a new document"),
					new EventHandler<EventArgs>(DownloadLoggerWrap));


			AddButtonToListAndHookButtonClick(
				new UIButton(10, new Guid(InitialiseExistingAndStart), Properties.Resources.ThermaDataLoggerAddIn_InitExistingStart,
					"&Initialse And Start", MakeTabCategory(RibbonTabName, "&Control"),
						"Starts the Logger with its existing settings.")
					, new EventHandler<EventArgs>(InitialiseAndStartWrap));


			AddButtonToListAndHookButtonClick(
				new UIButton(9, new Guid(InitializeDefaultsGuid), Properties.Resources.ThermaDataLoggerAddIn_InitDefault,
					"&Initialse Default Settings", MakeTabCategory(RibbonTabName, "&Control"),
						"Initialise the Instrument with default settings.")
					, new EventHandler<EventArgs>(InitialiseDefaultsWrap));

			AddButtonToListAndHookButtonClick(
				new UIButton(8, new Guid(InitializeExistingGuid), Properties.Resources.ThermaDataLoggerAddIn_InitExisting,
					"&Initialise Existing Settings", MakeTabCategory(RibbonTabName, "&Control"),
						"Initialise the Instrument with existing settings.")
					, new EventHandler<EventArgs>(InitialiseExistingWrap));

			AddButtonToListAndHookButtonClick(
				new UIButton(7, new Guid(FactoryResetGuid), Properties.Resources.ThermaDataLoggerAddIn_factoryreset,
					"&Factory Reset", MakeTabCategory(RibbonTabName, "&Control"),
						"Resets the instrument to the settings it came out of the factory (including trim).")
					, new EventHandler<EventArgs>(FactoryResetWrap));

			AddButtonToListAndHookButtonClick(
				new UIButton(2, new Guid(StartGuid), Properties.Resources.ThermaDataLoggerAddIn_start,
					"&Start", MakeTabCategory(RibbonTabName, "&Control"),
						"Starts the Logger.")
					, new EventHandler<EventArgs>(StartLoggerWrap));

			AddButtonToListAndHookButtonClick(
				new UIButton(3, new Guid(StopGuid), Properties.Resources.ThermaDataLoggerAddIn_Stop,
					"S&top", MakeTabCategory(RibbonTabName, "&Control"),
						"Stops the Logger.")
					, new EventHandler<EventArgs>(StopLoggerWrap));

			AddButtonToListAndHookButtonClick(
				new UIButton(4, new Guid(SettingsGuid), Properties.Resources.ThermaDataLoggerAddIn_settings,
					"&Logger Settings", MakeTabCategory(RibbonTabName, "&Control"),
						"Allows you to configure the logger, including\n* Logging Interval\n* Whether the logger wraps round\n* Alarm Limits")
					, new EventHandler<EventArgs>(LoggerSettingsWrap));

			AddButtonToListAndHookButtonClick(
				new UIButton(5, new Guid(StatusGuid), Properties.Resources.ThermaDataLoggerAddIn_status,
					"St&atus", MakeTabCategory(RibbonTabName, "&Control"),
						"Retrieves the status of the logger")
						, new EventHandler<EventArgs>(GetStatusWrap));

			AddButtonToListAndHookButtonClick(
				new UIButton(6, new Guid(ReadingTrimGuid), Properties.Resources.ThermaDataLoggerAddIn_ReadingTrim,
					"&Reading    Trim", MakeTabCategory(RibbonTabName, "&Control"),
						"Configures the Reading Trim of the logger.\n\nThis gives one the opportunity to add an offset to the reading to correct any known inaccuracies.")
						, new EventHandler<EventArgs>(ReadingTrimWrap));


			// _connectedLoggers is still empty here, so every button starts disabled; the scan
			// below enables them if a logger is already plugged in.
			UpdateButtonEnables();

			// Six variants for each of two manufacturers. GetInstrument matches on model code and
			// manufacturer together, so a device whose pair is missing from this list is reported
			// as unsupported.
			supportedInstrumentTypes.Add(new ProductVariants.TORLANOR_StainlessSteelProNoProbe());
			supportedInstrumentTypes.Add(new ProductVariants.TORLANOR_StainlessSteelPro50mm());
			supportedInstrumentTypes.Add(new ProductVariants.TORLANOR_StainlessSteelPro100mm());
			supportedInstrumentTypes.Add(new ProductVariants.TORLANOR_StainlessSteelPro150mm());
			supportedInstrumentTypes.Add(new ProductVariants.TORLANOR_StainlessSteelPro200mm());
			supportedInstrumentTypes.Add(new ProductVariants.TORLANOR_StainlessSteelProDishwasher());

			supportedInstrumentTypes.Add(new ProductVariants.TORSAVIO_StainlessSteelProNoProbe());
			supportedInstrumentTypes.Add(new ProductVariants.TORSAVIO_StainlessSteelPro50mm());
			supportedInstrumentTypes.Add(new ProductVariants.TORSAVIO_StainlessSteelPro100mm());
			supportedInstrumentTypes.Add(new ProductVariants.TORSAVIO_StainlessSteelPro150mm());
			supportedInstrumentTypes.Add(new ProductVariants.TORSAVIO_StainlessSteelPro200mm());
			supportedInstrumentTypes.Add(new ProductVariants.TORSAVIO_StainlessSteelProDishwasher());

			// Opens the HID device list through UsbDeviceList.Open, passing this type and two
			// 'SimulatedUsbLoggers' names. Calling DeviceList_Changed directly with null arguments
			// performs the first scan without waiting for a Changed event.
			list = UsbDeviceList.Open(typeof(StainlessSteelProDataSource), "SimulatedUsbLoggers", "SimulatedUsbLoggers.SimulatedUsbLoggerList");
			list.Changed += new EventHandler<DeviceListChangedEventArgs>(DeviceList_Changed);
			DeviceList_Changed(this, null);

			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddDefaultsOptionsPage()
		{
			// The page receives the host, a fixed page Guid, a tab name and a fixed size of 680 ×
			// 550.
			_optionsPages.Add(new OptionsPage("Stainless Steel Pro - Defaults", new Options___Defaults(_host)
				, new Guid("{e6a82571-0e9b-435f-9a5e-e6de34f36abe}"), "Defaults", new System.Drawing.Point(680, 550)));
		}

		/// <summary>
		/// IMsDataSource Interface infomation.
		/// </summary>
		public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
		{

		}

		#endregion

		#region IProvidesHelp implementation
		/// <summary>
		/// IProvideHelp interface implementation
		/// </summary>
		public bool ShouldOpenBlankDocument()
		{
			return false;
		}

		/// <summary>
		/// IProvideHelp interface implementation
		/// </summary>
		public byte[] GetHelpPDF(TargetAudience audience)
		{
			// One audience gets its own help PDF, and every other audience gets the default one.
			if (audience == TargetAudience.TORSAVIO)
				return Properties.Resources.TORSAVIO_ThermaData_Lite_help_file;
			else
				return Properties.Resources.TORLANOR_ThermaData_Lite_Help_Files;
		}

		/// <summary>
		/// IProvideHelp interface implementation
		/// </summary>
		public string GetFAQHtmlSnippet(TargetAudience audience)
		{
			return string.Empty;
		}

		/// <summary>
		/// IProvideHelp interface implementation
		/// </summary>
		public int GetHelpWeighting(TargetAudience audience)
		{
			return 320;
		}
		#endregion

		#region ISupportTurningOnOff
		/// <summary>
		/// ISupportTurningOnOff interface implementation
		/// </summary>
		public void UnifyUI()
		{
			// Hides every registered button and leaves their enabled state unchanged.
			foreach (KeyValuePair<Guid, UIButton> kvp in _buttons)
			{
				kvp.Value.Visible = false;
			}
		}
		#endregion

		#region IProvideLoggers

		/// <summary>
		/// IProvideLoggers interface implementation - provides a list of existing connected loggers.
		/// </summary>
		public IList<ILoggerConnection> ConnectedLoggers
		{
			get
			{
				// Returns a snapshot list, so later rescans do not alter a list already handed
				// out.
				return _connectedLoggers.Values.ToList();
			}
		}

		/// <summary>
		/// IProvideLoggers interface implementation - provides the light up buttons object.
		/// </summary>
		public ILightUp LightUpButtons
		{
			get
			{
				return _lightUpButtons;
			}
		}

		#endregion

		/// <summary>
		/// IAddIn2 interface implementation (see Studio documentation)  - gets the description of the instrument for the Add In.
		/// </summary>
		public string STOODescription
		{
			get
			{
				return sTOODescription;
			}
		}

		/// <summary>
		/// IAddIn2 interface implementation (see Studio documentation)  - gets an image for the addin for the overview screen
		/// </summary>
		public Image STOOImage
		{
			get
			{
				// The audience is queried but the result is not used; the same image is returned
				// for every audience.
				ITellYouWhichTargetAudience audience = _passedInHostForAudience;
				audience?.GetTargetAudience();
				return Properties.Resources.TORLANOR_STDO_normal;
			}
		}

		/// <summary>
		/// IAddIn2 interface implementation (see Studio documentation)  - gets a washout image for the addin for the overview screen
		/// </summary>
		public Image STOOWashoutImage
		{
			get
			{
				ITellYouWhichTargetAudience audience = _passedInHostForAudience;
				audience?.GetTargetAudience();
				return Properties.Resources.TORLANOR_STDO_washout;
			}
		}

		#region Internal support functions
		/// <summary>
		/// Lit when at least one logger is connected; the light-up object built in the constructor
		/// calls this.
		/// </summary>
		private bool ShouldButtonsBeLitUp()
		{
			return (_connectedLoggers.Count > 0);
		}



		/// <summary>
		/// Orders two UIButtons by Weighting; if either one is not a UIButton it returns -1.
		/// </summary>
		private int Comparison(IButtonRequestObject ra, IButtonRequestObject rb)
		{
			UIButton a = ra as UIButton;
			UIButton b = rb as UIButton;
			if (null != a && null != b)
			{
				return a.Weighting.CompareTo(b.Weighting);
			}

			return -1;
		}

		/// <summary>
		/// Rebuilds the logger set from the HID devices now present and keeps existing connection
		/// objects for devices still attached. Only devices whose path contains the listed vendor
		/// and product IDs are considered. A known logger is recognised when its ConnectionID
		/// contains the device path, and it moves into the new dictionary; a new device is keyed by
		/// its reported serial number. Leftover entries belong to unplugged devices and are
		/// disposed, then the new dictionary replaces the field and button enables are refreshed.
		/// </summary>
		private void DeviceList_Changed(object sender, DeviceListChangedEventArgs e)
		{
			HidDevice[] devices = list.GetHidDevices().ToArray();
			lock (_connectedLoggers)
			{
				ConcurrentDictionary<SerialNumber, ILoggerConnection> newConnectedLoggers =
					new ConcurrentDictionary<SerialNumber, ILoggerConnection>();

				foreach (HidDevice device in devices)
				{
					if (device.DevicePath.Contains(@"vid_0483&pid_a271")) // stainless steel pro
					{
						bool found = false;
						foreach (KeyValuePair<SerialNumber, ILoggerConnection> currentLogger in _connectedLoggers)
						{
							if (currentLogger.Value.ConnectionID != null && currentLogger.Value.ConnectionID.Contains(device.DevicePath))
							{
								// TryRemove takes the entry out of the old dictionary, so the
								// disposal pass below does not dispose a connection that is still
								// in use.
								ILoggerConnection removeme;
								if (_connectedLoggers.TryRemove(currentLogger.Key, out removeme))
								{
									// move to the new dictionary - the actual USB function is checked during the 'get data'
									newConnectedLoggers[currentLogger.Key] = removeme;
									found = true;
									break;
								}
							}
						}

						if (!found)
						{
							// A device with no serial number, or whose serial number cannot be
							// read, is skipped; the empty catch discards the exception so one bad
							// device does not stop the scan.
							try
							{
								string dsn = device.GetSerialNumber();
								if (!string.IsNullOrEmpty(dsn))
								{
									SerialNumber sn = new SerialNumber(dsn);
									if (sn != snToBlock)
									{
										// Keyed by serial number, so when two devices report the
										// same serial only the last one scanned is kept.
										newConnectedLoggers[sn] = new ConnectedStainlessSteelProLogger(device.DevicePath, _host as IDiagnosticsLogger);
									}
								}
							}
							catch { }
						}
					}
				}

				// get rid of anything that is left...
				if (_connectedLoggers.Count > 0)
				{
					// The entries are copied and the dictionary cleared before disposal. Matched
					// connections were already removed above, so only connections for unplugged
					// devices are disposed here.
					var oldConnectedLoggers = _connectedLoggers.ToArray();
					_connectedLoggers.Clear();

					foreach (var item in oldConnectedLoggers)
					{
						if (item.Value is IDisposable)
						{
							(item.Value as IDisposable).Dispose();
						}
					}

				}

				// replace the list of loggers with the new ones and fire off any events... 
				_connectedLoggers = newConnectedLoggers;

				UpdateButtonEnables();
			}
		}

		/// <summary>
		/// Joins tab and group with '|'; for example, "&amp;Tab" and "&amp;Data" give
		/// "&amp;Tab|&amp;Data".
		/// </summary>
		private string MakeTabCategory(string ribbonTabName, string download)
		{
			return ribbonTabName + "|" + download;
		}

		/// <summary>
		/// Registering a second button with the same Guid replaces the earlier dictionary entry,
		/// but the earlier button keeps its click handler.
		/// </summary>
		private void AddButtonToListAndHookButtonClick(UIButton button, EventHandler<EventArgs> clickHandler)
		{
			_buttons[button.Guid] = button;
			button.Clicked += clickHandler;
		}

		/// <summary>
		/// Only arrivals and completed removals of devices with vendor 0x0483 and product 0xA271,
		/// the same IDs DeviceList_Changed filters on, cause a rescan. Each rescan runs on a new
		/// thread so the notification handler returns at once.
		/// </summary>
		private void NotifyOfUSBDeviceChanges(object sender, DeviceNotifyEventArgs e)
		{
			switch (e.EventType)
			{
				case EventType.DeviceArrival:

					if (((e.Device != null) && (e.Device.IdVendor == 0x0483) && (e.Device.IdProduct == 0xA271)))
					{
						new Thread(() => { DeviceList_Changed(this, null); }).Start();
					}
					break;
				case EventType.DeviceRemoveComplete:

					if (((e.Device != null) && (e.Device.IdVendor == 0x0483) && (e.Device.IdProduct == 0xA271)))
					{
						new Thread(() => { DeviceList_Changed(this, null); }).Start();
					}

					break;
			}
		}

		/// <summary>
		/// Enables every button when at least one logger is connected and disables all of them
		/// otherwise. The field is copied to a local first because Dispose can set it to null.
		/// </summary>
		private void UpdateButtonEnables()
		{
			ConcurrentDictionary<Guid, UIButton> localButtons = _buttons;

			if (null != localButtons)
			{
				foreach (KeyValuePair<Guid, UIButton> kvp in localButtons)
				{
					kvp.Value.Enabled = (_connectedLoggers.Count > 0);
				}
			}
		}

		/// <summary>
		/// Each *Wrap handler is a button click handler: it resolves the connection through
		/// PromptForConnection and calls the matching public operation only if a connection came
		/// back.
		/// </summary>
		void ReadingTrimWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				ReadingTrim(connection);
			}
		}

		/// <summary>
		/// Returns the connection only when exactly one logger is connected. With none, or with
		/// several, it returns null and every *Wrap handler then does nothing.
		/// </summary>
		private ILoggerConnection PromptForConnection()
		{
			if (_connectedLoggers.Count == 0)
			{
				return null;
			}
			else if (_connectedLoggers.Count == 1)
			{
				return _connectedLoggers.First().Value;
			}
			else
			{
				return null;
			}
		}

		private void GetStatusWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				GetStatus(connection);
			}
		}

		private void LoggerSettingsWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				LoggerSettings(connection);
			}

		}

		private void StopLoggerWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				StopLogger(connection);
			}
		}

		private void StartLoggerWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				StartLogger(connection);
			}
		}

		private void FactoryResetWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				FactoryReset(connection);
			}
		}

		private void InitialiseExistingWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				InitialiseExisting(connection);
			}
		}

		private void InitialiseDefaultsWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				InitialiseDefaults(connection);
			}
		}

		private void InitialiseAndStartWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				InitialiseAndStart(connection);
			}
		}

		private void DownloadLoggerWrap(object sender, EventArgs e)
		{
			ILoggerConnection connection = PromptForConnection();
			if (null != connection)
			{
				DownloadLogger(connection);
			}
		}
		#endregion
	}
}
