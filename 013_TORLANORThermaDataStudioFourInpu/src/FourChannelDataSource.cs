/*
 * Implements a host add-in data source for a four-input USB HID temperature logger. The host calls
 * InitialiseDataSource first. That call records assembly references, picks the newest
 * signature-verified firmware image embedded as a resource, checks the host's interfaces by
 * reflection, registers two probe types and then runs one device scan. Later device notifications
 * go through DeviceChange, which wraps InnerDeviceChange in a temporary assembly resolver; that
 * method adds newly found loggers to _connectedLoggers, offers firmware updates and drops
 * unplugged loggers. The public logger actions type-check the connection and hand it to a private
 * implementation, which runs a USB operation in a modal progress dialog and then shows a message
 * or form.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Interactivity;
using System.Xml;
using DataViewerPipelineCommon;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using TORLANOR.ThermaDataStudio.CommonInterfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Logging;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;
using HidLibrary;
using Microsoft.Expression.Interactivity.Core;
using MSDataSource.AddInViews;
using Image = System.Drawing.Image;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
	[AddIn("ThermaData® Logger 4 Channel support",
		   Description = "ThermaData® Logger 4 Channel support",
		   Publisher = "Northwind Sensor Co",
		   Version = "1.0.0.0")]
	public sealed partial class FourChannelDataSource : IMSDataSource, IDisposable, IProvideHelp, ISupportTurningOnOff, IProvideLoggers, ILoggerFunctionality, IProvideConnectedLoggerCount
	{
		private readonly List<IButtonRequestObject> _buttons = new List<IButtonRequestObject>();
		private readonly List<IOptionsPage> optionPage = new List<IOptionsPage>();
		/// <summary>
		/// File types offered to the host through supportedFileTypes; the constructor may add the
		/// split multi-log entry.
		/// </summary>
		private List<SupportedFileTypes> _sft = new List<SupportedFileTypes>();
		/// <summary>
		/// Live list of connected loggers. InnerDeviceChange adds and removes entries, and LightUp
		/// reads its count to enable the logger actions.
		/// </summary>
		private readonly List<ILoggerConnection> _connectedLoggers = new List<ILoggerConnection>();
		private ITellYouWhichTargetAudience _passedInHostForAudience;
		/// <summary>
		/// Set only in InitialiseDataSource when the host implements IMSDataSourceHost8; while it
		/// is null, DeviceChange does nothing.
		/// </summary>
		private IMSDataSourceHost8 theHost;
		/// <summary>
		/// Holds the defaults options object so Dispose can release it; it stays null if the
		/// defaults page was never added.
		/// </summary>
		private IDisposable defaultOptions;
		/// <summary>
		/// Probe type IDs returned by the host when InitialiseDataSource registers the two input
		/// types; they stay -1 until then.
		/// </summary>
		private int TypeTProbeType = -1;
		private int TypeKProbeType = -1;
		/// <summary>
		/// Method found by name on the host's IMSDataSourceHost12 interface in
		/// InitialiseDataSource, and invoked for downloads whose instrument config has
		/// LoggingStarted set.
		/// </summary>
		private MethodInfo multiLogMassAdd;
		/// <summary>
		/// These assemblies are captured in InitialiseDataSource so DeviceChange_AssemblyResolve
		/// can hand them back when the runtime fails to locate them by name during device handling.
		/// </summary>
		private Assembly hidLibrary;
		private Assembly kernelLibrary;
		private Assembly FourChannelWrapperLibrary;
		private Assembly FourChannelProtocolLibrary;
		private Assembly LibUSbDotNetLibrary;
		private Assembly SetupAPILIbrary;
		private Assembly AdvAPILIbrary;
		private Assembly PinvokeHIDLIbrary;
		private Assembly PinvokeWindowsCoreLibrary;
		/// <summary>
		/// Highest-revision firmware image whose embedded XML passed every signature check in
		/// InitialiseDataSource; null when none did, and then no update is ever offered.
		/// </summary>
		private SelectedDFU currentDFU;

		public FourChannelDataSource()
		{
			if (Assembly.GetEntryAssembly().GetName().Version > new Version(6, 0, 0, 0))
			{
				_sft.Add(new SupportedFileTypes
				{
					Description = "Split multi-log into individual files", Extension = "msdb"
				});
			}
		}

		public IList<IButtonRequestObject> Buttons => _buttons;

		/// <summary>
		///     Property that lets the datasource control any auto poll
		/// </summary>
		public bool InhibitReadings { get => false; set { } }

		/// <summary>
		///     Name of the datasource, but you knew that right?
		/// </summary>
		public string Name =>
			"ThermaData® Logger Four Channel";

		/// <summary>
		///     Get the list of options pages - this is so any options you have can be individually called
		/// </summary>
		public IList<IOptionsPage> OptionsPages => optionPage;

		public string STOODescription => "ThermaData® Logger 4 Channel";

		public Image STOOImage
		{
			get
			{
				// Without an audience-aware host, or for any audience other than the corporate
				// one, the default image is returned; the washout image below follows the same
				// rule.
				if (_passedInHostForAudience is { } a)
				{
					if (a.GetTargetAudience() == TargetAudience.NortaRioCorporate)
					{
						return Properties.Resources.TORSAVIO_STDO_normal;
					}
					return Properties.Resources.TORLANOR_STDO_normal;
				}

				return Properties.Resources.TORLANOR_STDO_normal;
			}
		}

		public Image STOOWashoutImage
		{
			get
			{
				if (_passedInHostForAudience is { } a)
				{
					if (a.GetTargetAudience() == TargetAudience.NortaRioCorporate)
					{
						return Properties.Resources.TORSAVIO_STDO_washout;
					}

					return Properties.Resources.TORLANOR_STDO_washout;
				}

				return Properties.Resources.TORLANOR_STDO_washout;
			}
		}

		public IList<SupportedFileTypes> supportedFileTypes => _sft;

		public Version Version =>
			typeof(FourChannelDataSource).Assembly.GetName().Version;

		public IList<ILoggerConnection> ConnectedLoggers => _connectedLoggers;

		public ILightUp LightUpButtons
		{
			get
			{
				// A new LightUp is made on each read, but it only keeps a reference to this source
				// and reads the live logger count, so any instance reflects later connects and
				// removals.
				return new LightUp(this);
			}
		}

		/// <summary>
		///     Used to tell the UI that a button has changed its state - options events normally... this swaps the Linq in the UI
		///     to change buttons
		/// </summary>
		/// <param name="buttonID"></param>
		/// <param name="newState"></param>
		public void ButtonStateChangeOccured(Guid buttonID, bool newState)
		{
		}

		public void InnerDeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
		{
			// The 0x8000 notification is treated as an arrival. Every HID device returned by
			// HidDevices.Enumerate for vendor 0x0483 and product 0xa35d is compared by DevicePath
			// with the existing connections, and only unseen paths get a new connection.
			if (wParam == new IntPtr(0x8000))
			{
				var hidMap = HidDevices.Enumerate(0x0483, new int[] { 0xa35d });
				foreach (var device in hidMap)
				{
					var alreadyPresent = false;
					// The scan only sets a flag and keeps going after a match, so a path is never
					// added twice however many entries match it.
					foreach (ILoggerConnection existing in _connectedLoggers)
					{
						var existingCon = existing as FourInputLoggerConnection;
						if (string.CompareOrdinal(existingCon.Source.DevicePath, device.DevicePath) == 0)
						{
							alreadyPresent = true;
						}
					}

					if (!alreadyPresent)
					{
						var newConnection = new FourInputLoggerConnection(device);
						_connectedLoggers.Add(newConnection);

						// A zero window handle, as passed by the startup scan in
						// InitialiseDataSource, adds the connection without any firmware prompt.
						if (hWnd != IntPtr.Zero)
						{
							if (currentDFU != null)
							{
								// An update is offered only when a verified image exists and its
								// version is strictly higher: device 1.2 against image 1.3
								// prompts, while 1.3 against 1.3 does not.
								if (newConnection.FirmwareVersion < currentDFU.Version)
								{
									// We can update its firmware :)
									var messageToShow = new StringBuilder();
									messageToShow.AppendLine("There is updated firmware for your ThermaData® 4 Channel Logger - version " + currentDFU.Version.ToString(4));
									messageToShow.AppendLine(string.Empty);
									messageToShow.AppendLine("<i>This process will not erase any readings</i>");
									messageToShow.AppendLine(string.Empty);
									messageToShow.AppendLine("Do you wish to update this now?");

									var whichDFU = XtraMessageBox.Show(new Win32WindowWrapper(hWnd), messageToShow.ToString(), "ThermaData® 4 Channel Logger",
																	   MessageBoxButtons.YesNo, MessageBoxIcon.Question, DefaultBoolean.True);

									if (whichDFU == DialogResult.Yes)
									{
										// The update runs on its own thread so the caller that
										// delivered the notification is not held. The resource
										// stream stays open until EnterDFU returns and is then
										// disposed.
										new Thread(() =>
										{
											using (var dfuFile = Assembly.GetExecutingAssembly().GetManifestResourceStream(currentDFU.ResourceName))
											{
												EnterDFU(newConnection, dfuFile);
											}
										}).Start();
									}
								}
							}
						}
					}
				}
			}

			// The 0x8004 notification is treated as a removal. The paths of the devices enumerated
			// now are collected, and each connection whose ConnectionID is no longer among them is
			// dropped.
			if (wParam == new IntPtr(0x8004))
			{
				var all = new List<string>();
				var toRemove = new List<FourInputLoggerConnection>();
				var hidMap = HidDevices.Enumerate(0x0483, new int[] { 0xa35d });
				foreach (var device in hidMap)
				{
					all.Add(device.DevicePath);
				}

				foreach (ILoggerConnection c in _connectedLoggers)
				{
					if (!all.Contains(c.ConnectionID))
					{
						// IDs containing MOCK in any letter case are kept even though no hardware
						// reports them, and connections of other types are never removed here.
						if (c.ConnectionID.ToUpperInvariant().Contains("MOCK") == false)
						{
							var f = c as FourInputLoggerConnection;

							if (f != null)
							{
								toRemove.Add(f);
							}
						}
					}
				}

				// Removals are gathered first and applied after the scan, because removing from
				// _connectedLoggers while iterating it would throw. The event is raised before
				// each removal so an open status dialog for that device is told.
				foreach (var goneItem in toRemove)
				{
					instrumentRemoved?.Invoke(this, goneItem);

					_connectedLoggers.Remove(goneItem);
				}
			}
		}

		/// <summary>
		/// Raised once per removed connection; GetStatusImplementation subscribes its status dialog
		/// only while that dialog is shown.
		/// </summary>
		private event EventHandler<FourInputLoggerConnection> instrumentRemoved;

		public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam)
		{
			// Returns early until InitialiseDataSource has set theHost; by then the assembly
			// fields used by the resolver are already filled.
			if (theHost == null)
			{
				return;
			}

			// The resolver is attached only for this call and detached in finally, even when
			// InnerDeviceChange throws, so it never stays registered on the AppDomain.
			AppDomain.CurrentDomain.AssemblyResolve += DeviceChange_AssemblyResolve;

			try
			{
				InnerDeviceChange(hWnd, lParam, msg, wParam);
			}

			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= DeviceChange_AssemblyResolve;
			}
		}

		/// <summary>
		/// Matches the requested assembly name by upper-cased substring and returns the matching
		/// captured assembly, or null to let normal resolution fail.
		/// </summary>
		private Assembly DeviceChange_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// This should only ever get events from  DLLs inside the Studio folder ((because we've never put anything in the GAC)), so it's safe to return system types on this
			if (args.Name.ToUpperInvariant().Contains("XMLSERIAL"))
			{
				// the CLR can handle this - :( - sadly the addin framework doesn't...
				return null;
			}

			// The trailing comma limits the match to the simple name HidLibrary followed by the
			// version part of a full display name.
			if (args.Name.ToUpperInvariant().Contains("HIDLIBRARY,"))
			{
				return hidLibrary;
			}

			// Satellite .resources requests return null before the later checks. A satellite of
			// the protocol assembly contains the protocol name and would otherwise be answered
			// with the main protocol assembly.
			if (args.Name.ToUpperInvariant().Contains(".RESOURCES"))
			{
				return null;
			}

			if (args.Name.ToUpperInvariant().Contains("PINVOKE.KERNEL32"))
			{
				return kernelLibrary;
			}

			if (args.Name.ToUpperInvariant().Contains("TORLANOR.THERMADATALOGGER.FOURCHANNEL.WRAPPER"))
			{
				return FourChannelWrapperLibrary;
			}

			if (args.Name.ToUpperInvariant().Contains("TORLANOR.THERMADATALOGGER.FOURCHANNEL.PROTOCOL"))
			{
				return FourChannelProtocolLibrary;
			}

			if (args.Name.ToUpperInvariant().Contains("LIBUSBDOTNET.LIBUSBDOTNET"))
			{
				return LibUSbDotNetLibrary;
			}

			if (args.Name.ToUpperInvariant().Contains("PINVOKE.SETUPAPI"))
			{
				return SetupAPILIbrary;
			}

			if (args.Name.ToUpperInvariant().Contains("PINVOKE.ADVAPI32"))
			{
				return AdvAPILIbrary;
			}

			if (args.Name.ToUpperInvariant().Contains("PINVOKE.HID"))
			{
				return PinvokeHIDLIbrary;
			}

			if (args.Name.ToUpperInvariant().Contains("PINVOKE.WINDOWS.CORE"))
			{
				return PinvokeWindowsCoreLibrary;
			}

			return null;
		}

		/// <summary>
		/// Only the defaults options object is disposed; when it is null, nothing happens.
		/// </summary>
		public void Dispose()
		{
			(defaultOptions as IDisposable)?.Dispose();
		}

		public void DownloadLogger(ILoggerConnection connection)
		{
			// Connections of any other type are ignored silently; the other public logger actions
			// below follow the same pattern.
			if (connection is FourInputLoggerConnection)
			{
				DownloadLoggerImplementation(connection as FourInputLoggerConnection);
			}
		}

		private void DownloadLoggerImplementation(FourInputLoggerConnection fourInputLoggerConnection)
		{
			DownloadInstrumentOperation.DownloadInstrumentOperationResult res = null;

			// The progress dialog runs the download. A dialog result other than OK leaves res
			// null, and the method returns without a message. A reported failure shows the error
			// text and returns.
			using (var target = new USBOperationProgress<DownloadInstrumentOperation.DownloadInstrumentOperationResult>(
				new DownloadInstrumentOperation(fourInputLoggerConnection.Source, theHost as IDiagnosticsLogger)))
			{
				if (target.ShowDialog() == DialogResult.OK)
				{
					if (target.Result.Successed == false)
					{
						MessageBox.Show($"Failed to successfully download instrument{Environment.NewLine}{Environment.NewLine}Error was: {target.Result.Error}",
										"Download failure");
						return;
					}

					res = target.Result;
				}
			}

			if (res == null)
			{
				return;
			}

			// we still might have downloaded some readings but haven't successfully done the trim/links etc
			if (res.Successed)
			{
				// The serial key is parsed from the device serial string with the suffix :0. If
				// parsing fails, a fixed fallback key for sensor 1 is used so the metadata still
				// carries a serial number.
				if (!SerialKey.TryParse(fourInputLoggerConnection.Source.SerialNumberString() + ":0", out SerialKey sk))
				{
					sk = new SerialKey("D20531256", SensorNumber.Sensor1);
				}

				// LogAcquiredByDeviceIn records whether the instrument reads its clock at log
				// start or at each reading, taken from the ReadTimeAtLogStart flag.
				var lai = new LogAdditionalInformation3 { LoggerSerialNumber = sk.ToSerialNumberString(), LoggerInternalClockAtAcquisition = res.InstrumentConfig.RealTimeClockRead, LogAcquiredByDeviceIn = res.InstrumentConfig.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.ReadTimeAtLogStart) ? LogAdditionalInformationAcquiredIn.AtLogStart : LogAdditionalInformationAcquiredIn.AtReadingTime, AcquisitionTime = DateTime.Now, AcquisitionTimeZoneOffset = TimeZoneOffsetHelper.FromByte((byte)res.InstrumentConfig.TimeZoneOffset), LoggerType = fourInputLoggerConnection.Source.ProductString(), ShowLegacyLoggerSaveAsDialog = true, Notes = "Instrument Name: " + res.InstrumentConfig.InstrumentName };

				// Limit dictionaries are created empty only when the metadata object did not
				// already supply them.
				if (lai.HighLimits == null)
				{
					lai.HighLimits = new SerializableConcurrentDictionary<int, decimal>();
				}

				if (lai.LowLimits == null)
				{
					lai.LowLimits = new SerializableConcurrentDictionary<int, decimal>();
				}

				lai.InputNames = new SerializableConcurrentDictionary<int, string>();

				// probeID counts only enabled inputs. With inputs 1, 3 and 4 enabled, trims and
				// limits land at probe IDs 0, 1 and 2 while the InputNames keys stay 1, 3 and 4.
				// AddHRWs numbers readings in the same order, so the IDs line up.
				var probeID = 0;

				if (res.InstrumentConfig.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.Input1Enabled))
				{
					lai.Input1Type = res.StatusPacket.SensorType == SensorTypeEnum.TMP450 ? TypeTProbeType : TypeKProbeType;
					lai.InputNames[1] = res.InputNames12.Input1Name;
					lai.readingTrims.TryAdd(probeID, res.TrimSettings.TrimSensorOneInC);

					if (res.TrimSettings.TrimSetAt.HasValue)
					{
						lai.readingTrimsSetAt.TryAdd(probeID, res.TrimSettings.TrimSetAt.Value);
					}

					// A cleared limit flag stores -6666.6 in place of a limit; an enabled limit is
					// converted with ToDegreesCForStudio.
					lai.HighLimits[probeID] = res.SensorPacket.SensorConfiguration.HasFlag(SensorConfigurationEnums.SensorOneHighLimitEnabled) ? res.SensorPacket.HighLimitSensorOneInC.ToDegreesCForStudio() : -6666.6m;
					lai.LowLimits[probeID] = res.SensorPacket.SensorConfiguration.HasFlag(SensorConfigurationEnums.SensorOneLowLimitEnabled) ? res.SensorPacket.LowLimitSensorOneInC.ToDegreesCForStudio() : -6666.6m;
					probeID++;
				}

				if (res.InstrumentConfig.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.Input2Enabled))
				{
					lai.Input2Type = res.StatusPacket.SensorType == SensorTypeEnum.TMP450 ? TypeTProbeType : TypeKProbeType;
					lai.InputNames[2] = res.InputNames12.Input2Name;
					lai.readingTrims.TryAdd(probeID, res.TrimSettings.TrimSensorTwoInC);

					if (res.TrimSettings.TrimSetAt.HasValue)
					{
						lai.readingTrimsSetAt.TryAdd(probeID, res.TrimSettings.TrimSetAt.Value);
					}

					lai.HighLimits[probeID] = res.SensorPacket.SensorConfiguration.HasFlag(SensorConfigurationEnums.SensorTwoHighLimitEnabled) ? res.SensorPacket.HighLimitSensorTwoInC.ToDegreesCForStudio() : -6666.6m;
					lai.LowLimits[probeID] = res.SensorPacket.SensorConfiguration.HasFlag(SensorConfigurationEnums.SensorTwoLowLimitEnabled) ? res.SensorPacket.LowLimitSensorTwoInC.ToDegreesCForStudio() : -6666.6m;
					probeID++;
				}

				if (res.InstrumentConfig.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.Input3Enabled))
				{
					lai.InputNames[3] = res.InputNames34.Input3Name;
					lai.readingTrims.TryAdd(probeID, res.TrimSettings.TrimSensorThreeInC);

					if (res.TrimSettings.TrimSetAt.HasValue)
					{
						lai.readingTrimsSetAt.TryAdd(probeID, res.TrimSettings.TrimSetAt.Value);
					}

					lai.HighLimits[probeID] = res.SensorPacket.SensorConfiguration.HasFlag(SensorConfigurationEnums.SensorThreeHighLimitEnabled) ? res.SensorPacket.HighLimitSensorThreeInC.ToDegreesCForStudio() : -6666.6m;
					lai.LowLimits[probeID] = res.SensorPacket.SensorConfiguration.HasFlag(SensorConfigurationEnums.SensorThreeLowLimitEnabled) ? res.SensorPacket.LowLimitSensorThreeInC.ToDegreesCForStudio() : -6666.6m;
					probeID++;
				}

				if (res.InstrumentConfig.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.Input4Enabled))
				{
					lai.InputNames[4] = res.InputNames34.Input4Name;
					lai.readingTrims.TryAdd(probeID, res.TrimSettings.TrimSensorFourInC);

					if (res.TrimSettings.TrimSetAt.HasValue)
					{
						lai.readingTrimsSetAt.TryAdd(probeID, res.TrimSettings.TrimSetAt.Value);
					}

					lai.HighLimits[probeID] = res.SensorPacket.SensorConfiguration.HasFlag(SensorConfigurationEnums.SensorFourHighLimitEnabled) ? res.SensorPacket.HighLimitSensorFourInC.ToDegreesCForStudio() : -6666.6m;
					lai.LowLimits[probeID] = res.SensorPacket.SensorConfiguration.HasFlag(SensorConfigurationEnums.SensorFourLowLimitEnabled) ? res.SensorPacket.LowLimitSensorFourInC.ToDegreesCForStudio() : -6666.6m;
					probeID++;
				}

				// Alarm dictionaries are likewise created empty only when missing.
				if (lai.AlarmDisabled == null)
				{
					lai.AlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
				}

				if (lai.HighAlarmDisabled == null)
				{
					lai.HighAlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
				}

				if (lai.LowAlarmDisabled == null)
				{
					lai.LowAlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
				}

				lai.LogStoppedDueToFlatBattery = false;
				lai.AcquisitionTime = new XMLSerializableDateTimeOffset(DateTimeOffset.Now);
				// The cast to uint keeps whole seconds only, so an interval of 90.7 seconds is
				// stored as 90.
				lai.RecordingIntervalInSeconds = (uint)res.InstrumentConfig.LogInterval.TotalSeconds;

				lai.Input1Type = 1; // it has to be something - otherwise it's rejected
				lai.Input2Type = 1; // it has to be something - otherwise it's rejected

				var fileName = new StringBuilder();

				// Blank here means empty or made only of space characters, so a name of spaces
				// becomes NO TITLE.
				if (StringIsEmptyOrBlank(res.InstrumentConfig.InstrumentName))
				{
					fileName.Append("NO TITLE");
				}
				else
				{
					fileName.Append(res.InstrumentConfig.InstrumentName);
				}

				fileName.Append(' ');

				// With a known log start, the name gets the formatted start date, the time as
				// HH.mm and a date-order marker. A log named Freezer started at 14:05 in
				// day-month-year mode gives Freezer (<date>@14.05(d-m-y)).msdb; without a start
				// time the name is Freezer .msdb.
				if (res.StatusPacket.CurrentLogStartedAt.HasValue)
				{
					fileName.Append('(');
					fileName.Append(TimeServices.FormatDateTime(res.StatusPacket.CurrentLogStartedAt.Value));
					fileName.Append('@');
					fileName.Append(res.StatusPacket.CurrentLogStartedAt.Value.ToString("HH.mm", CultureInfo.InvariantCulture));
					fileName.Append(TimeServices.GetTimeFormat() == TimeServices.TimeChoices.DayMonthYear ? "(d-m-y)" : "(m-d-y)");
					fileName.Append(").msdb");
				}
				else
				{
					fileName.Append(".msdb");
				}

				// Characters below space, such as control bytes in names read from the instrument,
				// become spaces before the metadata is serialized.
				foreach (var v in lai.InputNames)
				{
					var sb = new StringBuilder();
					var inputName = v.Value;

					foreach (var t in inputName)
					{
						if (t < ' ')
						{
							sb.Append(' ');
						}
						else
						{
							sb.Append(t);
						}
					}

					lai.InputNames[v.Key] = sb.ToString();
				}

				// Serialized only after every edit above, so the string handed to the host carries
				// the cleaned names and limits.
				var laiString = lai.Serialize();

				// With LoggingStarted set, readings are split into logs. A new range opens
				// whenever LogNumber rises above the last number seen, and the previous range
				// closes at the reading just before it.
				if (res.InstrumentConfig.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LoggingStarted))
				{
					var mapOfLogs = new Dictionary<int, Tuple<DateTime, DateTime>>();

					var lastLogNumber = 0;
					DateTime? lastLogStartTime = null;

					// For log numbers 1,1,2,2,2, the map gets 1 → (time of reading 0, time of
					// reading 1) at i = 2. After the loop it gets 2 → (time of reading 2, time of
					// reading 4). A number that does not rise stays in the current range.
					for (var i = 0; i < res.SavedReadings.Count; i++)
					{
						if (res.SavedReadings[i].LogNumber > lastLogNumber)
						{
							if (lastLogStartTime.HasValue == false)
							{
								lastLogStartTime = res.SavedReadings[i].ReadingTime;
								lastLogNumber = res.SavedReadings[i].LogNumber;
							}
							else
							{
								mapOfLogs.Add(lastLogNumber, new Tuple<DateTime, DateTime>(lastLogStartTime.Value, res.SavedReadings[i - 1].ReadingTime.Value));
								lastLogNumber = res.SavedReadings[i].LogNumber;
								lastLogStartTime = res.SavedReadings[i].ReadingTime;
							}
						}
					}

					// Closes only the final open range, keyed by the last reading's log number;
					// with no saved readings nothing was opened, and the map stays empty.
					if (lastLogStartTime.HasValue)
					{
						mapOfLogs.Add(res.SavedReadings[res.SavedReadings.Count - 1].LogNumber, new Tuple<DateTime, DateTime>(lastLogStartTime.Value, res.SavedReadings[res.SavedReadings.Count - 1].ReadingTime.Value));
					}

					// The host method is invoked by reflection on a new thread, so this call
					// returns at once; the reading conversion and file name cleanup also run on
					// that thread.
					new Thread(() => multiLogMassAdd.Invoke(theHost, new object[] { ToHistoricReadingList(res.SavedReadings, res.InstrumentConfig.InstrumentConfiguration), MakeOSSuitableFileName(fileName.ToString()), laiString, mapOfLogs })).Start();
				}
				else
				{
					// Without LoggingStarted, all readings go into one new file through the typed
					// host call, also on a background thread.
					new Thread(() => theHost.MassAddHistoricDataNewFile(ToHistoricReadingList(res.SavedReadings, res.InstrumentConfig.InstrumentConfiguration), MakeOSSuitableFileName(fileName.ToString()), laiString)).Start();
				}
			}
			else
			{
				MessageBox.Show("Failed to download logger");
			}
		}

		/// <summary>
		/// Only the space character counts as blank, so a null, empty or all-space string returns
		/// true while a tab-only string returns false.
		/// </summary>
		private static bool StringIsEmptyOrBlank(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return true;
			}

			foreach (var t in name)
			{
				if (t != ' ')
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Flattens each saved reading into one reading per enabled input; logNo below zero, the
		/// default, keeps readings from all logs.
		/// </summary>
		private static IList<IHistoricReading> ToHistoricReadingList(List<SavedReading> savedReadings, InstrumentConfigEnums instrumentConfig, int logNo = -1)
		{
			var toReturn = new List<IHistoricReading>();

			foreach (var v in savedReadings)
			{
				toReturn.AddRange(AddHRWs(v, instrumentConfig, logNo));
			}

			return toReturn;
		}

		/// <summary>
		/// Readings without a ReadingTime yield nothing, and a logNo of 0 or more keeps only
		/// readings with that LogNumber. Probe IDs restart at 0 for each reading and count the
		/// enabled inputs in order 1 to 4, matching the IDs used for trims and limits in the
		/// download metadata.
		/// </summary>
		private static IEnumerable<IHistoricReading2> AddHRWs(SavedReading p, InstrumentConfigEnums instrumentConfig, int logNo)
		{
			var toAdd = new List<IHistoricReading2>();

			var probeID = 0;

			var ok = false;

			if (logNo < 0)
			{
				ok = true;
			}
			else
			{
				if (p.LogNumber == logNo)
				{
					ok = true;
				}
			}

			if (ok)
			{
				if (p.ReadingTime.HasValue)
				{
					if (instrumentConfig.HasFlag(InstrumentConfigEnums.Input1Enabled))
					{
						toAdd.Add(new HistoricReadingWrapper(p, 1, probeID));
						probeID++;
					}

					if (instrumentConfig.HasFlag(InstrumentConfigEnums.Input2Enabled))
					{
						toAdd.Add(new HistoricReadingWrapper(p, 2, probeID));
						probeID++;
					}

					if (instrumentConfig.HasFlag(InstrumentConfigEnums.Input3Enabled))
					{
						toAdd.Add(new HistoricReadingWrapper(p, 3, probeID));
						probeID++;
					}

					if (instrumentConfig.HasFlag(InstrumentConfigEnums.Input4Enabled))
					{
						toAdd.Add(new HistoricReadingWrapper(p, 4, probeID));
						probeID++;
					}
				}
			}

			return toAdd;
		}

		/// <summary>
		///     please note - this is very naive and assumes an English understanding...
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string MakeOSSuitableFileName(string source)
		{
			// Each character listed by Path.GetInvalidFileNameChars is replaced with '!' rather
			// than dropped, so the length is kept: A/B becomes A!B.
			var weirdFileChars = Path.GetInvalidFileNameChars();

			var sb = new StringBuilder();

			foreach (var v in source)
			{
				if (weirdFileChars.Contains(v))
				{
					sb.Append('!');
				}
				else
				{
					sb.Append(v);
				}
			}

			return sb.ToString();
		}

		public void FactoryReset(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection)
			{
				FactoryResetImplementation(connection as FourInputLoggerConnection);
			}
		}

		internal void FactoryResetImplementation(FourInputLoggerConnection connection)
		{
			// The unit sent with the reset follows the host's display format: Fahrenheit in the
			// host selects Degrees_F, and anything else keeps Degrees_C.
			var tempSetting = TemperatureReadingType.Degrees_C;

			if (theHost.RequestDisplayFormat2().UnitsAsEnum == UnitsType.Fahrenheit)
			{
				// convert to Fahrenheit
				tempSetting = TemperatureReadingType.Degrees_F;
			}

			using (var target =
				new USBOperationProgress<GetStatusOperation.GetStatusOperationReturnValue>(new GetStatusOperation(connection.Source)))
			{
				// The status read decides whether to ask first. A confirmation appears only for
				// stopped or pre-start states, and answering No aborts. For other states, or when
				// no status came back, the reset goes ahead without a question.
				target.ShowDialog();

				if (target.Result != null)
				{
					if (target.Result.StatusPacket.InstrumentStatus == LoggerStatusEnum.Stopped ||
						target.Result.StatusPacket.InstrumentStatus == LoggerStatusEnum.PreStart ||
						target.Result.StatusPacket.InstrumentStatus == LoggerStatusEnum.BadBatteryPreStart ||
						target.Result.StatusPacket.InstrumentStatus == LoggerStatusEnum.PreferenceBatteryPreStart ||
						target.Result.StatusPacket.InstrumentStatus == LoggerStatusEnum.LowBatteryPreStart)
					{
						if (MessageBox.Show($"Factory resetting the instrument will remove readings in the instrument.{Environment.NewLine}{Environment.NewLine}Do you want to continue?", "ThermaData Logger Four Channel Factory Reset", MessageBoxButtons.YesNo) == DialogResult.No)
						{
							return;
						}
					}
				}
			}

			// The reset runs whatever its progress dialog returns, and no result message follows.
			using (var operation = new USBOperationProgress<StopLoggingOperation.OperationStatus>(new FactoryResetOperation(connection.Source, tempSetting)))
			{
				operation.ShowDialog();
			}
		}

		public string GetFAQHtmlSnippet(TargetAudience audience)
		{
			return string.Empty;
		}

		public byte[] GetHelpPDF(TargetAudience audience)
		{
			return audience == TargetAudience.NortaRioCorporate ? Properties.Resources.TORSAVIO_Help : Properties.Resources.TORLANOR_Help;
		}

		public int GetHelpWeighting(TargetAudience audience)
		{
			return 350;
		}

		public void GetStatus(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection)
			{
				GetStatusImplementation(connection as FourInputLoggerConnection);
			}
		}

		private void GetStatusImplementation(FourInputLoggerConnection fourInputLoggerConnection)
		{
			GetStatusOperation.GetStatusOperationReturnValue statusObject = null;

			// The serial number is read from the connection before the status operation and handed
			// to the dialog.
			var serialNumber = fourInputLoggerConnection.Source.SerialNumberString();

			using (var statusAskGetter =
				new USBOperationProgress<GetStatusOperation.GetStatusOperationReturnValue>(new GetStatusOperation(fourInputLoggerConnection.Source)))
			{
				if (statusAskGetter.ShowDialog() == DialogResult.OK)
				{
					statusObject = statusAskGetter.Result;
				}
			}

			// The dialog opens only when the status read closed with OK, reported success and
			// returned all three packets; anything else shows one generic error.
			if (statusObject != null &&
				statusObject.Succeeded &&
				statusObject.StatusPacket != null &&
				statusObject.SensorPacket != null &&
				statusObject.InstrumentConfig != null)
			{
				using (var statusDialog = new StatusDialog(statusObject, theHost.RequestDisplayFormat2(), fourInputLoggerConnection.Source, serialNumber))
				{
					// Subscribing for the life of the modal dialog lets InnerDeviceChange notify
					// it if the logger is unplugged. The finally block unsubscribes so the event
					// does not keep the disposed dialog reachable.
					instrumentRemoved += statusDialog.InstrumentRemoved;

					try
					{
						statusDialog.ShowDialog(new Win32WindowWrapper(theHost.GetHandle()));
					}

					finally
					{
						instrumentRemoved -= statusDialog.InstrumentRemoved;
					}
				}
			}
			else
			{
				MessageBox.Show("Error in communicating with instrument");
			}
		}

		public void InitialiseAndStart(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection)
			{
				InitialiseAndStartImplementation(connection as FourInputLoggerConnection);
			}
		}

		public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits)
		{
			// Each typeof below makes the runtime load the referenced assembly now, and the result
			// is kept so the resolver can return it during later device handling.
			PinvokeWindowsCoreLibrary = typeof(global::PInvoke.DisplayDeviceFlags).Assembly;
			PinvokeHIDLIbrary = typeof(global::PInvoke.Hid.HiddAttributes).Assembly;
			FourChannelWrapperLibrary = typeof(IMockInstrument).Assembly;
			FourChannelProtocolLibrary = typeof(IPacketBase).Assembly;
			hidLibrary = typeof(DeviceMode).Assembly;
			kernelLibrary = typeof(global::PInvoke.Kernel32.ACCESS_MASK).Assembly;
			LibUSbDotNetLibrary = typeof(LibUsbDotNet.IUsbDevice).Assembly;
			SetupAPILIbrary = typeof(global::PInvoke.SetupApi.DeviceInterfaceDataFlags).Assembly;
			AdvAPILIbrary = typeof(global::PInvoke.AdvApi32.ALG_ID).Assembly;

			// Writes assembly full names to trace output; referencing these types also makes their
			// assemblies load while this method runs.
			Trace.WriteLine(typeof(IAttachedObject).Assembly.FullName);
			Trace.WriteLine(typeof(CalculatedColumn).Assembly.FullName);
			Trace.WriteLine(typeof(CallMethodAction).Assembly.FullName);
			Trace.WriteLine(typeof(System.Text.Json.JsonDocument).Assembly.FullName);
			Trace.WriteLine(typeof(System.Runtime.CompilerServices.Unsafe).Assembly.FullName);
			Trace.WriteLine(typeof(IAsyncDisposable).Assembly.FullName);
			Trace.WriteLine(typeof(System.Runtime.CompilerServices.ValueTaskAwaiter).Assembly.FullName);
			Trace.WriteLine(typeof(Humanizer.ByteSizeExtensions).Assembly.FullName);

			var allResourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();

			foreach (var name in allResourceNames)
			{
				// Only embedded resources with the fixed DFU name prefix and an .xml ending are
				// considered as firmware descriptions.
				if (name.StartsWith("TORLANOR.ThermaDataStudio.FourInputLogger.DFU.ThermaData 4 Channel Logger v", StringComparison.OrdinalIgnoreCase) && name.EndsWith(".xml"))
				{
					var xmlDoc = new XmlDocument();

					xmlDoc.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));

					// The first Signature element is checked in stages. Its first KeyInfo entry
					// must be X509 data whose first certificate builds a chain with online
					// revocation checking and has the expected simple name, and the signature must
					// verify with that certificate's public key. A failed stage writes a trace
					// line or skips the file.
					var verifyKey = new SignedXml(xmlDoc);

					using (var signatures = xmlDoc.GetElementsByTagName(nameof(Signature)))
					{
						verifyKey.LoadXml((XmlElement)signatures[0]);

						if (verifyKey.KeyInfo.Count > 0)
						{
							var item = verifyKey.KeyInfo.GetEnumerator();

							item.MoveNext();
							if (item.Current is KeyInfoX509Data keyInfo)
							{
								if (keyInfo.Certificates.Count > 0)
								{
									if (keyInfo.Certificates[0] is X509Certificate2 cert)
									{
										var chain = new X509Chain();

										chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;

										var chainValid = chain.Build(cert);

										if (chainValid)
										{
											if (string.Compare(cert.GetNameInfo(X509NameType.SimpleName, false), "Northwind Sensor Co", StringComparison.InvariantCultureIgnoreCase) == 0)
											{
												if (verifyKey.CheckSignature(cert.PublicKey.Key))
												{
													var localRevisionTag = xmlDoc.GetElementsByTagName("Revision");

													// Revision is parsed as a Version, so the comparison
													// is numeric per component: revision 1.10 beats 1.2.
													if (Version.TryParse(localRevisionTag[0].InnerText, out var newVersion))
													{
														// The first verified file is taken as is; a later
														// one replaces it only with a strictly higher
														// revision, so on equal revisions the first one seen
														// is kept.
														if (currentDFU == null)
														{
															currentDFU = new SelectedDFU
															{
																Version = newVersion,
																ResourceName = name,
																ProductID = xmlDoc.GetElementsByTagName("PID")[0].InnerText,
																VendorID = xmlDoc.GetElementsByTagName("VID")[0].InnerText
															};
														}
														else
														{
															if (newVersion > currentDFU.Version)
															{
																currentDFU = new SelectedDFU
																{
																	Version = newVersion,
																	ResourceName = name,
																	ProductID = xmlDoc.GetElementsByTagName("PID")[0].InnerText,
																	VendorID = xmlDoc.GetElementsByTagName("VID")[0].InnerText
																};
															}
														}
													}
												}
												else
												{
													Trace.WriteLine("XML update list is not digitally signed correctly - digitally sign failed (may have been modified)");
												}
											}
											else
											{
												Trace.WriteLine("XML update list is not digitally signed correctly - name fail");
											}
										}
										else
										{
											Trace.WriteLine("XML certificate failed to chain to a trusted root certificate");
										}
									}
								}
							}
						}
					}
				}
			}

			if (currentDFU == null)
			{
				if (Debugger.IsAttached)
				{
					MessageBox.Show("No DFU file embedded");
				}
			}

			_passedInHostForAudience = host as ITellYouWhichTargetAudience;

			if (host == null)
			{
				throw new ArgumentNullException(nameof(host));
			}

			// The host must implement the multi-log interface, looked up by full name with case
			// ignored. Without it, or without the multi-log method on it, the add-in reports that
			// it did not load.
			var iFace = host.GetType().GetInterface("TORLANOR.ThermaDataStudio.CommonInterfaces5.IMSDataSourceHost12", true);

			if (iFace == null)
			{
				return false;
			}

			multiLogMassAdd = iFace.GetMethod("MassAddHistoricDataFromMultiLogForNewFile", BindingFlags.Public | BindingFlags.Instance);

			if (multiLogMassAdd == null)
			{
				return false;
			}

			// The typed host is also needed; probe registration, the options page and the startup
			// scan happen only when this cast succeeds.
			theHost = host as IMSDataSourceHost8;

			if (theHost != null)
			{
				using (var s = new MemoryStream())
				{
					Properties.Resources.TORLANOR_STDO_normal.Save(s, ImageFormat.Png);
					// Each probe type is registered with the normal image written as PNG into its
					// own stream. The returned IDs are the values download metadata uses as input
					// types.
					TypeKProbeType = theHost.SignalNewProbeType("ThermaData® Logger 4 Channel Type K Input", s, 1, false, false, false, false, 1372.0m, -200m);
				}

				using (var s2 = new MemoryStream())
				{
					Properties.Resources.TORLANOR_STDO_normal.Save(s2, ImageFormat.Png);
					TypeTProbeType = theHost.SignalNewProbeType("ThermaData® Logger 4 Channel Type T Input", s2, 1, false, false, false, false, 400.0m, -100m);
				}

				try
				{
					AddDefaultsOptionsPage();
				}
				catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
				{
					// The Defaults page is WPF: where WPF is missing (mono), the add-in runs without it.
				}

				// this one tells us that we have started fully
				DeviceChange(IntPtr.Zero, IntPtr.Zero, 0, new IntPtr(0x8000));

				return true;
			}

			(theHost as IDiagnosticsLogger)?.Error("Not loading FourInput addin as host doesn't support IMSDataSourceHost8", nameof(InitialiseDataSource));
			return false;
		}

		/// <summary>
		/// NoInlining keeps this body, and the types it references, out of InitialiseDataSource, so
		/// a missing assembly fails at this call inside the try rather than when the caller is
		/// compiled.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddDefaultsOptionsPage()
		{
			var options = new OptionsDefaults(theHost);
			defaultOptions = options;
			var wholeMeasure = new OptionsPage("ThermaData® Logger 4 Channel - Defaults", options, Guid.NewGuid(), "ThermaData® Logger 4 Channel - Defaults")
			{
				MinimumSize = new Point(1000, 800)
			};
			optionPage.Add(wholeMeasure);
		}

		public void InitialiseDefaults(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection) InitialiseDefaultsImplementation(connection as FourInputLoggerConnection);
		}

		private void InitialiseDefaultsImplementation(FourInputLoggerConnection connection)
		{
			MessageBox.Show("Functionality not implemented yet");
		}

		/// <summary>
		///     In this situation we have to get the last stored version of the settings, and then re-upload it
		/// </summary>
		/// <param name="connection"></param>
		public void InitialiseExisting(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection)
			{
				InitialiseExistingImplementation(connection as FourInputLoggerConnection);
			}
		}

		/// <summary>
		/// Re-sends the settings just read from the logger. A cancelled read does nothing, and a
		/// StartAtTime configuration is refused with a message.
		/// </summary>
		private static void InitialiseExistingImplementation(FourInputLoggerConnection fourInputLoggerConnection)
		{
			ILoggerSettings2 res = null;

			var getOpp = new GetSettingsOperation(fourInputLoggerConnection.Source);

			using (var target = new USBOperationProgress<GetSettingsOperation.GetSettingsOperationReturnValue>(getOpp))
			{
				if (target.ShowDialog() == DialogResult.OK)
				{
					res = getOpp.SettingsRetrieved;
				}
			}

			if (res != null)
			{
				if (res.StartMode == StartModeEnum.StartAtTime)
				{
					MessageBox.Show("Unable to automatically re-initialse as instrument was configured with start at time");
					return;
				}

				// The same settings object is written back unchanged, and a confirmation appears
				// only on an OK result.
				var target2 = new SetSettingsOperation(res, fourInputLoggerConnection.Source);
				using (var target3 = new USBOperationProgress<InstrumentStatusPacket>(target2))
				{
					if (target3.ShowDialog() == DialogResult.OK)
					{
						MessageBox.Show("Instrument re-initialised");
					}
				}
			}
		}

		public LoadForPreviewReturnType LoadForPreview(string filename)
		{
			return null;
		}

		public void LoggerSettings(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection)
			{
				LoggerSettingsImplementation(connection as FourInputLoggerConnection);
			}
		}

		/// <summary>
		/// Reads the settings through a progress dialog and opens the settings form only on OK with
		/// a successful result; the form gets the mapped battery level and GetTime as its clock
		/// source.
		/// </summary>
		private void LoggerSettingsImplementation(FourInputLoggerConnection fourInputLoggerConnection)
		{
			GetSettingsOperation.GetSettingsOperationReturnValue ip = null;

			using (var settingsRetriever =
				new USBOperationProgress<GetSettingsOperation.GetSettingsOperationReturnValue>(new GetSettingsOperation(fourInputLoggerConnection.Source)))
			{
				if (settingsRetriever.ShowDialog() == DialogResult.OK)
				{
					ip = settingsRetriever.Result;
				}
			}

			if (ip != null && ip.Succeeded)
			{
				using (var opForm = new SettingsDialog(ip.Settings, theHost.RequestDisplayFormat2(), new FourInputLoggerType(), BatteryLevelMapping.Map(ip.Status.BatteryLevel), fourInputLoggerConnection.Source, GetTime))
				{
					if (opForm.ShowDialog(new Win32WindowWrapper(theHost.GetHandle())) == DialogResult.OK)
					{
					}
				}
			}
			else
			{
				MessageBox.Show("Failed to retrieve settings from instrument.", "Operation failed");
			}
		}

		/// <summary>
		/// Local wall-clock time, handed to SettingsDialog as a delegate.
		/// </summary>
		public static DateTime GetTime()
		{
			return DateTime.Now;
		}

		/// <summary>
		///     Just a dummy...
		/// </summary>
		/// <param name="Filename"></param>
		public void OpenFile(string Filename)
		{
		}

		/// <summary>
		///     Just a dummy...
		/// </summary>
		/// <param name="filename"></param>
		public bool SaveFile(Guid documentID, string filename, DateTimeOffset StartTime, DateTimeOffset EndTime,
							 List<string> InstrumentSubSet, List<string> SensorSubSet, List<KeyValuePair<int, Tuple<DateTime, DateTime>>> LogsSubSet)
		{
			return false;
		}

		public bool CanWrite => true;

		public void ReadingTrim(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection)
			{
				ReadingTrimImplementation(connection as FourInputLoggerConnection);
			}
		}

		private void ReadingTrimImplementation(FourInputLoggerConnection fourInputLoggerConnection)
		{
			var message = new StringBuilder();

			message.AppendLine("The Reading Trim for the ThermaData® Logger must be carried out by authorised personnel only.");
			message.AppendLine(string.Empty);
			message.AppendLine("The ThermaData® Logger must be allowed time to equilibriate in a controlled environment before the Reading Trim can be adjusted.");
			message.AppendLine(string.Empty);
			message.AppendLine("The 'Actual Temperature' of the controlled environment should be read from a <b><i>certified, calibrated</i></b> instrument and then selected in the 'Reference Value' box.");

			// The message box shows a do-not-show-again check box whose state is kept under the
			// given registry path and key; the three handlers attached below restore and save that
			// state and relabel the buttons.
			var args = new XtraMessageBoxArgs
			{
				Caption = "IMPORTANT READING TRIM INFORMATION",
				Owner = new Win32WindowWrapper(theHost.GetHandle()),
				Text = message.ToString(),
				AllowHtmlText = DefaultBoolean.True,
				Buttons = new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel },
				RegistryKey = "ReadingTrimInfoDontShowAgain",
				RegistryPath = "TORLANOR Ltd\\ThermaData Studio\\Four Input Logger"
			};

			args.Showing += Args_Showing;
			args.Load += Args_Load;
			args.Closed += Args_Closed;
			args.DoNotShowAgainCheckBoxVisible = true;

			var ans = XtraMessageBox.Show(args);

			// The handlers are detached once the box has closed, so args holds no references after
			// this call.
			args.Showing -= Args_Showing;
			args.Load -= Args_Load;
			args.Closed -= Args_Closed;

			if (ans == DialogResult.Yes)
			{
				USBOperationProgress<GetTrimOperation.GetTrimOperationReturnValue> target2;
				GetTrimOperation.GetTrimOperationReturnValue getTrimResult = null;

				using (target2 =
					new USBOperationProgress<GetTrimOperation.GetTrimOperationReturnValue>(new GetTrimOperation(fourInputLoggerConnection.Source)))
				{
					if (target2.ShowDialog() == DialogResult.OK)
					{
						getTrimResult = target2.Result;
					}
				}

				if (getTrimResult != null && getTrimResult.Succeeded)
				{
					using (var trimForm = new ReadingTrim(getTrimResult, theHost.RequestDisplayFormat2(), fourInputLoggerConnection.Source))
					{
						trimForm.ShowDialog();
					}
				}
			}

			// No, relabelled More Info, opens a help page in the default browser, with the address
			// chosen by the host's build check; Cancel does nothing.
			if (ans == DialogResult.No)
			{
				if (theHost.IsAnTORLANORBuild())
				{
					Process.Start("https://www.loggermaker.example/4il-howtotrim");
				}
				else
				{
					Process.Start("https://www.loggerreseller.example/4il-howtotrim");
				}
			}

		}

		/// <summary>
		/// Stores the check box state when the box closes, so a later call can restore it.
		/// </summary>
		private static void Args_Closed(object sender, XtraMessageBoxClosedArgs e)
		{
			e.SaveToRegistry();
		}

		/// <summary>
		/// Restores the stored check box state before the box is shown.
		/// </summary>
		private static void Args_Load(object sender, XtraMessageBoxLoadArgs e)
		{
			e.RestoreFromRegistry();
		}

		/// <summary>
		/// Buttons are matched by their DialogResult name, so only Yes and No are relabelled and
		/// Cancel keeps its text; every button's SVG image is set to 16 by 16.
		/// </summary>
		private static void Args_Showing(object sender, XtraMessageShowingArgs e)
		{
			foreach (var control in e.Form.Controls)
			{
				if (control is SimpleButton btn)
				{
					btn.ImageOptions.SvgImageSize = new Size(16, 16);
					switch (btn.DialogResult.ToString())
					{
						case "Yes":
							btn.Text = "I understand";
							break;

						case "No":
							btn.Text = "More Info";
							break;
					}
				}
			}
		}

		public bool ShouldOpenBlankDocument()
		{
			return false;
		}

		public void StartLogger(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection)
			{
				StartLoggerImplementation(connection as FourInputLoggerConnection);
			}
		}

		private static void StartLoggerImplementation(FourInputLoggerConnection fourInputLoggerConnection)
		{
			using (var starter =
				new USBOperationProgress<StopLoggingOperation.OperationStatus>(new StartLoggingOperation(fourInputLoggerConnection.Source)))
			{
				starter.ShowDialog();
				// A null or false State is not treated as an error here; the message says the
				// instrument will start as configured.
				if (starter.Result != null && starter.Result.State)
				{
					MessageBox.Show("Instrument has started", "ThermaData 4 Channel Logger");
				}
				else
				{
					MessageBox.Show("Instrument will start as configured. Check display for details", "ThermaData 4 Channel Logger");
				}
			}
		}

		/// <summary>
		///     Note - it is therefore the responsibility of the UI to call roll back after confirming with them
		/// </summary>
		/// <param name="connection"></param>
		public void StopLogger(ILoggerConnection connection)
		{
			if (connection is FourInputLoggerConnection)
			{
				StopLoggerImplementation(connection as FourInputLoggerConnection);
			}
		}

		private static void StopLoggerImplementation(FourInputLoggerConnection fourInputLoggerConnection)
		{
			using (var starter =
				new USBOperationProgress<StopLoggingOperation.OperationStatus>(new StopLoggingOperation(fourInputLoggerConnection.Source)))
			{
				starter.ShowDialog();
				// Unlike start, a null or false State is reported as a failure to stop.
				if (starter.Result != null && starter.Result.State)
				{
					MessageBox.Show("Instrument has stopped", "ThermaData 4 Channel Logger");
				}
				else
				{
					MessageBox.Show("Instrument failed to stop, check display for details", "ThermaData 4 Channel Logger");
				}
			}
		}

		public void UnifyUI()
		{
		}

		public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset)
		{
		}

		/// <summary>
		/// Describes the chosen firmware image. Version drives the update check in
		/// InnerDeviceChange, ResourceName names the embedded stream passed to EnterDFU, and
		/// ProductID and VendorID hold the PID and VID text from the XML.
		/// </summary>
		internal class SelectedDFU
		{
			public Version Version { get; set; }

			public string ResourceName { get; set; }

			public string ProductID { get; set; }

			public string VendorID { get; set; }
		}

		/// <summary>
		/// Enables every logger action as soon as at least one logger is connected, reading the
		/// count on each property access.
		/// </summary>
		private class LightUp : ILightUp
		{
			private readonly IProvideConnectedLoggerCount source;

			public LightUp(IProvideConnectedLoggerCount fourInputDataSource)
			{
				source = fourInputDataSource;
			}

			public bool CurrentTemperature => source.ConnectedLoggers.Count > 0;

			public bool Start => source.ConnectedLoggers.Count > 0;

			public bool Stop => source.ConnectedLoggers.Count > 0;

			public bool LoggerSettings => source.ConnectedLoggers.Count > 0;

			public bool ReadingTrim => source.ConnectedLoggers.Count > 0;

			public bool FactoryReset => source.ConnectedLoggers.Count > 0;

			public bool InitialiseExisting => source.ConnectedLoggers.Count > 0;

			public bool InitialiseDefaults => source.ConnectedLoggers.Count > 0;

			public bool InitialiseAndStart => source.ConnectedLoggers.Count > 0;

			public bool DownloadLogger => source.ConnectedLoggers.Count > 0;

			public bool Status => source.ConnectedLoggers.Count > 0;
		}

		/// <summary>
		/// Holds one input of a saved reading in the host's reading shape. The constructor expects
		/// ReadingTime to have a value, which AddHRWs checks first, and a whichInput outside 1 to 4
		/// leaves reading at 0.
		/// </summary>
		private class HistoricReadingWrapper : IHistoricReading2
		{
			public HistoricReadingWrapper(SavedReading p, int whichInput, int newProbeID)
			{
				probeID = newProbeID;
				switch (whichInput)
				{
					case 1:
						reading = p.Input1Reading.ToDegreesCForStudio();
						break;

					case 2:
						reading = p.Input2Reading.ToDegreesCForStudio();
						break;

					case 3:
						reading = p.Input3Reading.ToDegreesCForStudio();
						break;

					case 4:
						reading = p.Input4Reading.ToDegreesCForStudio();
						break;
				}
				timeOfReading = p.ReadingTime.Value;
				LogNumber = p.LogNumber;
			}

			public int probeID { get; set; }

			public decimal reading { get; set; }

			public DateTime timeOfReading { get; set; }

			public int LogNumber { get; set; }
		}
	}
}
