using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataViewerPipelineCommon;
using TORLANOR.ThermaDataLogger;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using ThermaDataLoggerAddIn.Properties;

namespace ThermaDataLoggerAddIn
{
	public class LoggerMk1 : ILogger
	{
		#region Fields
		private const int MaxTitleLength = 13;

		private readonly CustomPort _port;
		private readonly ReadingFormat _readingFormat;
		private readonly List<IHistoricReading> _readings;
		private bool _dataReceived;
		private LoggerInformation _loggerInfo;
		#endregion

		#region Constructors
		public LoggerMk1(string portName, ReadingFormat readingFormat)
		{
			this.PortName = portName;
			this._readingFormat = readingFormat;

			this._port = new CustomPort(portName, 9600);
			this._port.StopBits = StopBits.One;
			this._port.DtrEnable = true;
			this._port.RtsEnable = true;
			// The handler only sets the flag ReadPage polls, and it is raised on a thread other
			// than the caller's.
			this._port.DataReceived += new SerialDataReceivedEventHandler(this.Port_DataReceived);

			this._loggerInfo = new LoggerInformation();
			this._readings = new List<IHistoricReading>();
		}
		#endregion

		#region Events
		/// <summary>
		/// Occurs when the port receives data.
		/// </summary>
		public event EventHandler DataReceived;
		/// <summary>
		/// Occurs when the port times out.
		/// </summary>
		public event EventHandler PortTimedOut;
		#endregion

		#region Properties
		/// <summary>
		/// Gets the Logger information.
		/// </summary>
		public LoggerInformation Info
		{
			get { return this._loggerInfo; }
		}

		/// <summary>
		/// Gets the value indicating whether the port is open.
		/// </summary>
		public bool IsPortOpen
		{
			get
			{
				return this._port != null && this._port.IsOpen;
			}
		}

		/// <summary>
		/// Gets or sets the Log Additional Information.
		/// </summary>
		public LogAdditionalInformation LogAdditionalInfo { get; set; }

		/// <summary>
		/// Gets the serial port this logger is connected to.
		/// </summary>
		public string PortName { get; private set; }

		/// <summary>
		/// Gets or sets the logger's probe id.
		/// </summary>
		public int ProbeID { get; set; }

		/// <summary>
		/// Gets or sets the logger's probe type id.
		/// </summary>
		public int ProbeTypeID { get; set; }

		/// <summary>
		/// Gets the application's Reading format.
		/// </summary>
		public ReadingFormat ReadingFormat
		{
			get { return this._readingFormat; }
		}

		/// <summary>
		/// Gets the list of <see cref="IHistoricReading"/>
		/// </summary>
		public IList<IHistoricReading> Readings
		{
			get { return this._readings; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Checks whether the logger answers on the port.
		/// </summary>
		/// <returns>True on success, false on failure.</returns>
		public bool CheckPort()
		{
			if (this._port == null)
			{
				return false;
			}

			byte[] buffer = new byte[32];

			this._port.Open();
			this._port.DtrEnable = true;
			this._port.RtsEnable = true;
			// Gives the logger time after DTR and RTS are raised before the first read.
			Thread.Sleep(500);
			bool WorkingPort = this.ReadPage(0, ref buffer);
			// The port is disposed after the probe, and _port is readonly, so this instance keeps
			// the disposed object.
			this._port.Close();
			this._port.Dispose();

			return WorkingPort;
		}


		/// <summary>
		/// Closes the port.
		/// </summary>
		/// <returns>True on success, false on failure</returns>
		public bool ClosePort()
		{
			if (this._port == null)
			{
				return false;
			}

			try
			{
				this._port.Close();
			}
			catch (Exception)
			{
				// Do nothing.
			}

			// Errors from Close are swallowed; the result reflects the port state afterwards.
			return !this._port.IsOpen;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <param name="hwnd">The parent window. This application's window.</param>
		/// <returns>True on success, false on failure.</returns>
		public bool GetData(IntPtr hwnd)
		{
			// Fetch the logger's selected information.
			this.LogAdditionalInfo = new LogAdditionalInformation();
			this.LogAdditionalInfo.LoggerSerialNumber = this._loggerInfo.SerialNumber;
			this.LogAdditionalInfo.AcquisitionTime = DateTime.Now;
			this.LogAdditionalInfo.HighLimits = new SerializableConcurrentDictionary<int, decimal>();
			this.LogAdditionalInfo.HighLimits.TryAdd(0, this._loggerInfo.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC));
			this.LogAdditionalInfo.LowLimits = new SerializableConcurrentDictionary<int, decimal>();
			this.LogAdditionalInfo.LowLimits.TryAdd(0, this._loggerInfo.InternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC));
			this.LogAdditionalInfo.LoggerInternalClockAtAcquisition = this._loggerInfo.RTC;
			// TemperatureUnits true means the logger recorded in °F.
			this.LogAdditionalInfo.LogAcquiredByDeviceIn = this._loggerInfo.TemperatureUnits ? LogAdditionalInformationAcquiredIn.DegreesF : LogAdditionalInformationAcquiredIn.DegreesC;
			this.LogAdditionalInfo.LoggerType = ThermaDataLoggerAddIn.Properties.Resources.ThermaDataLoggerText;

			// If the info was never filled, no readings are added and the method still returns
			// true.
			if (this._loggerInfo.IsFilled == true)
			{
				if (this._loggerInfo.TotalLogReadings == 0)
				{
					MessageBoxHelper.ShowMessageBox(hwnd, "The ThermaData Logger contains no sample data.", "No Log Data", MessageBoxIcon.Exclamation);
					return false;
				}

				byte[] data = new byte[2048];

				// Read logger memory 0x1000 - 0x1800
				int pagesToRead = 64;

				// 64 pages of 32 bytes, one reading per byte, fill the 2048-byte buffer from
				// address 0x1000. Any failed page aborts the whole download.
				for (int i = 0; i < pagesToRead; i++)
				{
					byte[] pageBuffer = new byte[32];
					if (this.ReadPage((short)(4096 + i * 32), ref pageBuffer) == false)
					{
						return false;
					}

					Array.Copy(pageBuffer, 0, data, i * 32, 32);
					// Progress runs from 0 to 98 (63 of 64 pages), so 100 is never reported.
					this.OnDataReceived(new DataReceivedEventArgs((int)(((decimal)i / (decimal)pagesToRead) * 100)));
				}

				// Exactly 2048 readings still takes this branch: the memory is full but has not
				// wrapped.
				if (this._loggerInfo.RealTotalLogReadings <= 2048)
				{
					// New readings are appended to _readings, which is never cleared here.
					for (int i = 0; i < this._loggerInfo.TotalLogReadings; i++)
					{
						// Reading i is stamped LogStartTime plus i intervals. With a 600 s
						// interval, reading 3 falls 30 minutes after the start. The trim is added
						// before conversion to °C.
						var dt = this._loggerInfo.LogStartTime.AddSeconds(this._loggerInfo.LogIntervalInSeconds * i);
						this._readings.Add(new HistoricReading(this.ProbeID, (LoggerMk1.TemperatureToC(data[i], this._loggerInfo.Type) + this._loggerInfo.InternalTrim).GetValueAs(TemperatureIsIn.DegreesC), dt));
					}
				}

				// Rotate readings for wrapped loggers.
				else
				{
					// count is the index of the oldest reading in the circular memory. With 2500
					// readings count is 452: data[452..2047] are the oldest 1596 readings and
					// data[0..451] the newest 452.
					int count = this._loggerInfo.RealTotalLogReadings % 2048;

					// The start time moves forward by the readings that were overwritten, 452
					// intervals in the example above. This changes _loggerInfo.LogStartTime
					// itself, so a second call on the same info shifts it again.
					this._loggerInfo.LogStartTime = this._loggerInfo.LogStartTime.AddSeconds((this._loggerInfo.RealTotalLogReadings - 2048) * this._loggerInfo.LogIntervalInSeconds);

					for (int i = count; i < 2048; i++)
					{
						var dt = this._loggerInfo.LogStartTime.AddSeconds(this._loggerInfo.LogIntervalInSeconds * (i - count));
						this._readings.Add(new HistoricReading(this.ProbeID, (LoggerMk1.TemperatureToC(data[i], this._loggerInfo.Type) + this._loggerInfo.InternalTrim).GetValueAs(TemperatureIsIn.DegreesC), dt));
					}

					for (int i = 0; i < count; i++)
					{
						// The newest readings follow the 2048 - count older ones, so their offsets
						// continue from 1596 in the example.
						var dt = this._loggerInfo.LogStartTime.AddSeconds(this._loggerInfo.LogIntervalInSeconds * (i + (2048 - count)));
						this._readings.Add(new HistoricReading(this.ProbeID, (LoggerMk1.TemperatureToC(data[i], this._loggerInfo.Type) + this._loggerInfo.InternalTrim).GetValueAs(TemperatureIsIn.DegreesC), dt));
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the logger settings.
		/// </summary>
		/// <param name="hwnd">The parent window's id.</param>
		/// <returns>True on success, false on failure.</returns>
		public bool GetSettings(IntPtr hwnd)
		{
			// report is true, so a logger clock more than an hour off shows the warning in
			// GetInfo.
			LoggerInformation loggerInfo = this.GetInfo(hwnd, true, false, false);

			if (loggerInfo.IsFilled == true)
			{
				this._loggerInfo = loggerInfo;

				if (this._loggerInfo.Status == LoggerStatus.Logging)
				{
					// This is handed to the message box. When run, it stops the logger and rereads
					// the info without the clock warning.
					Action stopAction = () =>
					{
						this.Stop(hwnd);
						this._loggerInfo = this.GetInfo(hwnd, false, false, false);
					};

					MessageBoxHelper.ShowMessageBox(hwnd, "The " + ThermaDataLoggerAddIn.Properties.Resources.AddInName + " is still active.\nWould you like it to continue?",
						"Continue logging?", stopAction, MessageBoxIcon.Exclamation, MessageBoxButtons.YesNo, DialogResult.No);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Makes the temperature value in selected format.
		/// </summary>
		/// <param name="value">The value in degrees Celclius.</param>
		/// <returns>Value in the selected format.</returns>
		public decimal MakeFIfRequired(decimal value)
		{
			if (this.ReadingFormat.UnitsAsEnum == UnitsType.Fahrenheit)
			{
				// 25 °C gives 77 °F.
				return (value * 1.8m) + 32.0m;
			}

			return value;
		}

		/// <summary>
		/// Read the logger status.
		/// </summary>
		/// <param name="hwnd">The handle to window. This application's window.</param>
		/// <param name="settings">Additional info for configuration.</param>
		/// <param name="getCurrentReadings">True to get the current readings, false otherwise.</param>
		/// <param name="additionalDelay">True to use an additional delay before collecting data.</param>
		/// <param name="doingFactoryReset">True if doing factory reset, otherwise false.</param>
		/// <returns>True on success, false on failure</returns>
		public bool GetStatus(IntPtr hwnd, LoggerSettings settings, bool getCurrentReadings, bool additionalDelay, bool doingFactoryReset)
		{
			//Reading a logger requires a lot of overhead with the USB communication.
			//An additional delay before reading helps things happen as they are expected to.
			if (additionalDelay)
			{
				Thread.Sleep(2000);
			}
			
			LoggerInformation loggerInfo = this.GetInfo(hwnd, false, getCurrentReadings, doingFactoryReset);

			//loggerInfo sometimes doesn't fill out after a short time
			//when that happens we need to reconnect (close - open port) and get status to ensure we get what we need
			for (int x = 0; x < 6; x++)
			{
				// The loop always runs six times but acts only while the info is unfilled. That
				// allows at most six reconnects of about 0.6 s each. Retries pass false for the
				// reset flag, so only the first read accepts a user page that fails its check.
				if (!loggerInfo.IsFilled)
				{
					this.ClosePort();
					System.Threading.Thread.Sleep(500);
					this.OpenPort();
					loggerInfo = this.GetInfo(hwnd, false, getCurrentReadings, false);
				}
			}

			if (loggerInfo.IsFilled == true)
			{
				if (settings != null) // null value indicates no update as there are no settings to compare
				{
					//The below checks the input types of probes supported by the application
					if (settings.Type.Input1 == InputType.ThermaDataLoggerInput || 
						settings.Type.Input1 == InputType.Temperature || 
						settings.Type.Input1 == InputType.HumidityTemperature ||
						settings.Type.Input1 == InputType.MetalTemperature ||
						settings.Type.Input1 == InputType.RemoteTemperature)
					{
						// b records whether any limit had to be changed.
						bool b = false;
						StringBuilder sb = new StringBuilder();
						sb.AppendLine("The settings that were chosen could not be set on a MKI Logger.");
						sb.AppendLine("The following changes have been made to enable this to happen:");

						//Limit the settings to the defaults supported by a Mk1 Logger
						if (settings.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC) > loggerInfo.Type.DefaultInternalHighLimit.GetValueAs(TemperatureIsIn.DegreesC))
						{
							b = true;
							sb.Append("- The Sensor 1 High Limit was set to ");
							sb.Append(loggerInfo.Type.DefaultInternalHighLimit.Value.ToString(CultureInfo.InvariantCulture));
							sb.Append(" because the value ");
							sb.Append(settings.InternalAlarmHighLimit.Value.ToString(CultureInfo.InvariantCulture));
							sb.AppendLine(" is not valid;");
							// The clamped value is written both to the caller's settings and to
							// the info stored below.
							settings.InternalAlarmHighLimit = loggerInfo.InternalAlarmHighLimit = loggerInfo.Type.DefaultInternalHighLimit;
						}

						if (settings.InternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC) < loggerInfo.Type.DefaultInternalLowLimit.GetValueAs(TemperatureIsIn.DegreesC))
						{
							b = true;
							sb.Append("- The Sensor 1 Low Limit was set to ");
							sb.Append(loggerInfo.Type.DefaultInternalLowLimit.Value.ToString(CultureInfo.InvariantCulture));
							sb.Append(" because the value ");
							sb.Append(settings.InternalAlarmLowLimit.Value.ToString(CultureInfo.InvariantCulture));
							sb.AppendLine(" is not valid;");
							settings.InternalAlarmLowLimit = loggerInfo.InternalAlarmLowLimit = loggerInfo.Type.DefaultInternalLowLimit;
						}

                        sb.Append("Note: The application Default Settings have NOT been changed.");

						//only show the message box if a default had to be applied
						if (b == true)
						{
							MessageBoxHelper.ShowMessageBox(hwnd, sb.ToString(), "Initialise Logger", MessageBoxIcon.Asterisk);
						}
					}
					else
					{
						MessageBoxHelper.ShowMessageBox(hwnd, "The sensors of the logger you are trying to initialise are not compatible with the application you have selected.", "Initialise Logger", MessageBoxIcon.Hand);
						// This path returns true without storing the new info. Callers tell it
						// apart by Info.IsFilled being false.
						this._loggerInfo.IsFilled = false;
						return true;
					}
				}

				this._loggerInfo = loggerInfo;
				return true;
			}

			return false;
		}


		/// <summary>
		/// Opens the port that this logger is connected to.
		/// </summary>
		/// <returns>True on success, false on failure.</returns>
		public bool OpenPort()
		{
			if (this._port == null)
			{
				return false;
			}

			try
			{
				this._port.Open();
				this._port.DtrEnable = true;
				this._port.RtsEnable = true;
				Thread.Sleep(100);
			}
			catch (Exception)
			{
				// Do nothing.
			}

			// Errors from Open are swallowed; the result reflects the port state afterwards.
			return this._port.IsOpen;
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		/// <param name="serialNumber">Serial Number</param>
		/// <returns>True on success, false on failure.</returns>
		public bool Reset(string serialNumber)
		{
			byte[] buffer = new byte[32];
            if (ReadPage(0, ref buffer) == false)
            {
                return false;
            }

			// Only bit 6 of register 14 is set; the rest keep their page 0 values before the same
			// start byte Start sends.
			this.WriteByte(14, ((CByte.SetBit(buffer[14], 6))));

			// Start the logger.
			this._port.Write(new byte[] { 0xA5 }, 0, 1);
            Thread.Sleep(500);

            return true;


		}

		/// <summary>
		/// Sends the existing settings to the logger as part of the initialisation process. This is a stop gap until the upgrade is
		/// implemented.
		/// </summary>
		/// <returns>True on success, false on failure.</returns>
		public bool SendExistingSettings()
		{
			if (this._loggerInfo.IsFilled == true)
			{
				return this.SendSettings(this._loggerInfo);
			}

			return false;
		}

		/// <summary>
		/// Sends the factory settings to the logger as part of the initialisation process.
		/// </summary>
		/// <returns>True on success, false on failure.</returns>
		public bool SendFactorySettings(bool resetTrim)
		{
			if (this._loggerInfo.IsFilled == true)
			{
				LoggerSettings defaultSettings = LoggerSettings.GetFactoryDefaults(this._loggerInfo.Type.Code);
				LoggerInformation newInfo = this._loggerInfo;

				// RTC takes the PC time at the moment of this call.
				newInfo.RTC = DateTime.Now;
				newInfo.Title = defaultSettings.Title;
				newInfo.SyncToPC = defaultSettings.SyncToPC;
				newInfo.InternalAlarmsEnabled = defaultSettings.InternalAlarmsEnabled;
				newInfo.InternalAlarmHighLimit = defaultSettings.InternalAlarmHighLimit;
				newInfo.InternalAlarmLowLimit = defaultSettings.InternalAlarmLowLimit;
				newInfo.ExternalAlarmsEnabled = defaultSettings.ExternalAlarmsEnabled;
				newInfo.ExternalAlarmHighLimit = defaultSettings.ExternalAlarmHighLimit;
				newInfo.ExternalAlarmLowLimit = defaultSettings.ExternalAlarmLowLimit;
				newInfo.Wrappable = defaultSettings.Wrappable;
				newInfo.LogIntervalInSeconds = defaultSettings.LogIntervalInSeconds;
				newInfo.StartDelayInSeconds = defaultSettings.StartDelayInSeconds;
				newInfo.CalPassword = string.Empty;

				if (resetTrim)
				{
					// reset the offsets
					DateTime now = DateTime.Now;
					newInfo.InternalTrim.SetValue(0.0m, TemperatureIsIn.DegreesC);
					newInfo.DateTimeInternalCalibrated = now;

					if (newInfo.ExternalTrim != null)
					{
						newInfo.ExternalTrim.SetValue(0.0m, TemperatureIsIn.DegreesC);
						newInfo.DateTimeExternalCalibrated = now;
					}
				}

				// resetTrim also serves as the factory-reset flag for SendSettings.
				return this.SendSettings(newInfo, resetTrim);
			}

			return false;
		}

		/// <summary>
		/// Sends the settings to the logger.
		/// </summary>
		/// <param name="hwnd">The parent window's handle.</param>
		/// <param name="settingsToSend">Settings to send.</param>
		/// <returns>True on success, false on failure.</returns>
		public bool SendSettings(IntPtr hwnd, LoggerSettings settingsToSend)
		{
			// CalPassword, trims and calibration time keep the values from the last status read.
			LoggerInformation newLoggerInfo = this._loggerInfo;

			newLoggerInfo.ExternalAlarmHighLimit = settingsToSend.ExternalAlarmHighLimit;
			newLoggerInfo.ExternalAlarmLowLimit = settingsToSend.ExternalAlarmLowLimit;
			newLoggerInfo.ExternalAlarmsEnabled = settingsToSend.ExternalAlarmsEnabled;
			newLoggerInfo.InternalAlarmHighLimit = settingsToSend.InternalAlarmHighLimit;
			newLoggerInfo.InternalAlarmLowLimit = settingsToSend.InternalAlarmLowLimit;
			newLoggerInfo.InternalAlarmsEnabled = settingsToSend.InternalAlarmsEnabled;
			newLoggerInfo.LogIntervalInSeconds = settingsToSend.LogIntervalInSeconds;
			newLoggerInfo.StartDelayInSeconds = settingsToSend.StartDelayInSeconds;
			newLoggerInfo.SyncToPC = settingsToSend.SyncToPC;
			newLoggerInfo.RTC = settingsToSend.RTC;
			newLoggerInfo.Title = settingsToSend.Title;
			newLoggerInfo.Type = settingsToSend.Type;
			newLoggerInfo.Wrappable = settingsToSend.Wrappable;

			return this.SendSettings(newLoggerInfo);
		}

		/// <summary>
		/// Sends the settings to the logger as part of the initialisation process.
		/// </summary>
		/// <param name="settingsToSend">Settings to send.</param>
		/// <returns>True on success, false on failure.</returns>
		public bool SendSettings(LoggerInformation settingsToSend)
		{
			return this.SendSettings(settingsToSend, false);
		}

		/// <summary>
		/// Sends the settings to the logger as part of the initialisation process.
		/// </summary>
		/// <param name="settingsToSend">Settings to send.</param>
		/// <param name="isDoingFactoryReset">True if doing a factory reset, otherwise false.</param>
		/// <returns>True on success, false on failure.</returns>
		private bool SendSettings(LoggerInformation settingsToSend, bool isDoingFactoryReset)
		{
			// Page 0 is read first so that register 14 keeps its other bits. Register 20 bit 5,
			// cleared further down, is the same bit GetInfo reads as the running flag and Stop
			// clears.
			byte[] buffer = new byte[32];
			if (this.ReadPage(0x0000, ref buffer) == false)
			{
				return false;
			}

			// TDS-354: SendSettings(settingsToSend) can be called from SendSettings(hwnd, settingsToSend), which doesn't check for min/max values
			// First check and fix high/low alarm values if necessary
			if (this._loggerInfo.Type.DefaultInternalHighLimit != null && settingsToSend.InternalAlarmHighLimit > this._loggerInfo.Type.DefaultInternalHighLimit)
			{
				// The overload taking a window handle copies limits without checking them, so the
				// clamp to the type's defaults happens here for every caller.
				settingsToSend.InternalAlarmHighLimit = this._loggerInfo.Type.DefaultInternalHighLimit;
			}

			if (this._loggerInfo.Type.DefaultInternalLowLimit != null && settingsToSend.InternalAlarmLowLimit < this._loggerInfo.Type.DefaultInternalLowLimit)
			{
				settingsToSend.InternalAlarmLowLimit = this._loggerInfo.Type.DefaultInternalLowLimit;
			}

			// Set the SEC, MIN, HOUR, DATE, MON, YR registers in page 0.
			this.WriteByte(0, CByte.IntToBCD(settingsToSend.RTC.Second));
			this.WriteByte(1, CByte.IntToBCD(settingsToSend.RTC.Minute));
			// Clearing bit 6 puts the clock in 24-hour mode, so the BCD hour 0–23 is written as
			// is.
			this.WriteByte(2, CByte.ClearBit(CByte.IntToBCD(settingsToSend.RTC.Hour), 6));
			this.WriteByte(4, CByte.IntToBCD(settingsToSend.RTC.Day));
			this.WriteByte(5, CByte.IntToBCD(settingsToSend.RTC.Month));
			// Only years 2000–2099 fit: 2024 is written as BCD 0x24. Register 3 is not written.
			this.WriteByte(6, CByte.IntToBCD(settingsToSend.RTC.Year - 2000));

			CByte reqConf = new CByte(buffer[14]);
			// With alarms off, -40 °C and 85 °C are sent, 0 and 250 for the general type. Type
			// 0x19 clamps -40 °C to 0 and sends 210 for 85 °C. The type defaults below replace
			// these when they are set.
			byte internalHighLimit = (byte)(settingsToSend.InternalAlarmsEnabled ? CToTemperature(settingsToSend.InternalAlarmHighLimit, this._loggerInfo.Type) : CToTemperature(85m, this._loggerInfo.Type));
			byte internalLowLimit = (byte)(settingsToSend.InternalAlarmsEnabled ? CToTemperature(settingsToSend.InternalAlarmLowLimit, this._loggerInfo.Type) : CToTemperature(-40m, this._loggerInfo.Type));

			if (this._loggerInfo.Type.DefaultInternalHighLimit != null && !settingsToSend.InternalAlarmsEnabled)
			{
				// override C for non-alarm type MK1
				internalHighLimit = (byte)CToTemperature(this._loggerInfo.Type.DefaultInternalHighLimit, this._loggerInfo.Type);
			}

			if (this._loggerInfo.Type.DefaultInternalLowLimit != null && !settingsToSend.InternalAlarmsEnabled)
			{
				// override C for non-alarm type MK1
				internalLowLimit = (byte)CToTemperature(this._loggerInfo.Type.DefaultInternalLowLimit, this._loggerInfo.Type);
			}
			
			// Set the alarm values.
			this.WriteByte(11, internalLowLimit);
			this.WriteByte(12, internalHighLimit);
			// The interval is stored in whole minutes. 600 s gives 10, anything under 60 s gives
			// 0, and only the low 8 bits are kept.
			this.WriteByte(13, (byte)(settingsToSend.LogIntervalInSeconds / 60));
			this._loggerInfo.LogIntervalInSeconds = settingsToSend.LogIntervalInSeconds;

			// Set the required configuration bits.
			reqConf.Bit3 = settingsToSend.Wrappable;
			
			// Do not allow START mode to be 'on'
			reqConf.Bit4 = true;

			// Bit 3 carries Wrappable. The other bits come from the page 0 read above.
			this.WriteByte(14, reqConf.Value);

			// Page 0 is read again so that the register 20 update below starts from the values
			// after the register 14 write.
			if (this.ReadPage(0x0000, ref buffer) == false)
			{
				return false;
			}

			// Set the start delay.
			int newStartDelay = settingsToSend.StartDelayInSeconds / 60;
			// The delay in minutes is split low byte first: 5400 s is 90 minutes, written as 0x5A
			// to 18 and 0x00 to 19.
			this.WriteByte(18, (byte)(newStartDelay));
			this.WriteByte(19, (byte)(newStartDelay >> 8));
			this._loggerInfo.StartDelayInSeconds = settingsToSend.StartDelayInSeconds;

			// Let LCD scroll (bit 5)
			this.WriteByte(20, CByte.ClearBit(buffer[20], 5));

			// User page layout: title 0–12, password 13–21, signature 22–24, trim 25, packed extra
			// data 26–30, checksum 31. All 32 bytes are rebuilt below, so the read only gates the
			// write.
			if (this.ReadPage(0x0040, ref buffer) == false)
			{
				return false;
			}

			// During a factory reset a page that fails the check is not reread.
			if (CheckUserPage(buffer) == false && isDoingFactoryReset == false)
			{
				if (this.ReadPage(0x0040, ref buffer) == false && CheckUserPage(buffer) == false)
				{
					return false;
				}
			}

			// Create the name characters as per the MK1's raster.
			char[] name = new char[MaxTitleLength];
			// Titles shorter than 13 characters are padded with NUL, and longer ones are cut. Each
			// character keeps only its low 8 bits.
			if (string.IsNullOrEmpty(settingsToSend.Title) == false)
			{
				for (int i = 0; i < name.Length && i < settingsToSend.Title.Length; i++)
				{
					name[i] = settingsToSend.Title[i];
				}
			}

			// Copy the new strings.
			for (int i = 0; i < name.Length; i++)
			{
				buffer[i] = (byte)name[i];
			}

			// Set the signature bytes in the reserved area.
			buffer[22] = 0x0045;
			buffer[23] = 0x54;
			buffer[24] = 0x49;

			// Create the password and offset characters as per the MK1's raster.
			char[] calpass = new char[9];
			if (string.IsNullOrEmpty(settingsToSend.CalPassword) == false)
			{
				for (int i = 0; i < calpass.Length && i < settingsToSend.CalPassword.Length; i++)
				{
					calpass[i] = settingsToSend.CalPassword[i];
				}
			}

			// Copy the password.
			for (int i = 0; i < calpass.Length; i++)
			{
				buffer[MaxTitleLength + i] = (byte)calpass[i];
			}

			// Copy the temperature offset.
			sbyte offset = (sbyte)(settingsToSend.InternalTrim.GetValueAs(TemperatureIsIn.DegreesC) * 2);
			// The trim is doubled into signed half-degree steps: -1.5 °C becomes -3, stored as
			// 0xFD. The sbyte cast throws OverflowException for trims outside -64 to +63.5 °C.
			buffer[25] = (byte)offset;

			LoggerExtraInfo extraInfo = new LoggerExtraInfo()
			{
				CalTimeMin = (byte)(settingsToSend.DateTimeInternalCalibrated.Minute),
				CalTimeHours = (byte)(settingsToSend.DateTimeInternalCalibrated.Hour),
				CalDay = (byte)(settingsToSend.DateTimeInternalCalibrated.Day),
				CalMonth = (byte)(settingsToSend.DateTimeInternalCalibrated.Month),
				CalYear = (byte)(settingsToSend.DateTimeInternalCalibrated.Year - 2000),
				SyncToPC = settingsToSend.SyncToPC,
				PcGMTsec = settingsToSend.PCOffsetFromGMTInSeconds,
				PcDST = settingsToSend.PCinDST
			};

			LoggerExtraInfo.CompressExtraData(extraInfo).CopyTo(buffer, 26);

			// The checksum is the XOR of bytes 0–30, so it must be computed after every other byte
			// is set. CheckUserPage repeats the same sum.
			byte checksum = 0;
			for (int i = 0; i < 31; i++)
			{
				checksum ^= buffer[i];
			}

			// Write the user page - the 'user data stored in NVRAM'.
			buffer[31] = checksum;
			
			// Each byte goes out as a separate write at 0x40 to 0x5F.
			int address = 0x0040;
			foreach(byte bufferByte in buffer)
			{
				this.WriteByte((byte)address++, bufferByte);
			}

			// Success
			return true;
		}

		/// <summary>
		/// Sends the default settings to the logger as part of the initialisation process.
		/// </summary>
		/// <param name="hwnd">The parent window's handle.</param>
		/// <returns>True on success, false if the default settings could not be applied.</returns>
		public bool SendUserDefaults(IntPtr hwnd)
		{
			if (this._loggerInfo.IsFilled == true)
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ThermaDataLoggerAddIn.Properties.Resources.RegistrySubKey_LoggerDefaults, true))
				{
					if (key != null)
					{
						foreach (string sKey in key.GetSubKeyNames())
						{
							// Only the subkey named after the logger's type code is used, and the
							// loop ends after it.
							if (sKey == this._loggerInfo.Type.Code.ToString())
							{
								using (RegistryKey sKeyLoggerCode = key.OpenSubKey(sKey))
								{
									if (sKeyLoggerCode != null)
									{
										LoggerSettings loggerSettings = new LoggerSettings();
										if (DefaultSettings.GetSettingFromRegistry(sKeyLoggerCode, ref loggerSettings))
										{
											// update the RTC to the current time
											loggerSettings.RTC = DateTime.Now;
											// A failed send is returned as is. The factory
											// fallback below runs only when no stored settings
											// could be loaded.
											return this.SendSettings(hwnd, loggerSettings);
										}
									}

									break;
								}
							}
						}
					}
				}
			}

			return this.SendFactorySettings(false);
		}

		/// <summary>
		/// Starts the logger with the existing settings, require an outstanding settings configuaration.
		/// </summary>
		/// <param name="hwnd">The parent window's id.</param>
		/// <returns>True on success, false on failure.</returns>
		public bool Start(IntPtr hwnd)
		{
			CByte existingConfigValue = new CByte();

			if (this._loggerInfo.IsFilled == false)
			{
				return false;
			}

			// Status comes from the last GetInfo and isn't reread here.
			if (this._loggerInfo.Status == LoggerStatus.Logging)
			{
				MessageBoxHelper.ShowMessageBox(hwnd, "The ThemaData Logger must receive a 'stop' instruction before it can be started.", "Stop before restart", MessageBoxIcon.Asterisk);
				return false;
			}

			// Save the existing configuration value.
			byte[] buffer = new byte[32];
			if (this.ReadPage(0, ref buffer) == false)
			{
				return false;
			}

			existingConfigValue.Value = buffer[14];

			// Register 14 is overwritten with only bit 6 set before the start byte. Afterwards
			// bits 1–3 are restored from the saved value, and the other bits keep what the logger
			// reports after starting.
			CByte reqConf = new CByte
			{
				Bit0 = false,
				Bit1 = false,
				Bit2 = false,
				Bit3 = false,
				Bit4 = false,
				Bit5 = false,
				Bit6 = true,
				Bit7 = false
			};

			// Write the start logging command.
			this.WriteByte(14, reqConf.Value);
			
			// Start the logger.
			this._port.Write(new byte[] { 0xA5 }, 0, 1);
			Thread.Sleep(500);

			// Store start delay times in the on-board clock.
			ushort newStartDelay = (ushort)(this._loggerInfo.StartDelayInSeconds / 60);
			// Delay and interval are rewritten after the start byte from _loggerInfo: 5400 s gives
			// 90 minutes, 0x5A then 0x00.
			this.WriteByte(18, (byte)(newStartDelay));
			this.WriteByte(19, (byte)(newStartDelay >> 8));

			byte newLogInterval = (byte)(this._loggerInfo.LogIntervalInSeconds / 60);
			this.WriteByte(13, newLogInterval);

			// Restore the existing configuration value.
			if (this.ReadPage(0, ref buffer) == false)
			{
				return false;
			}

			reqConf.Value = buffer[14];
			reqConf.Bit1 = existingConfigValue.Bit1;
			reqConf.Bit2 = existingConfigValue.Bit2;
			reqConf.Bit3 = existingConfigValue.Bit3;

			this.WriteByte(14, reqConf.Value);

			return true;
		}

		/// <summary>
		/// Stops the logger.
		/// </summary>
		/// <param name="hwnd">The handle to window. This application's window.</param>
		/// <returns>True on success, false on failure</returns>
		public bool Stop(IntPtr hwnd)
		{
			byte[] buffer = new byte[32];

			if (this.ReadPage(0, ref buffer) == false)
			{
				return false;
			}

			// Bit 5 of register 20 is the running flag GetInfo reads.
			if (CByte.CheckBit(buffer[20], 5) == false)
			{
				MessageBoxHelper.ShowMessageBox(hwnd, "The logger is already stopped", "ThemaData Logger", MessageBoxIcon.Asterisk);
				return false;
			}
			
			// Stop logging by clearing bit 5 on page 0 register 20.
			this.WriteByte((byte)0x0014, CByte.ClearBit(buffer[20], 5));
			// The stop counts only if a fresh read shows bit 5 clear.
			if (this.ReadPage(0, ref buffer) == false)
			{
				return false;
			}

			if (CByte.CheckBit(buffer[20], 5) == true)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Raises the <see cref="E:DataReceived" /> event.
		/// </summary>
		/// <param name="e">The <see cref="DataReceivedEventArgs"/> instance containing the event data.</param>
		protected virtual void OnDataReceived(DataReceivedEventArgs e)
		{
			if (this.DataReceived != null)
			{
				this.DataReceived(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:PortTimedOut" /> event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnPortTimedOut(EventArgs e)
		{
			if (this.PortTimedOut != null)
			{
				this.PortTimedOut(this, e);
			}
		}

		/// <summary>
		/// Converts centigrade to temperature.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="loggerType">Type of the logger.</param>
		/// <returns>The temperature.</returns>
		private static byte CToTemperature(ThermaDataLoggerTemperature value, LoggerType loggerType)
		{
			return CToTemperature(value.GetValueAs(TemperatureIsIn.DegreesC), loggerType);
		}

		/// <summary>
		/// Converts centigrade to temperature.
		/// </summary>
		/// <param name="value">The centigrade value.</param>
		/// <param name="loggerType">Type of the logger.</param>
		/// <returns>The temperature.</returns>
		private static byte CToTemperature(decimal value, LoggerType loggerType)
		{
			decimal tempValue;
			if (loggerType.Code == 0x19)
			{
				// 0.5oC increments between -20oC and +107.5oC range
				tempValue = (value + 20) * 2;
				// Type 0x19 starts at -20 °C, so 25 °C gives 90.
				if (tempValue > 0xFF)
				{
					return 0xFF;
				}
				if (tempValue < 0)
				{
					return 0;
				}
				return (byte)(tempValue);
			}

			// General type: -40 °C is 0 and each step is 0.5 °C, so 25 °C gives 130 and 87.5 °C
			// gives 255. Values outside the range clamp to 0 or 255, and the byte cast drops part
			// steps: 25.3 °C gives 130.
			tempValue = (value + 40) * 2;
			if (tempValue > 0xFF)
			{
				return 0xFF;
			}

			if (tempValue < 0)
			{
				return 0;
			}

			return (byte)(tempValue);
		}

		/// <summary>
		/// Checks the user page for any issues that may have occured.
		/// </summary>
		/// <param name="userPage">The user page.</param>
		/// <returns>true on valid checksum, if false then read the user page again.</returns>
		private static bool CheckUserPage(byte[] userPage)
		{
			if (userPage[22] != 0x0045 || userPage[23] != 0x54 || userPage[24] != 0x49)
			{
				return false;
			}

			byte checksum = 0;
			for (int i = 0; i < 31; i++)
			{
				checksum ^= userPage[i];
			}

			if (userPage[31] != checksum)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Makes the printable title out of the value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The printed title.</returns>
		private static string MakePrintableTitle(string value)
		{
			StringBuilder sb = new StringBuilder();

			// Characters other than letters, digits, space and underscore are dropped without
			// ending the title; the first NUL ends it. "Fridge 2" followed by NUL padding gives
			// "Fridge 2".
			foreach (var c in value.Where(c => char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '\0'))
			{
				if (c == '\0')
				{
					break;
				}

				sb.Append(c);
			}

			return sb.ToString().Trim(new char[] { ' ', '\0' });
		}

		/// <summary>
		/// Temperatures to C.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="loggerType">Type of the logger.</param>
		/// <returns>The temperature.</returns>
		private static ThermaDataLoggerTemperature TemperatureToC(byte value, LoggerType loggerType)
		{
			if (loggerType.Code == 0x19)
			{
				// 0.5oC increments between -20oC and +107.5oC range
				return new ThermaDataLoggerTemperature(((decimal)value * (decimal)0.5) - 20, TemperatureIsIn.DegreesC);
			}
			
			// This reverses CToTemperature: 130 is 25 °C here, and 90 is 25 °C for type 0x19.
			return new ThermaDataLoggerTemperature(((decimal)value * (decimal)0.5) - 40, TemperatureIsIn.DegreesC);
		}

		/// <summary>
		/// Gets the logger information.
		/// </summary>
		/// <param name="hwnd">The parent window's id.</param>
		/// <param name="report">If set to <c>true</c> report errors.</param>
		/// <param name="getCurrentReadings">If set to <c>true</c> [get current readings].</param>
		/// <param name="doingFactoryReset">True if doing factory reset, otherwise false.</param>
		/// <returns>The logger information.</returns>
		private LoggerInformation GetInfo(IntPtr hwnd, bool report, bool getCurrentReadings, bool doingFactoryReset)
		{
			LoggerInformation info = new LoggerInformation();

			if (getCurrentReadings)
			{
				this.TakeReading();
			}

			byte[] buffer = new byte[32];
			if (this.ReadPage(0, ref buffer) == false)
			{
				return info;
			}

			// Read type.
			if (buffer[15] == 0x19)
			{
				info.Type = new LoggerType(0x19);
			}
			else
			{
				// Every code other than 0x19 is treated as 0xFF, which uses the -40 °C scale.
				info.Type = new LoggerType(0xFF);
			}

			// Read current date, time and interval.
			int interval;
			// Clock registers are BCD, so 0x45 reads as 45. In 12-hour mode the hour is masked to
			// its low five bits, and the bits masked off are not used.
			int seconds = CByte.BCDtoInt(buffer[0]);
			int minutes = CByte.BCDtoInt(buffer[1]);

			// Check for 12 or 24 hour clock.
			bool is12HrClock = CByte.CheckBit(buffer[2], 6);

			// Clear unwanted bits.
			int hours = CByte.BCDtoInt((byte)(buffer[2] & (is12HrClock ? 0x1F : 0x3F)));

			int day = CByte.BCDtoInt(buffer[4]);
			int month = CByte.BCDtoInt(buffer[5]);
			int year = CByte.BCDtoInt(buffer[6]);

			// Read logging interval.
			interval = buffer[13];

			// Read logging controls.
			CByte reqConf = new CByte(buffer[14]);
			bool wrappable = reqConf.Bit3;
			bool internalCalibrated = true;

			decimal dLow = TemperatureToC(buffer[11], info.Type).GetValueAs(TemperatureIsIn.DegreesC);
			decimal dHigh = TemperatureToC(buffer[12], info.Type).GetValueAs(TemperatureIsIn.DegreesC);
			decimal dLast = TemperatureToC(buffer[17], info.Type).GetValueAs(TemperatureIsIn.DegreesC);

			// Read start delay.
			ushort startDelay = (ushort)(((ushort)(buffer[19]) << 8) + buffer[18]);

			// Logger started, 0 = Stopped 
			bool started = CByte.CheckBit(buffer[20], 5);

			// High Alarm Current State
			bool highAlarmCurrentState = CByte.CheckBit(buffer[20], 3);

			// Low Alarm Latched
			bool lowAlarmLatched = CByte.CheckBit(buffer[20], 2);

			// High Alarm Latched
			bool highAlarmLatched = CByte.CheckBit(buffer[20], 1);

			// Read the log start time.
			int log2Minutes = ((buffer[21] & 0x0F) + (((buffer[21] & 0xF0) >> 4) & 0x0F) * 10);
			int log2Hours = ((buffer[22] & 0x0F) + (((buffer[22] & 0xF0) >> 4) & 0x0F) * 10);
			int log2Day = ((buffer[23] & 0x0F) + (((buffer[23] & 0xF0) >> 4) & 0x0F) * 10);
			int log2Month = ((buffer[24] & 0x0F) + (((buffer[24] & 0xF0) >> 4) & 0x0F) * 10);
			int log2Year = ((buffer[25] & 0x0F) + (((buffer[25] & 0xF0) >> 4) & 0x0F) * 10);

			// Registers 26–28 hold the reading count as 24 bits, least significant byte first.
			// 0x10, 0x08, 0x00 gives 0x0810 = 2064.
			uint totalReadings = buffer[28];
			totalReadings = (totalReadings << 8) + buffer[27];
			totalReadings = (totalReadings << 8) + buffer[26];

			// Read the user page.
            if (this.ReadPage(0x0040, ref buffer) == false)
            {
                return info;
            }

			// Without a valid signature and checksum the info stays unfilled. During a factory
			// reset whatever the page holds is decoded anyway.
			if (CheckUserPage(buffer) == false && doingFactoryReset == false)
			{
				return info;
			}

			string loggerTitle = LoggerMk1.MakePrintableTitle(Encoding.ASCII.GetString(buffer, 0, MaxTitleLength));
			string loggerPassword = Encoding.ASCII.GetString(buffer, MaxTitleLength, 9);
			sbyte temperatureOffset = (sbyte)buffer[25];
			LoggerExtraInfo extraInfo = LoggerExtraInfo.DecompressExtraData(new byte[] { buffer[26], buffer[27], buffer[28], buffer[29], buffer[30] });

			// A password starting with NUL is empty. Otherwise NUL padding is trimmed from both
			// ends.
			if (loggerPassword[0] == '\0')
			{
				loggerPassword = string.Empty;
			} 
			else
			{
				loggerPassword = loggerPassword.Trim(new char[] { '\0' } );
			}
			
			info.BatteryLevel = highAlarmCurrentState == true ? 5.0 : -1.0;
			info.CalPassword = loggerPassword;
			info.DateTimeInternalCalibrated = DateTime.MinValue;
			// An unwritten extra area with month or day 0 fails this test, which leaves the
			// calibration time at DateTime.MinValue.
			if (extraInfo.CalMonth >= 1 && extraInfo.CalMonth <= 12 &&
				extraInfo.CalDay >= 1 && extraInfo.CalDay <= DateTime.DaysInMonth(extraInfo.CalYear + 2000, extraInfo.CalMonth) &&
				extraInfo.CalTimeHours >= 0 && extraInfo.CalTimeHours <= 23 && 
				extraInfo.CalTimeMin >= 0 && extraInfo.CalTimeMin <= 59)
			{
				info.DateTimeInternalCalibrated = new DateTime(extraInfo.CalYear + 2000, extraInfo.CalMonth, extraInfo.CalDay, extraInfo.CalTimeHours, extraInfo.CalTimeMin, 0);
			}
			// Readings come in 0.5 °C steps, so one decimal place shows them exactly.
			info.DecimalPlaces = 1;
			info.Hr12Clock = is12HrClock;
			info.InternalAlarmsEnabled = true;
			info.InternalAlarmHighLimit = new ThermaDataLoggerTemperature(dHigh, TemperatureIsIn.DegreesC);
			info.InternalAlarmLowLimit = new ThermaDataLoggerTemperature(dLow, TemperatureIsIn.DegreesC);
			// Register 25 is a signed count of half degrees: 0xFD is -3, a trim of -1.5 °C.
			info.InternalTrim = new ThermaDataLoggerOffset(((decimal)temperatureOffset) / 2, TemperatureIsIn.DegreesC);
			info.LoggerInternalCalibrated = internalCalibrated;
			// Register 13 counts minutes, so 10 gives 600 s.
			info.LogIntervalInSeconds = interval * 60;
			try
			{
				// With no readings, or a stored start that isn't a valid date, the fixed
				// placeholder used elsewhere in this class is taken.
				info.LogStartTime = totalReadings > 0 ? new DateTime(log2Year + 2000, log2Month, log2Day, log2Hours, log2Minutes, 0) : new DateTime(2005, 1, 1, 0, 0, 0);
			}
			catch (Exception)
			{
				info.LogStartTime = new DateTime(2005, 1, 1, 0, 0, 0);
			}

			info.NumberOfHighAlarmsInternal = highAlarmLatched ? 1 : 0;
			info.NumberOfLowAlarmsInternal = lowAlarmLatched ? 1 : 0;
			info.PCinDST = extraInfo.PcDST;
			info.PCOffsetFromGMTInSeconds = extraInfo.PcGMTsec;
			try
			{
				info.RTC = new DateTime(year + 2000, month, day, hours, minutes, seconds);
			}
			catch (ArgumentOutOfRangeException)
			{
				info.RTC = new DateTime(2005, 1, 1, 0, 0, 0);
			}

			// With report set, a warning appears when the logger clock is more than an hour away
			// from the PC clock in either direction. The info is still returned filled.
			if (report == true && Math.Abs((info.RTC - DateTime.Now).TotalHours) > 1)
			{
				MessageBoxHelper.ShowMessageBox(hwnd, ThermaDataLoggerAddIn.Properties.Resources.LoggerStatusErrorText1 + "\n" + ThermaDataLoggerAddIn.Properties.Resources.LoggerStatusErrorText2 + "\n" + ThermaDataLoggerAddIn.Properties.Resources.LoggerStatusErrorText3,
					"Logger Setup Error", MessageBoxIcon.Exclamation);
			}

			info.Sensor1LastReading = new ThermaDataLoggerTemperature(dLast, TemperatureIsIn.DegreesC);
			info.CurrentReading1 = new ThermaDataLoggerTemperature(dLast, TemperatureIsIn.DegreesC);
			info.SerialNumber = "n/a";
			// Registers 18 (low) and 19 (high) hold the delay in minutes: 0x5A, 0x00 is 90
			// minutes, 5400 s.
			info.StartDelayInSeconds = startDelay * 60;

			// A non-wrapping logger with exactly 2048 readings counts as stopped even while bit 5
			// is set. A running logger with any delay left reports as waiting.
			if (started == false || (wrappable == false && totalReadings == 2048))
			{
				info.Status = LoggerStatus.Stopped;
			}
			else
			{
				info.Status = startDelay > 0 ? LoggerStatus.WaitingToStartDelayed : LoggerStatus.Logging;
			}

			info.SyncToPC = extraInfo.SyncToPC;
			// Filtering the title a second time leaves it unchanged.
			info.Title = LoggerMk1.MakePrintableTitle(loggerTitle);
			info.TotalLogReadings = (int)totalReadings;
			info.RealTotalLogReadings = (int)totalReadings;
			info.Wrappable = wrappable;
			info.IsFilled = true;

			return info;
		}

		/// <summary>
		/// Handles the DataReceived event of the port control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SerialDataReceivedEventArgs"/> instance containing the event data.</param>
		private void Port_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			this._dataReceived = true;
		}

		/// <summary>
		/// Reads the page.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <param name="buffer">The buffer.</param>
		/// <returns>True on success, false on failure.</returns>
		private bool ReadPage(short address, ref byte[] buffer)
		{
			if (buffer == null)
			{
				return false;
			}

			int bufferLength = buffer.Length + 2;
			byte[] tempBuffer = new byte[bufferLength];
			int counter = 0;

			// Start reading at the given position on the nominated page.
			this._port.RtsEnable = true;
			this._port.DtrEnable = true;
			// DataReceived is raised only once 34 bytes are waiting: the 32 data bytes plus the 2
			// CRC bytes that follow them.
			this._port.ReceivedBytesThreshold = bufferLength;
			// Cleared before the request is written, so a flag left over from an earlier reply
			// can't end the wait early.
			this._dataReceived = false;

			// The request is a command byte followed by the address, high byte first. Page 0x1020
			// goes out as 0x33, 0x10, 0x20.
			this._port.Write(new byte[] { 0x33, (byte)(address >> 8), (byte)address }, 0, 3);
			while (this._dataReceived == false && counter < 100)
			{
				counter += 1;
				Thread.Sleep(100);
			}

			// Any reply that has not arrived within 50 polls of 100 ms, about 5 s, counts as a
			// failure. On every failure path the caller's buffer keeps its previous contents.
			if (counter >= 50)
			{
				return false;
			}

			// Read the page and its CRC.
			this._port.Read(tempBuffer, 0, bufferLength);
			// The CRC covers only the 32 data bytes. Its two bytes must match the last two
			// received, in the order Crc16 returns them, before anything is copied out.
			byte[] generatedChecksum = new Crc16().ComputeChecksumBytes(tempBuffer, bufferLength - 2);
			if (generatedChecksum.Length != 2)
			{
				return false;
			}

			// We can check the CRC before copying data to our output buffer
			// as we know the length and where to find the CRC value.
			if (tempBuffer[bufferLength - 2] != generatedChecksum[0] || tempBuffer[bufferLength - 1] != generatedChecksum[1])
			{
				return false;
			}

			// CRC is good, copy the data to the result buffer.
			for (int i = 0; i < buffer.Length; i++)
			{
				buffer[i] = tempBuffer[i];
			}

			return true;
		}

		/// <summary>
		/// Takes the current reading.
		/// </summary>
		private void TakeReading()
		{
			this._dataReceived = false;

			// Request current temperature.
			this._port.Write(new byte[] { 0x55 }, 0, 1);
			// No reply is read here. GetInfo then takes the current temperature from register 17
			// of page 0.
			Thread.Sleep(100);
		}

		/// <summary>
		/// Writes the byte.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <param name="data">The data.</param>
		private void WriteByte(byte address, byte data)
		{
			// Addresses are masked to 7 bits, so only 0x00–0x7F can be reached: the page 0
			// registers and the user page at 0x40. Nothing is read back here; callers confirm a
			// write by reading the page again.
			this._port.Write(new byte[] { 0x22, (byte)(address & 0x7F), data }, 0, 3);
		}

		/// <summary>
		/// Logger extra info - to compress CalVer,  CalYear,  CalMonth,  CalDay,  CalTimeHours,  CalTimeMin,  PcGMTsec,  SyncToPC,  PcDST
		/// into 5 bytes (RFU6-RFU11)
		/// </summary>
		private struct LoggerExtraInfo
		{
			public byte CalDay;
			public byte CalMonth;
			public byte CalTimeHours;
			public byte CalTimeMin;
			public double CalVer;
			public ushort CalYear;
			public bool PcDST;
			public long PcGMTsec;
			public bool SyncToPC;

			/// <summary>
			/// Compresses the extra data.
			/// </summary>
			/// <param name="loggerExtraInfo">The logger extra info.</param>
			/// <returns>The compressed bytes.</returns>
			public static byte[] CompressExtraData(LoggerExtraInfo loggerExtraInfo)
			{

				byte[] ret = new byte[5];
				// SendSettings never sets CalVer, so it is 0 and packs as 6. Four bits allow -3 to
				// 4.5.
				byte CalVerC = (byte)((loggerExtraInfo.CalVer + 3.0) / 0.5);
				// CalYear is years after 2000, stored minus 2 in 5 bits: 24 packs as 22, and
				// DecompressExtraData adds the 2 back.
				byte CalYearC = (byte)(loggerExtraInfo.CalYear - 2);
				byte CalMonthC = loggerExtraInfo.CalMonth;
				byte CalDayC = loggerExtraInfo.CalDay;
				byte CalTimeHoursC = loggerExtraInfo.CalTimeHours;
				byte CalTimeMinC = loggerExtraInfo.CalTimeMin;
				// 14:30 is 870 minutes, 0x366.
				long calTimeMinutes = ((long)CalTimeHoursC * 60) + CalTimeMinC; // 1440 (11 bits)
				// CalTimeMinHigh3bits takes bits 8–10 (3 for 870) and CalTimeMinLow8bits bits 0–7
				// (0x66). DecompressExtraData reads them back under the same names.
				byte CalTimeMinHigh3bits = (byte)((calTimeMinutes >> 8) & 0xFF);
				byte CalTimeMinLow8bits = (byte)(calTimeMinutes & 0xFF);
				// The offset is counted in 5-minute steps plus 156: 36000 s gives 276 and -18000 s
				// gives 96. Only 9 bits are packed, so values 0–511 round-trip, covering -46800 s
				// to 106500 s.
				ulong pcGMTGt = (ulong)Math.Floor(loggerExtraInfo.PcGMTsec / 300d + 0.5) + 156; // GMT - 24hrs, GMT+12 (8 bits)
				byte PcGMTHighestBit = (byte)((pcGMTGt >> 8) & 0xFF);
				byte PcGMTLowest8bits = (byte)(pcGMTGt & 0xFF);
				byte SyncToPCC = (byte)(loggerExtraInfo.SyncToPC == true ? 1 : 0); // 1 bit 
				byte PcDSTC = (byte)(loggerExtraInfo.PcDST == true ? 1 : 0); // 1 bit 

				// The 40 bits run most significant first: CalVer 4, CalYear 5, CalMonth 4, CalDay
				// 5, minutes 11, offset 9, SyncToPC 1, PcDST 1.
				ret[0] = (byte)(((CalVerC << 4) | (CalYearC >> 1)) & 0xFF);
				ret[1] = (byte)(((CalYearC << 7) | (CalMonthC << 3) | (CalDayC >> 2)) & 0xFF);
				ret[2] = (byte)(((CalDayC << 6) | (CalTimeMinHigh3bits << 3) | (CalTimeMinLow8bits >> 5)) & 0xFF);
				ret[3] = (byte)(((CalTimeMinLow8bits << 3) | (PcGMTHighestBit << 2) | (PcGMTLowest8bits >> 6)) & 0xFF);
				ret[4] = (byte)(((PcGMTLowest8bits << 2) | (SyncToPCC << 1) | PcDSTC) & 0xFF);
				return ret;
			}

			/// <summary>
			/// Decompresses the extra data.
			/// </summary>
			/// <param name="compressedBytes">The compressed bytes.</param>
			/// <returns>The logger information of the logger extra data.</returns>
			public static LoggerExtraInfo DecompressExtraData(byte[] compressedBytes)
			{
				byte CalVer = (byte)((compressedBytes[0] & 0xF0) >> 4);
				byte CalYear = (byte)(((compressedBytes[0] & 0x0F) << 1) | ((compressedBytes[1] & 0x80) >> 7));
				byte CalMonth = (byte)((compressedBytes[1] & 0x78) >> 3); // (4 bits)
				byte CalDay = (byte)(((compressedBytes[1] & 0x07) << 2) | ((compressedBytes[2] & 0xC0) >> 6));
				byte CalTimeMinHigh3bits = (byte)((compressedBytes[2] & 0x38) >> 3);
				byte CalTimeMinLow8bits = (byte)(((compressedBytes[2] & 0x07) << 5) | ((compressedBytes[3] & 0xF8) >> 3));
				ulong calTimeMinutes = (ulong)((CalTimeMinHigh3bits << 8) | CalTimeMinLow8bits);
				byte PcGMTHighestBit = (byte)(((compressedBytes[3] & 0x04) >> 2));
				byte PcGMTLowest8bits = (byte)(((compressedBytes[3] & 0x03) << 6) | ((compressedBytes[4] & 0xFC) >> 2));
				ulong pcGMTGt = (ulong)((PcGMTHighestBit << 8) | PcGMTLowest8bits);
				bool SyncToPC = ((compressedBytes[4] & 0x02) >> 1) == 1;
				bool PcDST = (compressedBytes[4] & 0x01) == 1;

				return new LoggerExtraInfo()
				{
					CalVer = (CalVer * 0.5) - 3.0,
					CalYear = (ushort)(CalYear + 2),
					CalMonth = CalMonth,
					CalDay = CalDay,
					CalTimeHours = (byte)(calTimeMinutes / 60),
					CalTimeMin = (byte)(calTimeMinutes % 60),
					PcGMTsec = ((long)pcGMTGt - 156) * 300,
					SyncToPC = SyncToPC,
					PcDST = PcDST
				};
			}
		}
		#endregion
	}
}
