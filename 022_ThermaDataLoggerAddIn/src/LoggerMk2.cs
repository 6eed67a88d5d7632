/*
 * Drives a second-generation ThermaData logger over a serial port: it reads the logger's status
 * block, downloads logged samples, writes settings and sends start, stop and reset commands. Each
 * exchange opens a fresh port through SendCommand, sends a one-letter command with an optional
 * payload and closes the port again. GetSettings or GetStatus must run first, because they fill
 * _loggerInfo, which GetData, SendExistingSettings, SendFactorySettings and SendUserDefaults all
 * rely on. GetData decodes one block of samples per input into _readings, undoing the logger's
 * circular buffer when it has wrapped. Progress during a download reaches DataReceived through
 * Port_GProgress, which reads getDataStage.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Linq;
using System.Net;

using System.Windows.Forms;

using MSDataSource.AddInViews;
using Microsoft.Win32;
using PSTaskDialog;

using DataViewerPipelineCommon;

using TORLANOR.ThermaDataLogger;
using TORLANOR.ThermaDataLogger.Support;
using ThermaDataLoggerAddIn.Properties;

namespace ThermaDataLoggerAddIn
{
    /// <summary>
    /// ILogger implementation for the MK II protocol; numeric fields in its binary blocks are
    /// big-endian, temperatures are tenths of a degree and times are seconds from a fixed epoch
    /// shared by DateTimeToArray and GetDateTime.
    /// </summary>
    public class LoggerMk2 : ILogger
    {
        /// <summary>
        /// Tells Port_GProgress which input's download is running, so it can place the progress in
        /// the first or second half of the bar.
        /// </summary>
        internal enum GetDataStage
        {
            Default,
            Input1BeingProcessed,
            Input2BeingProcessed
        };

        private readonly string _portName;
        private readonly ReadingFormat _readingFormat;
        /// <summary>
        /// Downloaded samples from both inputs, filled by GetDataCommon and exposed through
        /// Readings.
        /// </summary>
        private readonly System.Collections.Generic.List<IHistoricReading> _readings;

        /// <summary>
        /// Set by GetDataCommon before each "G" transfer and read by Port_GProgress while that
        /// transfer reports progress.
        /// </summary>
        private GetDataStage getDataStage = GetDataStage.Default;
        /// <summary>
        /// Snapshot of the logger's state from the last successful GetInfo, or an empty instance
        /// whose IsFilled is false until then.
        /// </summary>
        private LoggerInformation _loggerInfo;
        /// <summary>
        /// Result flag shared by both SendCommand overloads and Port_TimedOut; each SendCommand
        /// call sets it to true before it starts.
        /// </summary>
        private bool _result;

		public LoggerMk2(string portName, ReadingFormat readingFormat)
		{
		    _portName = portName;
            _readingFormat = readingFormat;
            _loggerInfo = new LoggerInformation();
            _readings = new List<IHistoricReading>();
		}

		#region Public Methods

        /// <summary>
        /// Probes the logger with a "Q" command and treats any reply of at least one byte as a
        /// responsive device on the port.
        /// </summary>
        public bool CheckPort()
        {
            byte[] buffer2;
            bool result = SendCommand("Q", new byte[0], 1, out buffer2);
            if (result)
            {
                if ((buffer2 != null) && (buffer2.Length > 0) )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

	    public bool ClosePort()
        {
            return true;
        }

        /// <summary>
        /// Downloads the samples of one input with "G" and appends them to _readings, each stamped
        /// with LogStartTime plus its index times the log interval. Each sample is two bytes, high
        /// byte first, in tenths, and becomes a HistoricReading on channel Input - 1, so input 1 is
        /// channel 0 and input 2 is channel 1.
        /// </summary>
        private bool GetDataCommon(GetDataStage stage,  byte Input)
        {
            // Must be set before SendCommand starts the transfer, because progress events fire
            // during it.
            getDataStage = stage;

            byte[] buffer2;
            bool result = SendCommand("G", new byte[] { Input }, 1, out buffer2);
            if (result)
            {
                if (buffer2 == null)
                {
                    return false;
                }
                // When more readings were taken than the logger holds, the buffer has wrapped and
                // its oldest sample sits at TotalLogReadings modulo Capacity.
                if (_loggerInfo.TotalLogReadings > _loggerInfo.Type.Capacity)
                {
                    // adjust the start time to compensate for the fact that we have overwritten the oldest data
                    if (Input == 1)
                        _loggerInfo.LogStartTime += new TimeSpan(0, 0, (_loggerInfo.TotalLogReadings - _loggerInfo.Type.Capacity) * _loggerInfo.LogIntervalInSeconds);

                    // it is a circular queue - calculate the offset into the queue data
                    // and then transfer the data in an appropriate order
                    int index = 0;
                    // Example: with Capacity 100 and 250 readings, the start time is moved forward
                    // by 150 intervals and offset is 50. Samples from byte 100 onward are emitted
                    // first, then bytes 0 to 99, giving chronological order.
                    int offset = _loggerInfo.TotalLogReadings % _loggerInfo.Type.Capacity;
                    for (int valueCtr = offset * 2; valueCtr < buffer2.Length; valueCtr += 2)
                    {
                        // Builds a signed 16-bit value from the high byte and then the low byte;
                        // the cast keeps readings below zero negative.
                        short value = buffer2[valueCtr];
                        value = (short) ((value << 8) + buffer2[valueCtr + 1]);
                        ThermaDataLoggerTemperature tdlt = PostImportConvert(Input, _loggerInfo, value);
                        DateTime dt = _loggerInfo.LogStartTime.AddSeconds(_loggerInfo.LogIntervalInSeconds * index);

                        _readings.Add(new HistoricReading(Input - 1, tdlt.GetValueAs(TemperatureIsIn.DegreesC), dt));
                        // increment index for next reading
                        index++;
                    }
                    // Second pass: the samples stored before the wrap point are the newest, so
                    // they follow on with a continuing index.
                    for (int valueCtr = 0; valueCtr < offset * 2; valueCtr += 2)
                    {
                        short value = buffer2[valueCtr];
                        value = (short) ((value << 8) + buffer2[valueCtr + 1]);
                        ThermaDataLoggerTemperature tdlt = PostImportConvert(Input, _loggerInfo, value);
                        DateTime dt = _loggerInfo.LogStartTime.AddSeconds(_loggerInfo.LogIntervalInSeconds * index);

                        _readings.Add(new HistoricReading(Input - 1, tdlt.GetValueAs(TemperatureIsIn.DegreesC), dt));
                        // increment index for next reading
                        index++;
                    }
                }
                else
                {
                    // Unwrapped buffer: sample n is at bytes 2n and 2n+1, and its time is n
                    // intervals after LogStartTime.
                    for (int valueCtr = 0; valueCtr < buffer2.Length; valueCtr += 2)
                    {
                        short value = buffer2[valueCtr];
                        value = (short) ((value << 8) + buffer2[valueCtr + 1]);
                        ThermaDataLoggerTemperature tdlt = PostImportConvert(Input, _loggerInfo, value);
                        DateTime dt = _loggerInfo.LogStartTime.AddSeconds(_loggerInfo.LogIntervalInSeconds * valueCtr / 2);

                        _readings.Add(new HistoricReading(Input - 1, tdlt.GetValueAs(TemperatureIsIn.DegreesC), dt));
                    }
                }
                return true;
            }
            return false;
        }

		/// <summary>
		/// Requires _loggerInfo from GetSettings or GetStatus; downloads each input whose type is
		/// set and known, then builds LogAdditionalInfo from the held settings. Alarm limits, trims
		/// and calibration times are keyed 0 for the internal input and 1 for the external,
		/// matching the reading channels.
		/// </summary>
		public bool GetData(IntPtr hwnd)
		{
			// A logger with no readings is reported to the user and nothing is downloaded.
			if (_loggerInfo.TotalLogReadings == 0)
			{
				MessageBoxHelper.ShowMessageBox(hwnd, "The ThermaData Logger contains no sample data.", "No Log Data", MessageBoxIcon.Warning);
				return false;
			}

		    if ((_loggerInfo.Type.Input1 != default(InputType)) && (_loggerInfo.Type.Input1 != InputType.Unknown))
		    {
                GetDataCommon(GetDataStage.Input1BeingProcessed, 1);
            }

            if ((_loggerInfo.Type.Input2 != default(InputType)) && (_loggerInfo.Type.Input2 != InputType.Unknown))
            {
                GetDataCommon(GetDataStage.Input2BeingProcessed, 2);
            }

            LogAdditionalInfo = new LogAdditionalInformation();
            LogAdditionalInfo.LoggerSerialNumber = _loggerInfo.SerialNumber;
            LogAdditionalInfo.AcquisitionTime = DateTime.Now;
            LogAdditionalInfo.HighLimits = new SerializableConcurrentDictionary<int, decimal>();
            LogAdditionalInfo.HighLimits.TryAdd(0, _loggerInfo.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC));
            LogAdditionalInfo.HighLimits.TryAdd(1, _loggerInfo.ExternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC));
            LogAdditionalInfo.LowLimits = new SerializableConcurrentDictionary<int, decimal>();
            LogAdditionalInfo.LowLimits.TryAdd(0, _loggerInfo.InternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC));
            LogAdditionalInfo.LowLimits.TryAdd(1,_loggerInfo.ExternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC));
            LogAdditionalInfo.LoggerInternalClockAtAcquisition = _loggerInfo.RTC;
            // TemperatureUnits comes from bit 7 of the flag byte in GetInfo; when set, the logger
            // recorded in Fahrenheit.
            LogAdditionalInfo.LogAcquiredByDeviceIn = _loggerInfo.TemperatureUnits ?
                LogAdditionalInformationAcquiredIn.LogAcquiredInFarenheit
            : LogAdditionalInformationAcquiredIn.LogAcquiredInCelsius;
            LogAdditionalInfo.LoggerType = Properties.Resources.ThermaDataLoggerText + " " + _loggerInfo.Type.Model;
            LogAdditionalInfo.readingTrims.TryAdd(0, _loggerInfo.InternalTrim.GetValueAs(TemperatureIsIn.DegreesC));
            LogAdditionalInfo.readingTrims.TryAdd(1,_loggerInfo.ExternalTrim.GetValueAs(TemperatureIsIn.DegreesC));
            LogAdditionalInfo.readingTrimsSetAt.TryAdd(0,_loggerInfo.DateTimeInternalCalibrated);
            LogAdditionalInfo.readingTrimsSetAt.TryAdd(1,_loggerInfo.DateTimeExternalCalibrated);

            return true;
		}

	    /// <summary>
	    /// Turns one raw sample in tenths into a typed value: it picks the trim and input type for
	    /// input 1 or 2, tags temperature inputs as °C or °F from the logger's unit flag, caps
	    /// humidity at 100, and adds the trim. Example: a raw humidity value of 1050 gives 105.0,
	    /// which is capped to 100.0 %RH before the trim is added.
	    /// </summary>
	    private static ThermaDataLoggerTemperature PostImportConvert(int inputNo, LoggerInformation li, short rawValue)
	    {
	        var degC = TemperatureToC(rawValue);
	        var trim = new ThermaDataLoggerOffset(0.0M, TemperatureIsIn.DegreesC);
	        // Input numbers other than 1 or 2 keep a zero trim and the Unknown type, which falls
	        // into the default branch.
	        var inputType = InputType.Unknown;
            if (inputNo == 1)
            {
                trim = li.InternalTrim;
                inputType = li.Type.Input1;
            }
            if (inputNo == 2)
    	    {
                trim = li.ExternalTrim;
                inputType = li.Type.Input2;
            }
            switch (inputType)
            {
                case InputType.ThermaDataLoggerInput:
                case InputType.Temperature:
                case InputType.RemoteTemperature:
                case InputType.HumidityTemperature:
                case InputType.MetalTemperature:
                {
                    if (!li.TemperatureUnits)
                    {
                        return new ThermaDataLoggerTemperature(degC, TemperatureIsIn.DegreesC) + trim;
                    }
                    return new ThermaDataLoggerTemperature(degC, TemperatureIsIn.DegreesF) + trim;
                }
                case InputType.Humidity:
                {
                    if (degC > 100.0M)
                    {
                        degC = 100.0M;
                    }
                    return new ThermaDataLoggerTemperature(degC, TemperatureIsIn.RelativeHumidity) + trim;
                }
                default:
                    return new ThermaDataLoggerTemperature(degC, TemperatureIsIn.Unknown) + trim;
            }
        }

		/// <summary>
		/// Reads the logger status and, when it arrives, stores it as _loggerInfo; returns false
		/// when no valid status block came back.
		/// </summary>
		public bool GetSettings(IntPtr hwnd)
		{
			LoggerInformation loggerInfo = GetInfo(hwnd, false);
			if (loggerInfo.IsFilled)
			{
				_loggerInfo = loggerInfo;
				// If the logger is still logging, the user is asked whether it should continue,
				// with No as the default. The stop action is handed to the message helper to run.
				if (_loggerInfo.Status == LoggerStatus.Logging)
				{
                    // Sends "T" (stop); on reply 8 it re-reads the status so _loggerInfo reflects
                    // the stopped logger before the confirmation appears.
                    var processStopRequired = new Action(() =>
                    {
						byte[] buffer1;
						bool result = SendCommand("T", new byte[0], 1, out buffer1);
						if (result)
						{
                            if (buffer1 == null)
                            {
                                return;
                            }
                            if (buffer1.Length > 0)
							{
								switch (buffer1[0])
								{
								case 1: // Not initialised
								case 2: // no log data
								case 3: // no sampling data
									break;
								case 4:
									MessageBoxHelper.ShowMessageBox(hwnd, "The logger is already stopped.", Resources.AddInName + " Stop", MessageBoxIcon.Information);
									break;
								case 8:
									_loggerInfo = GetInfo(hwnd, false);
									MessageBoxHelper.ShowMessageBox(hwnd, Resources.AddInName + " stopped OK.", "Stop The DataLogger", MessageBoxIcon.Information);
									break;
								}
							}
						}
					});
					MessageBoxHelper.ShowMessageBox(hwnd, "The " + Resources.AddInName + " is still active.\nWould you like it to continue?",
						"Continue logging?", processStopRequired, MessageBoxIcon.Warning, MessageBoxButtons.YesNo, DialogResult.No);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the status, with live readings if asked, and checks the requested settings against
		/// the connected logger. Temperature-type inputs get their internal alarm limits clamped to
		/// the logger type's defaults, with a note listing the changes. Other inputs must match the
		/// logger's sensor types exactly.
		/// </summary>
		public bool GetStatus(IntPtr hwnd, LoggerSettings settings, bool getCurrentReadings, bool ignored,
		    bool doingFactoryReset)
		{
			LoggerInformation loggerInfo = GetInfo(hwnd, getCurrentReadings);

            if (loggerInfo.IsFilled)
            {
                if (settings != null)
                {
                    // Only the internal (sensor 1) limits are checked in this branch; the settings
                    // object is changed in place, so the caller sees the clamped values.
                    if (settings.Type.Input1 == InputType.ThermaDataLoggerInput
                        || settings.Type.Input1 == InputType.Temperature
                        || settings.Type.Input1 == InputType.MetalTemperature
                        || settings.Type.Input1 == InputType.HumidityTemperature
                        || settings.Type.Input1 == InputType.RemoteTemperature)
                    {

                        var changesMade = false;
                        var messageText = new StringBuilder();

                        messageText.AppendLine("The settings that were chosen could not be set on a MKII Logger.");
                        messageText.AppendLine("The following changes have been made to enable this to happen:");

                        // Example: if the requested high limit is above the type's
                        // DefaultInternalHighLimit, the limit is replaced by that default and a
                        // line naming both values is added to the message.
                        if (settings.InternalAlarmHighLimit > loggerInfo.Type.DefaultInternalHighLimit)
                        {
                            changesMade = true;
                            messageText.Append("- The Sensor 1 High Limit was set to ");
                            messageText.Append(loggerInfo.Type.DefaultInternalHighLimit.Value
                                .ToString(CultureInfo.InvariantCulture));
                            messageText.Append(" because the value ");
                            messageText.Append(settings.InternalAlarmHighLimit.Value
                                .ToString(CultureInfo.InvariantCulture));
                            messageText.AppendLine(" is not valid;");

                            settings.InternalAlarmHighLimit = loggerInfo.Type.DefaultInternalHighLimit;
                        }

                        if (settings.InternalAlarmLowLimit < loggerInfo.Type.DefaultInternalLowLimit)
                        {
                            changesMade = true;
                            messageText.Append("- The Sensor 1 Low Limit was set to ");
                            messageText.Append(loggerInfo.Type.DefaultInternalLowLimit.Value
                                .ToString(CultureInfo.InvariantCulture));
                            messageText.Append(" because the value ");
                            messageText.Append(settings.InternalAlarmLowLimit.Value
                                .ToString(CultureInfo.InvariantCulture));
                            messageText.AppendLine(" is not valid;");

                            settings.InternalAlarmLowLimit = loggerInfo.Type.DefaultInternalLowLimit;
                        }

                        // This note is always appended, but the message is shown only when at
                        // least one limit was changed.
                        messageText.Append("Note: The application Default Settings have NOT been changed.");


                        if (changesMade)
                        {
                            MessageBoxHelper.ShowMessageBox(hwnd, messageText.ToString(),
                                "Initialise Logger", MessageBoxIcon.Information);
                        }

                    }
                    else if (loggerInfo.Type.Input1 != settings.Type.Input1 || loggerInfo.Type.Input2 != settings.Type.Input2)
                    {
                        // On a sensor mismatch the held info is marked not filled, so later calls
                        // that check IsFilled return false. The method still returns true and the
                        // newly read status is not stored.
                        MessageBoxHelper.ShowMessageBox(hwnd,
						    "The sensors of the logger you are trying to initialise are not compatible with the application you have selected.",
						    "Initialise Logger", MessageBoxIcon.Hand);
					    _loggerInfo.IsFilled = false;
					    return true;
                    }
                }
                _loggerInfo = loggerInfo;
                return true;
			}
			return false;
		}

        /// <summary>
        /// Sends "R" with the first three characters of the serial number, each cast to a byte; a
        /// serial shorter than three characters is refused before anything is sent. Success is a
        /// reply byte of 8.
        /// </summary>
        public bool Reset(string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber) || (serialNumber.Length < 3))
            {
                return false;
            }
            var payload = new byte[] { (byte)serialNumber[0], (byte)serialNumber[1], (byte)serialNumber[2] };
            byte[] buffer2;
            var result = SendCommand("R", payload, 1, out buffer2);
            if (result)
            {
                if (buffer2 == null)
                {
                    return false;
                }
                if (buffer2.Length > 0)
                {
                    return buffer2[0] == 8;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the held logger state back unchanged; it does nothing and returns false until a
        /// status read has filled _loggerInfo.
        /// </summary>
        public bool SendExistingSettings()
        {
            return (_loggerInfo.IsFilled)
              && (SendSettings(_loggerInfo));
        }

        /// <summary>
        /// Starts from the held state, replaces the user-settable fields with the factory defaults
        /// for this logger type, clears the calibration password and sets the clock to now. With
        /// resetTrim, both trims go to zero, are marked calibrated now, and the log start time is
        /// put back to the protocol epoch.
        /// </summary>
        public bool SendFactorySettings(bool resetTrim)
        {
            if (_loggerInfo.IsFilled)
            {
                var defaults = LoggerSettings.GetFactoryDefaults(_loggerInfo.Type.Code);
                var settingsToSend = _loggerInfo;
                // only settable values from LoggerSettings class
                settingsToSend.Title = defaults.Title;
                settingsToSend.SyncToPC = defaults.SyncToPC;
                settingsToSend.InternalAlarmsEnabled = defaults.InternalAlarmsEnabled;
                settingsToSend.InternalAlarmHighLimit = defaults.InternalAlarmHighLimit;
                settingsToSend.InternalAlarmLowLimit = defaults.InternalAlarmLowLimit;
                settingsToSend.ExternalAlarmsEnabled = defaults.ExternalAlarmsEnabled;
                settingsToSend.ExternalAlarmHighLimit = defaults.ExternalAlarmHighLimit;
                settingsToSend.ExternalAlarmLowLimit = defaults.ExternalAlarmLowLimit;
                settingsToSend.Wrappable = defaults.Wrappable;
                settingsToSend.LogIntervalInSeconds = defaults.LogIntervalInSeconds;
                settingsToSend.StartDelayInSeconds = defaults.StartDelayInSeconds;
                settingsToSend.CalPassword = string.Empty;
                settingsToSend.RTC = DateTime.Now;
                if (resetTrim)
                {
                    var calDateTime = DateTime.Now;
                    settingsToSend.InternalTrim = new ThermaDataLoggerOffset(decimal.Zero, TemperatureIsIn.DegreesC);
                    settingsToSend.DateTimeInternalCalibrated = calDateTime;
                    settingsToSend.ExternalTrim = new ThermaDataLoggerOffset(decimal.Zero, TemperatureIsIn.DegreesC);
                    settingsToSend.DateTimeExternalCalibrated = calDateTime;
                    settingsToSend.LoggerExternalCalibrated = true;
                    settingsToSend.LoggerInternalCalibrated = true;
                    settingsToSend.LogStartTime = new DateTime(2005, 1, 1);
                }

                return SendSettings(settingsToSend);
            }
            return false;
        }

        /// <summary>
        /// Copies the user-settable values from a LoggerSettings onto the held logger state and
        /// sends the result through the LoggerInformation overload.
        /// </summary>
        public bool SendSettings(IntPtr hwnd, LoggerSettings settingsToSend)
        {
            var loggerInformation = _loggerInfo;
            loggerInformation.Title = settingsToSend.Title;
            loggerInformation.Type = settingsToSend.Type;
            loggerInformation.SyncToPC = settingsToSend.SyncToPC;
            loggerInformation.RTC = settingsToSend.RTC;
            loggerInformation.Wrappable = settingsToSend.Wrappable;

            loggerInformation.InternalAlarmHighLimit = settingsToSend.InternalAlarmHighLimit;
            loggerInformation.InternalAlarmLowLimit = settingsToSend.InternalAlarmLowLimit;
            loggerInformation.InternalAlarmsEnabled = settingsToSend.InternalAlarmsEnabled;

            loggerInformation.ExternalAlarmHighLimit = settingsToSend.ExternalAlarmHighLimit;
            loggerInformation.ExternalAlarmLowLimit = settingsToSend.ExternalAlarmLowLimit;
            loggerInformation.ExternalAlarmsEnabled = settingsToSend.ExternalAlarmsEnabled;

            loggerInformation.LogIntervalInSeconds = settingsToSend.LogIntervalInSeconds;
            loggerInformation.StartDelayInSeconds = settingsToSend.StartDelayInSeconds;

            // When syncing to the PC, stores the local UTC offset in seconds; for example, UTC+1
            // gives 3600, which is later written into bytes 59 to 62 of the settings block.
            if (settingsToSend.SyncToPC)
            {
                loggerInformation.PCOffsetFromGMTInSeconds =
                    (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;
            }

            return SendSettings(loggerInformation);
        }

	    /// <summary>
	    /// Sets the clock with "E", then writes an 81-byte settings block with "I"; if the clock
	    /// command fails, the block is not sent. Layout: 0–31 title, 32 flags, 33–34 entry count,
	    /// 35–38 reset time, 39–40 interval, 41–44 internal limits, 45 internal trim, 46–49 its
	    /// calibration time, 50–58 the same fields for the external input, 59–62 GMT offset, 63–66
	    /// start delay, 67–75 password, 76–79 zero, 80 more flags.
	    /// </summary>
	    public bool SendSettings(LoggerInformation settingsToSend)
		{
			// Seconds from the epoch to the new clock value; on a little-endian host, Reverse puts
			// the most significant byte first, as the logger expects.
			byte[] rtcBytesToSend = BitConverter.GetBytes((int)(settingsToSend.RTC - new DateTime(2005, 1, 1)).TotalSeconds).Reverse().ToArray();
		    var result = SendCommand("E", rtcBytesToSend);
			if (!result)
			{
				return false;
			}
			var buffer = new byte[81];
			var text = new char[32];
			if (!string.IsNullOrEmpty(settingsToSend.Title))
			{
				// Titles longer than 32 characters are cut off; unused positions stay NUL. Each
				// character is cast to a byte, so only its low 8 bits are kept.
				for (int i = 0; i < text.Length && i < settingsToSend.Title.Length; i++)
				{
					text[i] = settingsToSend.Title[i];
				}
			}
			for (int i = 0; i < text.Length; i++)
			{
				buffer[i] = (byte)text[i];
			}

			var afh = new CByte();
			afh.Bit0 = settingsToSend.Wrappable;
			afh.Bit1 = settingsToSend.Hr12Clock;
			afh.Bit2 = settingsToSend.PCinDST;
			afh.Bit3 = settingsToSend.SyncToPC;
			afh.Bit4 = settingsToSend.LoggerExternalCalibrated;
			afh.Bit5 = settingsToSend.LoggerInternalCalibrated;
			afh.Bit6 = false;	// unused
			// The units bit follows this add-in's reading format, not the logger's current flag,
			// and all limits and trims below are converted into those same units.
			afh.Bit7 = _readingFormat.UnitsAsEnum == UnitsType.Farenheit;
			buffer[32] = afh.Value;

			Int16ToArray(settingsToSend.NumberOfEntries, buffer, 33);
			// allow time for reset value

			DateTimeToArray(new DateTime(2005, 1, 1), buffer, 35);
			Int16ToArray(settingsToSend.LogIntervalInSeconds, buffer, 39);

			decimal internalHighLimit = (decimal)137.2;
			if (settingsToSend.InternalAlarmHighLimit != null)
			{
				internalHighLimit = settingsToSend.InternalAlarmHighLimit.GetValueAs(GetTemperatureUnitsToSet(_readingFormat));
			}
			decimal internalLowLimit = (decimal)-20.0;
			if (settingsToSend.InternalAlarmLowLimit != null)
			{
				internalLowLimit = settingsToSend.InternalAlarmLowLimit.GetValueAs(GetTemperatureUnitsToSet(_readingFormat));
			}
		    // Disabled alarms are written as limits of ±400. GetInfo treats limits at or beyond
		    // ±300 as disabled, so the state survives a read back.
		    if (!settingsToSend.InternalAlarmsEnabled)
		    {
		        internalHighLimit = 400.0M;
		        internalLowLimit = -400.0M;
            }
			// Limits are stored as signed tenths in two bytes, high byte first; for example, 137.2
			// becomes 1372, written as 0x05 and 0x5C.
			CToArray(internalHighLimit, buffer, 41);
			CToArray(internalLowLimit, buffer, 43);

			// The trim travels as one signed byte of tenths: -1.5 becomes -15, which the byte cast
			// stores as 241, and GetInfo reads it back through sbyte as -15, that is -1.5.
			var trimInTenths = settingsToSend.InternalTrim.GetValueAs(GetTemperatureUnitsToSet(_readingFormat)) * 10.0M;
			buffer[45] = (byte)(int)trimInTenths;
			DateTimeToArray(settingsToSend.DateTimeInternalCalibrated, buffer, 46);

			decimal externalHighLimit = (decimal)137.2;
			if (settingsToSend.ExternalAlarmHighLimit != null)
			{
				externalHighLimit = settingsToSend.ExternalAlarmHighLimit.GetValueAs(GetTemperatureUnitsToSet(_readingFormat));
			}
			decimal externalLowLimit = (decimal)-20.0;
			if (settingsToSend.ExternalAlarmLowLimit != null)
			{
				externalLowLimit = settingsToSend.ExternalAlarmLowLimit.GetValueAs(GetTemperatureUnitsToSet(_readingFormat));
			}
            if (!settingsToSend.ExternalAlarmsEnabled)
            {
                externalHighLimit = 400.0M;
                externalLowLimit = -400.0M;
            }
            CToArray(externalHighLimit, buffer, 50);
			CToArray(externalLowLimit, buffer, 52);

			trimInTenths = settingsToSend.ExternalTrim.GetValueAs(GetTemperatureUnitsToSet(_readingFormat)) * 10.0M;
			buffer[54] = (byte)(int)trimInTenths;
			DateTimeToArray(settingsToSend.DateTimeExternalCalibrated, buffer, 55);

			Int32ToArray((int)settingsToSend.PCOffsetFromGMTInSeconds, buffer, 59);

			// allow time for max value
			if (settingsToSend.StartDelayInSeconds > 86339)
			{
				Int32ToArray(86339, buffer, 63);
			}
			else
			{
				Int32ToArray(settingsToSend.StartDelayInSeconds, buffer, 63);
			}

			var charBuffer = new char[9];
			if (!string.IsNullOrEmpty(settingsToSend.CalPassword))
			{
				// Up to nine password characters are copied, each truncated to one byte; the rest
				// of the field stays zero.
				for (int i = 0; i < charBuffer.Length && i < settingsToSend.CalPassword.Length; i++)
				{
					charBuffer[i] = settingsToSend.CalPassword[i];
				}
			}
			for (int i = 0; i < charBuffer.Length; i++)
			{
				buffer[67 + i] = (byte)charBuffer[i];
			}

			buffer[76] = 0;
			buffer[77] = 0;
			buffer[78] = 0;
			buffer[79] = 0;
		    // Packs the input-specialisation bits, the LED inhibit and the latching-alarm flag in
		    // the reverse order of how GetInfo unpacks byte 103 of the status block.
		    var zcmServer = new CByte();
		    zcmServer.Bit0 = settingsToSend.Input2SpeciaslisationLSB;
		    zcmServer.Bit1 = settingsToSend.Input2Speciaslisation;
		    zcmServer.Bit2 = settingsToSend.Input2SpeciaslisationMSB;
		    zcmServer.Bit3 = settingsToSend.Input1SpeciaslisationLSB;
		    zcmServer.Bit4 = settingsToSend.Input1Speciaslisation;
		    zcmServer.Bit5 = settingsToSend.Input1SpeciaslisationMSB;
		    zcmServer.Bit6 = settingsToSend.InhibitLED;
		    zcmServer.Bit7 = settingsToSend.LatchingAlarms;
            buffer[80] = zcmServer.Value;
            result = SendCommand("I", buffer);
			if (!result)
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// Maps the add-in's display units to the units that limits and trims are converted into
        /// before sending; NotApplicable is treated as Celsius.
        /// </summary>
        private TemperatureIsIn GetTemperatureUnitsToSet(ReadingFormat readingFormat)
        {
            switch (readingFormat.UnitsAsEnum)
            {
                case UnitsType.NotApplicable:
                case UnitsType.Celcius:
                    return TemperatureIsIn.DegreesC;
                case UnitsType.Farenheit:
                    return TemperatureIsIn.DegreesF;
                default:
                    return TemperatureIsIn.Unknown;
            }
        }

        /// <summary>
        /// Looks under the user's logger-defaults registry key for a subkey named after this
        /// logger's type code. If that subkey parses into settings, they are sent with the clock
        /// set to now. Otherwise factory settings are sent without resetting the trims.
        /// </summary>
        public bool SendUserDefaults(IntPtr hwnd)
        {
            if (_loggerInfo.IsFilled)
            {
                using (var preSettings = Registry.CurrentUser.OpenSubKey(Resources.RegistrySubKey_LoggerDefaults, true))
                {
                    if (preSettings != null)
                    {
                        string[] typeDefaultKeys = preSettings.GetSubKeyNames();
                        foreach (string typeDefaultKey in typeDefaultKeys)
                        {
                            if (typeDefaultKey == _loggerInfo.Type.Code.ToString())
                            {
                                using (var keyToOpen = preSettings.OpenSubKey(typeDefaultKey))
                                {
                                    if (keyToOpen != null)
                                    {
                                        var loggerSettings = new LoggerSettings();
                                        if (DefaultSettings.GetSettingFromRegistry(keyToOpen, ref loggerSettings))
                                        {
                                            loggerSettings.RTC = DateTime.Now;
                                            return SendSettings(hwnd, loggerSettings);
                                        }
                                    }
                                    // Once the matching subkey has been tried, the search stops
                                    // even if reading it failed, and the factory-settings fallback
                                    // below runs.
                                    break;
                                }
                            }
                        }
                    }
                }
                return SendFactorySettings(false);
            }
            return false;
        }

		/// <summary>
		/// Sends "S"; reply 8 means started, 1 and 4 show the user why it could not start, and any
		/// other reply, no reply or a failed exchange returns false.
		/// </summary>
		public bool Start(IntPtr hwnd)
		{
			byte[] buffer1;
			bool result = SendCommand("S", new byte[0], 1, out buffer1);
			if (result && buffer1 == null)
		    {
		        return false;
		    }
		    if (result && buffer1.Length > 0)
			{
				switch (buffer1[0])
				{
					case 2:
					case 3:
						break;
					case 1:
						MessageBoxHelper.ShowMessageBox(hwnd, "The " + Resources.AddInName + " must receive a 'stop' instruction\nbefore it can be started.",
							"Stop before restart", MessageBoxIcon.Warning);
						break;
					case 4:
						MessageBoxHelper.ShowMessageBox(hwnd, "The " + Resources.AddInName + " must be reinitialised before it can be started.",
							"Reinitialise before start", MessageBoxIcon.Information);
						break;
					case 8:
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sends "T"; reply 8 means stopped, and reply 4 tells the user the logger was already
		/// stopped, which still returns false.
		/// </summary>
		public bool Stop(IntPtr hwnd)
		{
			byte[] buffer1;
			bool result = SendCommand("T", new byte[0], 1, out buffer1);
			if (result && buffer1 == null)
			{
			    return false;
			}
            if (result && buffer1.Length > 0)
			{
				switch (buffer1[0])
				{
					case 2:
					case 3:
					case 1:
						break;
					case 4:
						MessageBoxHelper.ShowMessageBox(hwnd, "The logger is already stopped.", Resources.AddInName + " Stop", MessageBoxIcon.Information);
						break;
					case 8:
						return true;
				}
			}
			return false;
		}

		#endregion

		#region Private Methods

        /// <summary>
        /// Raises DataReceived with the download percentage computed by Port_GProgress.
        /// </summary>
        protected virtual void OnDataReceived(DataReceivedEventArgs e)
        {
            if (DataReceived != null)
            {
                DataReceived(this, e);
            }
        }

		/// <summary>
		/// Writes a value as signed tenths, rounded, in two bytes high byte first; it is skipped if
		/// the two bytes would not fit in the array.
		/// </summary>
		private static void CToArray(decimal temperatureInC, byte[] array, int index)
		{
			if ((index + 1) < array.Length)
			{
				short num = (short)Math.Round(temperatureInC * 10M, 0);
				array[index] = (byte)(num >> 8);
				array[index + 1] = (byte)num;
			}
		}

		/// <summary>
		/// Encodes a time as whole seconds since the protocol epoch in four big-endian bytes.
		/// </summary>
		private static void DateTimeToArray(DateTime value, byte[] array, int index)
		{
			Int32ToArray((int)(value - new DateTime(2005, 1, 1)).TotalSeconds, array, index);
		}

		/// <summary>
		/// Reads four big-endian bytes as seconds since the epoch; if the four bytes do not fit in
		/// the array, it returns DateTime.MinValue.
		/// </summary>
		private static DateTime GetDateTime(IList<byte> array, int index)
		{
			if ((index + 3) >= array.Count)
			{
				return DateTime.MinValue;
			}
			// Reverses the bytes so that BitConverter, on a little-endian host, reads the
			// big-endian field correctly.
			var buffer = new byte[] {array[index + 3], array[index + 2], array[index + 1], array[index]};
			return new DateTime(2005, 1, 1).AddSeconds(BitConverter.ToInt32(buffer, 0));
		}

		/// <summary>
		/// Reads a big-endian signed 16-bit value, or 0 when the two bytes do not fit in the array.
		/// </summary>
		private static short GetInt16(IList<byte> array, int index)
		{
			if ((index + 1) >= array.Count)
			{
				return 0;
			}
			var buffer = new byte[] { array[index + 1], array[index] };
			return BitConverter.ToInt16(buffer, 0);
		}

		/// <summary>
		/// Reads a big-endian signed 32-bit value, or 0 when the four bytes do not fit in the
		/// array.
		/// </summary>
		private static int GetInt32(IList<byte> array, int index)
		{
			if ((index + 3) >= array.Count)
			{
				return 0;
			}
			var buffer = new byte[] { array[index + 3], array[index + 2], array[index + 1], array[index] };
			return BitConverter.ToInt32(buffer, 0);
		}

		/// <summary>
		/// Writes the low 16 bits of value high byte first; the write is skipped if it would run
		/// past the array.
		/// </summary>
		private static void Int16ToArray(int value, byte[] array, int index)
		{
			if ((index + 1) < array.Length)
			{
				array[index] = (byte)(value >> 8);
				array[index + 1] = (byte)value;
			}
		}

		/// <summary>
		/// Writes value as four big-endian bytes, or nothing if they would not fit.
		/// </summary>
		private static void Int32ToArray(int value, byte[] array, int index)
		{
			if ((index + 3) < array.Length)
			{
				array[index] = (byte)(value >> 24);
				array[index + 1] = (byte)(value >> 16);
				array[index + 2] = (byte)(value >> 8);
				array[index + 3] = (byte)value;
			}
		}

		/// <summary>
		/// Keeps only letters, digits, spaces, underscores and NUL, stops at the first NUL, and
		/// trims spaces. Example: "Fr!dge 1\0xx" gives "Frdge 1".
		/// </summary>
		private static string MakePrintableTitle(string value)
		{
			var builder = new StringBuilder();
            foreach (char c in value.Where(c => Char.IsLetterOrDigit(c) || (c == ' ') || (c == '_') || (c == '\0')))
            {
                if (c == '\0')
                {
                    break;
                }

                builder.Append(c);
            }
            return builder.ToString().Trim( new[] { ' ', '\0' });
		}

		/// <summary>
		/// Converts a raw value in tenths to a decimal with one place, for example 215 to 21.5 and
		/// -35 to -3.5.
		/// </summary>
		private static decimal TemperatureToC(short value)
		{
			return(value / 10.0M);
		}

		/// <summary>
		/// Sends "M" and decodes the 118-byte status block into a new LoggerInformation; IsFilled
		/// is set only when the full block arrived and was not all zeros. With getCurrentReadings,
		/// it also fetches live values with "C" and "D" for each input the logger type defines.
		/// </summary>
		private LoggerInformation GetInfo(IntPtr hwnd, bool getCurrentReadings)
		{
			var loggerInformation = new LoggerInformation();
			byte[] buffer1;
		    if (SendCommand("M", new byte[0], 118, out buffer1))
		    {
		        if (buffer1 == null)
		        {
		            return loggerInformation;
		        }
		        if (buffer1.Length != 118)
		        {
		            return loggerInformation;
		        }
		        if (buffer1.All(b => b == 0))
		        {
		            return loggerInformation;
		        }
		        // Fields are parsed at fixed offsets: clock at 0, four alarm counters at 4–11, a
		        // 9-byte serial at 12, battery at 22 in half units, a 32-byte title at 23 and the
		        // flag byte at 55.
		        loggerInformation.RTC = GetDateTime(buffer1, 0);
		        loggerInformation.NumberOfHighAlarmsInternal = GetInt16(buffer1, 4);
		        loggerInformation.NumberOfLowAlarmsInternal = GetInt16(buffer1, 6);
		        loggerInformation.NumberOfHighAlarmsExternal = GetInt16(buffer1, 8);
		        loggerInformation.NumberOfLowAlarmsExternal = GetInt16(buffer1, 10);
		        loggerInformation.SerialNumber = Encoding.ASCII.GetString(buffer1, 12, 9).TrimEnd('\0');
		        loggerInformation.BatteryLevel = (buffer1[22]/2.0);
		        loggerInformation.Title = MakePrintableTitle(Encoding.ASCII.GetString(buffer1, 23, 32).TrimEnd('\0'));

		        var afh = new CByte(buffer1[55]);
		        loggerInformation.TemperatureScale = afh.Bit7;
		        loggerInformation.TemperatureUnits = afh.Bit7;
		        loggerInformation.LoggerInternalCalibrated = afh.Bit5;
		        loggerInformation.LoggerExternalCalibrated = afh.Bit4;
		        loggerInformation.SyncToPC = afh.Bit3;
		        loggerInformation.PCinDST = afh.Bit2;
		        loggerInformation.Hr12Clock = afh.Bit1;
		        loggerInformation.Wrappable = afh.Bit0;

		        // This 16-bit count is replaced below by the 32-bit count at offset 114.
		        loggerInformation.TotalLogReadings = GetInt16(buffer1, 56);
		        loggerInformation.LogStartTime = GetDateTime(buffer1, 58);
		        loggerInformation.LogIntervalInSeconds = GetInt16(buffer1, 62);

		        var inputUnits1 = (afh.Bit7 ? TemperatureIsIn.DegreesF : TemperatureIsIn.DegreesC);
		        // When the type byte at offset 109 is 148 or 20, the input-1 limits, trim and last
		        // reading are tagged as relative humidity instead of a temperature scale.
		        if (buffer1[109] == 148 || buffer1[109] == 20)
		        {
		            inputUnits1 = TemperatureIsIn.RelativeHumidity;
		        }
		        loggerInformation.InternalAlarmHighLimit = new ThermaDataLoggerTemperature(TemperatureToC(GetInt16(buffer1, 64)), inputUnits1);
		        loggerInformation.InternalAlarmLowLimit = new ThermaDataLoggerTemperature(TemperatureToC(GetInt16(buffer1, 66)), inputUnits1);
		        // Trims are single signed bytes of tenths, so the sbyte cast keeps negative
		        // offsets negative.
		        loggerInformation.InternalTrim = new ThermaDataLoggerOffset(TemperatureToC((sbyte) buffer1[68]), inputUnits1);
		        loggerInformation.DateTimeInternalCalibrated = GetDateTime(buffer1, 69);
		        loggerInformation.ExternalAlarmHighLimit = new ThermaDataLoggerTemperature(TemperatureToC(GetInt16(buffer1, 73)), afh.Bit7 ? TemperatureIsIn.DegreesF : TemperatureIsIn.DegreesC);
		        loggerInformation.ExternalAlarmLowLimit = new ThermaDataLoggerTemperature(TemperatureToC(GetInt16(buffer1, 75)), (afh.Bit7 ? TemperatureIsIn.DegreesF : TemperatureIsIn.DegreesC));
		        loggerInformation.ExternalTrim = new ThermaDataLoggerOffset(TemperatureToC((sbyte) buffer1[77]), (afh.Bit7 ? TemperatureIsIn.DegreesF : TemperatureIsIn.DegreesC));
		        loggerInformation.DateTimeExternalCalibrated = GetDateTime(buffer1, 78);

		        loggerInformation.PCOffsetFromGMTInSeconds = GetInt32(buffer1, 82);
		        loggerInformation.StartDelayInSeconds = GetInt32(buffer1, 86);
		        loggerInformation.CalPassword = Encoding.ASCII.GetString(buffer1, 90, 9).TrimEnd('\0');

		        loggerInformation.Sensor1Delay = 0;
		        loggerInformation.Sensor2Delay = 0;
		        loggerInformation.TotalSensor1Delay = 0;
		        loggerInformation.TotalSensor2Delay = 0;

		        var zcm = new CByte(buffer1[103]);
		        loggerInformation.LatchingAlarms = zcm.Bit7;
		        loggerInformation.InhibitLED = zcm.Bit6;

		        loggerInformation.Input1SpeciaslisationMSB = zcm.Bit5;
		        loggerInformation.Input1Speciaslisation = zcm.Bit4;
		        loggerInformation.Input1SpeciaslisationLSB = zcm.Bit3;
		        loggerInformation.Input2SpeciaslisationMSB = zcm.Bit2;
		        loggerInformation.Input2Speciaslisation = zcm.Bit1;
		        loggerInformation.Input2SpeciaslisationLSB = zcm.Bit0;

		        loggerInformation.Sensor1LastReading = new ThermaDataLoggerTemperature(TemperatureToC(GetInt16(buffer1, 104)), inputUnits1);
		        loggerInformation.Sensor2LastReading = new ThermaDataLoggerTemperature(TemperatureToC(GetInt16(buffer1, 106)), (afh.Bit7 ? TemperatureIsIn.DegreesF : TemperatureIsIn.DegreesC));

		        loggerInformation.Status = (LoggerStatus) buffer1[108];
		        loggerInformation.Type = new LoggerType(buffer1[109]);
		        // Alarms count as enabled unless both limits lie at or beyond ±300; this mirrors
		        // the ±400 that SendSettings writes for disabled alarms.
		        loggerInformation.InternalAlarmsEnabled = !((loggerInformation.InternalAlarmHighLimit.Value >= 300.0M) && ((loggerInformation.InternalAlarmLowLimit.Value <= -300.0M)));
		        loggerInformation.ExternalAlarmsEnabled = !((loggerInformation.ExternalAlarmHighLimit.Value >= 300.0M) && ((loggerInformation.ExternalAlarmLowLimit.Value <= -300.0M)));
		        // Reads the 32-bit reading count at offset 114 and converts it from network
		        // (big-endian) byte order; this value replaces the 16-bit count read earlier.
		        loggerInformation.TotalLogReadings = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer1, 114));
                loggerInformation.IsFilled = true;
		    }
		    // Each live reading is fetched only for an input whose type is set and known, and only
		    // when that exchange returns data. An input-1 humidity type is tagged %RH.
		    if (getCurrentReadings && loggerInformation.IsFilled)
			{
				byte[] buffer2;
				if (loggerInformation.Type.Input1 != default(InputType) && loggerInformation.Type.Input1 != InputType.Unknown 
                    && SendCommand("C", new byte[0], 2, out buffer2) && buffer2 != null)
				{
				    var inputUnits = loggerInformation.TemperatureUnits ? TemperatureIsIn.DegreesF : TemperatureIsIn.DegreesC;
				    if (loggerInformation.Type.Input1 == InputType.Humidity)
				    {
				        inputUnits = TemperatureIsIn.RelativeHumidity;
				    }
				    loggerInformation.CurrentReading1 = new ThermaDataLoggerTemperature(TemperatureToC(GetInt16(buffer2, 0)), inputUnits);
				}
				byte[] buffer3;
				if ((loggerInformation.Type.Input2 != default(InputType)) && loggerInformation.Type.Input2 != InputType.Unknown 
                    && SendCommand("D", new byte[0], 2, out buffer3) && buffer3 != null)
				{
					loggerInformation.CurrentReading2 = new ThermaDataLoggerTemperature(TemperatureToC(GetInt16(buffer3, 0)), loggerInformation.TemperatureUnits ? TemperatureIsIn.DegreesF : TemperatureIsIn.DegreesC);
				}
			}
			return loggerInformation;
		}

        /// <summary>
        /// Turns the port's progress for one input into an overall percentage. With two inputs, the
        /// maximum is doubled and input 2 is offset by 50. Example: maximum 200, position 100 and
        /// two inputs give 25 % while input 1 downloads and 75 % during input 2.
        /// </summary>
        private void Port_GProgress(object sender, GProgressEventArgs e)
        {
            int max = e.maximum;
            if (_loggerInfo.Type.Input2 != default(InputType) && _loggerInfo.Type.Input2 != InputType.Unknown)
            {
                max *= 2;
            }
            if (max != 0)
            {
                int percent = (int)((e.position * 100d) / max);

                if (getDataStage == GetDataStage.Input2BeingProcessed)
                {
                    percent += 50;
                }

                this.OnDataReceived(new DataReceivedEventArgs(percent));
            }
        }

        /// <summary>
        /// Clears the shared result so the SendCommand overload that subscribed this handler
        /// reports failure when the port times out.
        /// </summary>
        private void Port_TimedOut(object sender, EventArgs e)
        {
            _result = false;
        }

        /// <summary>
        /// Opens a new port at 19200 baud, 8 data bits, no parity and one stop bit, sends the
        /// command and waits for bytesToReceive bytes. Progress is wired up only for "G". Returns
        /// false if the port did not open or an exception occurred; the error text is then shown in
        /// a message box and response stays null.
        /// </summary>
        private bool SendCommand(string command, byte[] payload, int bytesToReceive, out byte[] response)
        {
            response = null;

            _result = true;
            //Create Instance of com port and open
            //if all ok, perform com using mkIIComms
            //close port

            using (TORLANOR.ThermaDataLogger.MKIICommsSupport port = new TORLANOR.ThermaDataLogger.MKIICommsSupport(_portName, 19200, Parity.None, 8, StopBits.One))
            {
                try
                {
                    port.Open();
                    if (port.IsOpen)
                    {
                        if (command == "G")
                        {
                            port.GProgress += Port_GProgress;
                        }

                        response = port.SendCommandEx(command, payload, bytesToReceive);

                        // Unsubscribes so the handler is not left attached to the port after the
                        // transfer.
                        if (command == "G")
                        {
                            port.GProgress -= Port_GProgress;
                        }
                    }
                    else
                    {
                        _result = false;
                    }


                }
                catch (Exception e)
                {
                    _result = false;
                    System.Windows.MessageBox.Show(e.Message);
                }
                finally
                {
                    // Closes the port whether the exchange succeeded or threw, so the next command
                    // can open it again.
                    if (port.IsOpen)
                    {
                        port.Close();
                    }
                }
            }

            return _result;
		}

        /// <summary>
        /// Send-only overload used for "E" and "I": it expects no reply bytes and subscribes
        /// Port_TimedOut so a timeout clears the result. Exceptions are written to the console
        /// instead of being shown to the user.
        /// </summary>
        private bool SendCommand(string command, byte[] payload)
        {
            _result = true;
            //Create Instance of com port and open
            //if all ok, perform com using mkIIComms
            //close port

            using (TORLANOR.ThermaDataLogger.MKIICommsSupport port = new TORLANOR.ThermaDataLogger.MKIICommsSupport(_portName, 19200, Parity.None, 8, StopBits.One))
            {
                try
                {
                    port.TimedOut += Port_TimedOut;
                    port.Open();

                    var response = port.SendCommandEx(command, payload, 0);
                }
                catch (Exception ex)
                {
                    _result = false;
                    Console.WriteLine(ex.Message);
                    Console.WriteLine("Error opening serial port");
                }
                finally
                {
                    port.TimedOut -= Port_TimedOut;
                    if (port.IsOpen)
                    {
                        port.Close();
                    }
                }
            }
            return _result;
		}

		#endregion

        #region ILogger Members

        /// <summary>
        /// occurs when log data is received through GetData() call
        /// </summary>
        public event EventHandler DataReceived;

        #endregion

        #region ILogger Properties

        /// <summary>
        /// The logger state from the last successful status read, as stored by GetSettings or
        /// GetStatus.
        /// </summary>
        public LoggerInformation Info
        {
            get { return _loggerInfo; }
        }

        public bool IsPortOpen
        {
            get { return false; }
        }

        /// <summary>
        /// Set by GetData once samples have been downloaded; it stays null until GetData gets past
        /// its no-data check.
        /// </summary>
        public LogAdditionalInformation LogAdditionalInfo { get; set; }

        public string PortName
        {
            get { return _portName; }
        }

        /// <summary>
        /// populated when GetData is called
        /// </summary>
        public IList<IHistoricReading> Readings
        {
            get { return _readings; }
        }

        public ReadingFormat ReadingFormat
        {
            get { return _readingFormat; }
        }
         /// <summary>
        /// the probe (logger) ID - unique per logger per port
        /// </summary>
        public int ProbeID { get; set; }

        /// <summary>
        /// the type of the probe/logger created by DeviceManager
        /// </summary>
        public int ProbeTypeID { get; set; }
        #endregion

        #region ILogger Methods


        public bool OpenPort()
        {
            return true;
        }
        #endregion
    }
}
