/*
 * Shows a live status report for a connected logger. A thread-pool timer asks the instrument for
 * sensor, configuration and logger information every 1.5 seconds. The packet handlers store each
 * reply in the shared support object, and the logger-information reply queues a rebuild of the
 * report text on the UI thread. The rebuild formats temperatures in the user's chosen units,
 * durations in words, and dates in a layout read from the registry. It enables Open PDF and
 * Download Now only for a stopped logger that holds more than one reading. Dispose stops polling,
 * unsubscribes the handlers and disposes the connection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TORLANOR.StainlessSteelPro.Common.JotServices;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using Microsoft.Win32;
using MSDataSource.AddInViews;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// Owns the instrument connection and the polling timer for as long as it is open, and gives
    /// both up in Dispose.
    /// </summary>
    internal class StatusDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Printed on the Firmware version line as four parts; when null, the line is printed with
        /// an empty value.
        /// </summary>
        private readonly Version _clFirmwareVersion;
        /// <summary>
        /// UnitsAsEnum picks °C or °F for every temperature formatter; any other units value makes
        /// them return an empty string.
        /// </summary>
        private readonly IMSReadingFormat2 _readingFormat;
        /// <summary>
        /// Latest packet of each kind: the three packet handlers write it and StatusDialog_Load
        /// reads all three when it rebuilds, so every packet must have arrived at least once before
        /// a rebuild.
        /// </summary>
        private readonly GetStatusSupportObject _sso;
        /// <summary>
        /// Used by the timer to send requests and raise packet events; the dialog disposes it in
        /// Dispose, so callers must not use it after the dialog is gone.
        /// </summary>
        private readonly ConnectedStainlessSteelProLogger instrumentConnection;
        /// <summary>
        /// A System.Threading timer, so Timer1_Tick2 runs on a thread-pool thread and not on the UI
        /// thread.
        /// </summary>
        private System.Threading.Timer timer1;
        /// <summary>
        /// Set to true only by Download Now just before the dialog closes, so the caller can read
        /// it after the dialog returns.
        /// </summary>
        public bool DoDownload=false;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton readingTrimInfo;
        private DevExpress.XtraEditors.SimpleButton InternalTimeInfo;
        private DevExpress.XtraEditors.LabelControl label1;
        private System.Windows.Forms.RichTextBox statusText;
        private TORLANOR.ThermaDataStudio.Loggers.BatteryMeter.WinFormsBatteryMeter batteryMeter;
        private DevExpress.XtraEditors.SimpleButton DownloadNowButton;
        private DevExpress.XtraEditors.SimpleButton OpenPDFButton;
        private DevExpress.XtraEditors.SimpleButton CopyToClipboardButton;


        public StatusDialog(GetStatusSupportObject sso, IMSReadingFormat2 readingFormatX, Version clFirmwareVersion, ConnectedStainlessSteelProLogger instrumentConnection)
        {
            // The first poll runs after 1500 ms and then every 1500 ms until the timer is stopped
            // or disposed.
            this.timer1 = new System.Threading.Timer(this.Timer1_Tick2,this, 1500, 1500);
            _sso = sso;
            _readingFormat = readingFormatX;
            _clFirmwareVersion = clFirmwareVersion;
            this.instrumentConnection = instrumentConnection;
            // These three subscriptions are removed in Dispose before the connection itself is
            // disposed.
            this.instrumentConnection.InstrumentConfigurationPacketReceived += this.InstrumentConnection_InstrumentConfigurationPacketReceived;
            this.instrumentConnection.InstrumentSensorInformationReceived += this.InstrumentConnection_InstrumentSensorInformationReceived;
            this.instrumentConnection.InstrumentLoggerInformaionReceived += this.InstrumentConnection_InstrumentLoggerInformaionReceived;

            // Wires Load to StatusDialog_Load, so a report is also built from the contents of _sso
            // when the dialog first loads.
            InitializeComponent();
        }

        private void InstrumentConnection_InstrumentLoggerInformaionReceived(object sender, InstrumentLoggerInformationPacket e)
        {
            this._sso.LoggerInformation = e;
            // Only logger information triggers a rebuild. Sensor and configuration packets just
            // update _sso and appear at the next rebuild. Each poll requests logger information
            // last. The rebuild is queued onto the dialog's UI thread.
            try
            {
                // If the dialog has already been disposed, the ObjectDisposedException is
                // swallowed and no rebuild is queued.
                BeginInvoke(new Action(() => StatusDialog_Load(this, new EventArgs())));
            }
            catch (ObjectDisposedException)
            {

            }
        }

        /// <summary>
        /// Only stores the packet; it shows up at the next rebuild.
        /// </summary>
        private void InstrumentConnection_InstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            this._sso.SensorInformation = e;
        }

        private void InstrumentConnection_InstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            this._sso.ConfigurationInformation = e;
        }

        /// <summary>
        /// The timer is disposed and set to null first, so no further ticks send requests, and the
        /// timer1?.Change calls in Timer1_Tick2 skip a disposed timer. The handlers are then
        /// removed so that late packets cannot queue rebuilds. This teardown runs whether or not
        /// disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(timer1 != null)
            {
                timer1.Dispose();
                timer1 = null;
            }
            instrumentConnection.InstrumentLoggerInformaionReceived -= this.InstrumentConnection_InstrumentLoggerInformaionReceived;
            this.instrumentConnection.InstrumentConfigurationPacketReceived -= this.InstrumentConnection_InstrumentConfigurationPacketReceived;
            this.instrumentConnection.InstrumentSensorInformationReceived -= this.InstrumentConnection_InstrumentSensorInformationReceived;
            this.instrumentConnection.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// True when the sensor configuration has the DataInF flag, meaning the temperatures in the
        /// packets are in °F. The formatters use it to decide which way to convert. It reads
        /// SensorInformation, so it needs a sensor packet to be present.
        /// </summary>
        private bool PacketsHasDataInF  => _sso.SensorInformation.SensorConfiguration.HasFlag(SensorConfig.DataInF);


        /// <summary>
        /// Runs on Load and after every logger-information packet. It sets the battery meter,
        /// builds the whole report into one string, and then swaps it into statusText in a single
        /// step.
        /// </summary>
        private void StatusDialog_Load(object sender, EventArgs e)
        {
            batteryMeter.Value = _sso.ConfigurationInformation.BatteryLevelPercentage.Value;

            var stringBuilder = new StringBuilder();

            // More than one reading gives the full statistics. Zero or one reading falls to the
            // else branch, where every statistic is n/a.
            if (_sso.ConfigurationInformation.NumberOfReadingsInMemory > 1)
            {
                // Durations count the intervals between readings, not the readings themselves.
                // Example: 10 readings with 4 in alarm gives numberOfReadings 9, readingsInAlarm 4
                // and readingsNotInAlarm 5.
                uint numberOfReadings = _sso.ConfigurationInformation.NumberOfReadingsInMemory;
                uint readingsInAlarm = _sso.SensorInformation.HighAlarmCount + _sso.SensorInformation.LowAlarmCount;
                // Inside this branch the count is already above 1, so the decrement always happens
                // here.
                if (numberOfReadings > 1)
                {
                    --numberOfReadings;
                }
                // When every reading is in alarm, the alarm count is also reduced by one so the
                // subtraction stays at zero. Example: 10 readings all in alarm gives 9 - 9 = 0,
                // not 9 - 10.
                if (_sso.ConfigurationInformation.NumberOfReadingsInMemory == readingsInAlarm)
                {
                    --readingsInAlarm;
                }
                uint readingsNotInAlarm = numberOfReadings - readingsInAlarm;
                stringBuilder.AppendLine("Instrument Name:\t\t" + _sso.ConfigurationInformation.InstrumentName);
                stringBuilder.AppendLine("Instrument Serial:\t\t" + _sso.ConfigurationInformation.SerialNumber.ToStringWithPrefix());

                if (_clFirmwareVersion != null)
                {
                    stringBuilder.AppendLine("Firmware version:\t\t" +
                                             _clFirmwareVersion.ToString(4));
                }
                else
                {
                    stringBuilder.AppendLine("Firmware version:\t\t");
                }

                stringBuilder.AppendLine("Earliest Reading:\t\t" + MakePrintable(_sso.ConfigurationInformation.FirstReading));
                stringBuilder.AppendLine("Latest Reading:\t\t" + MakePrintable(_sso.ConfigurationInformation.LastReading));
                // Start mode, manual delay and absolute start time are all formatted by
                // MakePrintableForStatus.
                stringBuilder.AppendLine("Start Condition:\t\t" + MakePrintableForStatus(_sso.LoggerInformation.Start_Mode,
                                                                    _sso.LoggerInformation.Delay,
                                                                    _sso.LoggerInformation.StartAtTime));
                stringBuilder.AppendLine("Recording Interval:\t" + MakePrintable(_sso.LoggerInformation.RecordingInterval));
                // Limits go through the LimitTemperature overload, which prints "Disabled" for a
                // disabled limit before it looks at units.
                stringBuilder.AppendLine("High Limit:\t\t" + MakePrintable(_sso.SensorInformation.SensorHighLimit, PacketsHasDataInF));
                stringBuilder.AppendLine("Low Limit:\t\t" + MakePrintable(_sso.SensorInformation.SensorLowLimit, PacketsHasDataInF));
                stringBuilder.AppendLine(string.Empty);
                stringBuilder.AppendLine("Status:\t\t\t" +
                                         MakePrintableLoggingState(_sso.ConfigurationInformation.LoggingStatus));
                // Total time is the interval multiplied by the readings minus one. Example: 10
                // readings at a 300 s interval gives 2700 s, printed as "45 Minutes ".
                stringBuilder.AppendLine("Total Time Logging:\t" +
                                         MakePrintable(
                                             TimeSpan.FromSeconds(_sso.LoggerInformation.RecordingInterval.TotalSeconds *
                                                                  numberOfReadings)));
                // Prints the raw count from the packet, not the decremented value used for
                // durations.
                stringBuilder.AppendLine("Readings:\t\t" + _sso.ConfigurationInformation.NumberOfReadingsInMemory.ToString());


                // With both limits disabled no reading can be in alarm, so a dash is printed
                // instead of a count.
                if (_sso.SensorInformation.SensorHighLimit.RepresentsDisabledLimit &&
                    _sso.SensorInformation.SensorLowLimit.RepresentsDisabledLimit)
                {
                    stringBuilder.AppendLine("Readings In Alarm:\t-");
                }
                else
                {
                    stringBuilder.AppendLine("Readings In Alarm:\t\t" +
                                            (_sso.SensorInformation.HighAlarmCount +
                                            _sso.SensorInformation.LowAlarmCount).ToString());
                }

                stringBuilder.AppendLine("Max Temperature:\t\t" + MakePrintable(_sso.SensorInformation.MaxReading));
                // Only the average passes the DataInF flag; max and min use a one-argument
                // overload.
                stringBuilder.AppendLine("Average Temperature:\t" + MakePrintable(_sso.SensorInformation.AverageReading, PacketsHasDataInF));
                stringBuilder.AppendLine("Min Temperature:\t\t" + MakePrintable(_sso.SensorInformation.MinReading));

                if (_sso.SensorInformation.SensorHighLimit.RepresentsDisabledLimit &&
                    _sso.SensorInformation.SensorLowLimit.RepresentsDisabledLimit)
                {
                    stringBuilder.AppendLine("Total time in Alarm:\t-");
                    stringBuilder.AppendLine("Total time out of Alarm:\t-");
                }
                else
                {
                    // Uses the possibly reduced alarm count, so in-alarm plus out-of-alarm time
                    // equals Total Time Logging.
                    stringBuilder.AppendLine("Total time in Alarm:\t" +
                                            MakePrintable(TimeSpan.FromSeconds(_sso.LoggerInformation.RecordingInterval.TotalSeconds * readingsInAlarm)));
                    stringBuilder.AppendLine("Total time out of Alarm:\t" +
                                            MakePrintable(TimeSpan.FromSeconds(_sso.LoggerInformation.RecordingInterval.TotalSeconds * readingsNotInAlarm)));
                }

                // The PDF and download actions are offered only when the logger reports Stopped;
                // every other state, and every case with one reading or fewer, disables them.
                if (_sso.ConfigurationInformation.LoggingStatus == InstrumentLoggingStatus.Stopped)
                {
                    OpenPDFButton.Enabled = true;
                    DownloadNowButton.Enabled = true;
                }
                else
                {
                    OpenPDFButton.Enabled = false;
                    DownloadNowButton.Enabled = false;
                }
            }
            else
            {
                OpenPDFButton.Enabled = false;
                DownloadNowButton.Enabled = false;
                stringBuilder.AppendLine("Instrument Name:\t\t" + _sso.ConfigurationInformation.InstrumentName);
                stringBuilder.AppendLine("Instrument Serial:\t\t" + _sso.ConfigurationInformation.SerialNumber.ToStringWithPrefix());

                if (_clFirmwareVersion != null)
                {
                    stringBuilder.AppendLine("Firmware version:\t\t" +
                                             _clFirmwareVersion.ToString(4));
                }
                else
                {
                    stringBuilder.AppendLine("Firmware version:\t\t");
                }
                stringBuilder.AppendLine("Earliest Reading:\t\tn/a");
                stringBuilder.AppendLine("Latest Reading:\t\tn/a");
                stringBuilder.AppendLine("Start Condition:\t\t" + MakePrintableForStatus(_sso.LoggerInformation.Start_Mode,
                                                                       _sso.LoggerInformation.Delay,
                                                                       _sso.LoggerInformation.StartAtTime));
                stringBuilder.AppendLine("Recording Interval:\t\t" + MakePrintable(_sso.LoggerInformation.RecordingInterval));
                stringBuilder.AppendLine("High Limit:\t\t" + MakePrintable(_sso.SensorInformation.SensorHighLimit, PacketsHasDataInF));
                stringBuilder.AppendLine("Low Limit:\t\t\t" + MakePrintable(_sso.SensorInformation.SensorLowLimit, PacketsHasDataInF));
                stringBuilder.AppendLine(string.Empty);
                stringBuilder.AppendLine("Status:\t\t\t" + MakePrintableLoggingState(_sso.ConfigurationInformation.LoggingStatus));
                stringBuilder.AppendLine("Total Time Logging:\t\tn/a");
                stringBuilder.AppendLine("Readings:\t\t0");
                stringBuilder.AppendLine("Readings In Alarm:\t\tn/a");
                stringBuilder.AppendLine("Max Temperature:\t\tn/a");
                stringBuilder.AppendLine("Average Temperature:\tn/a");
                stringBuilder.AppendLine("Min Temperature:\t\tn/a");
                stringBuilder.AppendLine("Total time in Alarm:\t\tn/a");
                stringBuilder.AppendLine("Total time out of Alarm:\tn/a");
            }


            // Clears ReadOnly while the control is updated and restores it afterwards. Tab stops
            // at 500, 550 and 600 pixels are set on the selected text before the new report
            // replaces it. If the dialog has been disposed, the exception is swallowed.
            try
            {
                statusText.Invoke(new Action(() =>
                {
                    statusText.ReadOnly = false;
                    statusText.Select(0, statusText.TextLength);
                    statusText.SelectionTabs = new int[] { 500, 550, 600 };
                    statusText.Text = stringBuilder.ToString();
                    statusText.ReadOnly = true;
                }));
            }
            catch (ObjectDisposedException)
            {

            }


        }

        /// <summary>
        /// Maps the logging status to its display label. Invalid and any unlisted value give an
        /// empty string, which leaves the Status line blank.
        /// </summary>
        private string MakePrintableLoggingState(InstrumentLoggingStatus loggingStatus)
        {
            switch (loggingStatus)
            {
                case InstrumentLoggingStatus.Logging:
                    return "Logging";
                case InstrumentLoggingStatus.NeedsConfiguring:
                    return "Needs Configuring";
                case InstrumentLoggingStatus.ReadyWaitingForStartCommand:
                    return "Ready (Waiting for Start Command)";
                case InstrumentLoggingStatus.ReadyWaitingForCondition:
                    return "Ready (Waiting for condition)";
                case InstrumentLoggingStatus.ReadingInStartDelay:
                    return "Reading (in start delay)";
                case InstrumentLoggingStatus.Stopped:
                    return "Stopped";
                case InstrumentLoggingStatus.Invalid:
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// ManualWithDelay prints the delay with TimeSpan.ToString, for example "Manual Start
        /// (00:30:00)", rather than the worded form. AbsoluteTimeAndDate uses the date formatter,
        /// and any unlisted mode prints "Immediately".
        /// </summary>
        private string MakePrintableForStatus(StartModeEnum start_Mode, TimeSpan delay, UtcDateTimeOrNotSpecified startTime)
        {
            string status = "";
            switch (start_Mode)
            {
                case StartModeEnum.Immediate:
                    status = "Immediately";
                    break;
                case StartModeEnum.ManualWithDelay:
                    status = "Manual Start (" + delay.ToString() + ")";
                    break;
                case StartModeEnum.RisingTemp:
                    status = "Rising Temperature";
                    break;
                case StartModeEnum.FallingTemp:
                    status = "Falling Temperature";
                    break;
                case StartModeEnum.AbsoluteTimeAndDate:
                    status = "At " + MakePrintable(startTime);
                    break;
                default:
                    status = "Immediately";
                    break;

            }
            return status;
        }

        /// <summary>
        /// Trim values are converted with the 1.8 factor alone and no 32 offset. Example: 1.8
        /// stored in °F shows as "1.0 °C", and 1.0 stored in °C shows as "1.8 °F".
        /// </summary>
        private string MakePrintable(ThermaDataLiteTrim value)
        {
            switch (_readingFormat.UnitsAsEnum)
            {
                case UnitsType.celcius:
                    return PacketsHasDataInF ? (value.Reading / 1.8m).ToString("F1") + " °C" : value.Reading.ToString("F1") + " °C";
                case UnitsType.fahrenheit:
                    return PacketsHasDataInF ? value.Reading.ToString("F1") + " °F" : (value.Reading * 1.8m).ToString("F1") + " °F";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the unit carried in the reading itself rather than the DataInF flag. Example: 212
        /// in Fahrenheit shows as (212 - 32) / 1.8 = "100.0 °C", and 100 in Celsius shows as "212.0
        /// °F".
        /// </summary>
        private string MakePrintable(SavedReading value)
        {
            switch (_readingFormat.UnitsAsEnum)
            {
                case UnitsType.celcius:
                    return (value.Units != SavedReading.UnitsEnum.Fahrenheit) ? value.Reading.ToString("F1") + " °C" : ((value.Reading - 32.0m) / 1.8m).ToString("F1") + " °C";
                case UnitsType.fahrenheit:
                    return (value.Units != SavedReading.UnitsEnum.Fahrenheit) ? ((value.Reading * 1.8m) + 32.0m).ToString("F1") + " °F" : value.Reading.ToString("F1") + " °F";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the full conversion with the 32 offset. Example: a 5.0 limit stored in °C, shown in
        /// °F, becomes 5 × 1.8 + 32 = "41.0 °F".
        /// </summary>
        private string MakePrintable(LimitTemperature value, bool packetDataIsInF)
        {
            if (value.RepresentsDisabledLimit)
            {
                return "Disabled";
            }
            switch (_readingFormat.UnitsAsEnum)
            {
                case UnitsType.celcius:
                    return !packetDataIsInF ? value.Reading.ToString("F1") + " °C" : ((value.Reading - 32.0m) / 1.8m).ToString("F1") + " °C";
                case UnitsType.fahrenheit:
                    return !packetDataIsInF ? ((value.Reading * 1.8m) + 32.0m).ToString("F1") + " °F" : value.Reading.ToString("F1") + " °F";
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Same conversion as the limit overload, but with no disabled check.
        /// </summary>
        private string MakePrintable(Temperature value, bool packetDataIsInF)
        {
            switch (_readingFormat.UnitsAsEnum)
            {
                case UnitsType.celcius:
                    return !packetDataIsInF ? value.Reading.ToString("F1") + " °C" : ((value.Reading - 32.0m) / 1.8m).ToString("F1") + " °C";
                case UnitsType.fahrenheit:
                    return !packetDataIsInF ? ((value.Reading * 1.8m) + 32.0m).ToString("F1") + " °F" : value.Reading.ToString("F1") + " °F";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Zero gives "none". Otherwise only the non-zero day, hour, minute and second parts are
        /// printed, each with a singular or plural word and a trailing space, and milliseconds are
        /// dropped. Example: 3661 s gives "1 Hour 1 Minute 1 Second ". A span under one second, or
        /// a negative span, whose parts are all negative, gives an empty string.
        /// </summary>
        private string MakePrintable(TimeSpan delay)
        {
            if( delay == TimeSpan.Zero)
            {
                return "none";
            }
            var stringBuilder = new StringBuilder();
            if (delay.Days > 0)
            {
                stringBuilder.Append(delay.Days.ToString());
                stringBuilder.Append((delay.Days > 1) ? " Days " : " Day ");
            }
            if (delay.Hours > 0)
            {
                stringBuilder.Append(delay.Hours.ToString());
                stringBuilder.Append((delay.Hours > 1) ? " Hours " : " Hour ");
            }
            if (delay.Minutes > 0)
            {
                stringBuilder.Append(delay.Minutes.ToString());
                stringBuilder.Append((delay.Minutes > 1) ? " Minutes " : " Minute ");
            }
            if (delay.Seconds > 0)
            {
                stringBuilder.Append(delay.Seconds.ToString());
                stringBuilder.Append((delay.Seconds > 1) ? " Seconds " : " Second ");
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// A value that is not Specified prints "Unknown". Otherwise the time is converted to local
        /// time and laid out by the TimeFormat registry setting.
        /// </summary>
        private string MakePrintable(UtcDateTimeOrNotSpecified value, bool dateOnly = false)
        {
            string dateTimeConnector = "-";

            if (value.State != DateTimeOrNotSpecifiedState.Specified)
            {
                return "Unknown";
            }
            DataViewerPipelineCommon.TimeServices.TimeChoices dateChoice = DataViewerPipelineCommon.TimeServices.TimeChoices.Local;

            // CreateSubKey opens the per-user key, creating it if it is missing, so the lookup
            // does not fail on first use. A missing TimeFormat value falls back to UK_DMY.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio"))
            {
                if (key != null)
                    dateChoice = (DataViewerPipelineCommon.TimeServices.TimeChoices)key.GetValue("TimeFormat", ((int)DataViewerPipelineCommon.TimeServices.TimeChoices.UK_DMY));
            }
            // dateOnly prints just "dd-MM-yyyy" or "MM-dd-yyyy"; otherwise the culture's long time
            // pattern follows after a space. Local uses the same day-first layout as UK_DMY, and
            // an unrecognised choice gives an empty string.
            if(dateOnly)
            {
                switch (dateChoice)
                {
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.UK_DMY:
                        return value.Value.ToLocalTime().ToString("dd" + dateTimeConnector + "MM" + dateTimeConnector + "yyyy");
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.US_MDY:
                        return value.Value.ToLocalTime().ToString("MM" + dateTimeConnector + "dd" + dateTimeConnector + "yyyy");
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.Local:
                        return value.Value.ToLocalTime().ToString("dd" + dateTimeConnector + "MM" + dateTimeConnector + "yyyy");
                    default:
                        break;
                }
            }
            else
            {

                switch (dateChoice)
                {
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.UK_DMY:
                        return value.Value.ToLocalTime().ToString("dd" + dateTimeConnector + "MM" + dateTimeConnector + "yyyy") + " " + value.Value.ToLocalTime().ToString("T");
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.US_MDY:
                        return value.Value.ToLocalTime().ToString("MM" + dateTimeConnector + "dd" + dateTimeConnector + "yyyy") + " " + value.Value.ToLocalTime().ToString("T");
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.Local:
                        return value.Value.ToLocalTime().ToString("dd" + dateTimeConnector + "MM" + dateTimeConnector + "yyyy") + " " + value.Value.ToLocalTime().ToString("T");
                    default:
                        break;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The drive scan runs on a background thread so a slow or unready drive does not freeze
        /// the dialog, and the thread does not keep the process alive.
        /// </summary>
        private void OpenPDFButton_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(OpenPDFInNewThread);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Looks for a ready removable FAT volume whose total size is exactly 81408 bytes and whose
        /// label contains the logger's prefixed serial number. On the first such volume it opens
        /// the first PDF in the root through the shell. It returns after that first file whether
        /// the launch succeeded or failed, and does nothing if no volume matches.
        /// </summary>
        private void OpenPDFInNewThread()
        {

            foreach (var driveInfo in DriveInfo.GetDrives())
            {
                if ((driveInfo.IsReady) 
                    && driveInfo.DriveFormat.Contains("FAT")
                    && driveInfo.DriveType == DriveType.Removable 
                    && driveInfo.TotalSize == 81408 
                    && driveInfo.VolumeLabel.Contains(_sso.ConfigurationInformation.SerialNumber.ToStringWithPrefix()))
                {
                    var drivePDFFiles = Directory.GetFiles(driveInfo.Name, "*.pdf");
                    foreach (string drivePDFFile in drivePDFFiles)
                    {
                        try
                        {
                            Process.Start(drivePDFFile);
                        }
                        catch 
                        {
                            
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The caller is expected to read DoDownload after the dialog closes and start the download
        /// itself.
        /// </summary>
        private void DownloadNowButton_Click(object sender, EventArgs e)
        {
            DoDownload = true;
            this.Close();
        }

        /// <summary>
        /// Shows the trim value in the user's units, with the date it was set printed as a date
        /// only.
        /// </summary>
        private void readingTrimInfo_Click(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show("Reading Trim = " + MakePrintable(_sso.SensorInformation.SensorTrim) + " as set on " + MakePrintable(_sso.SensorInformation.TrimSetAt,true), "Reading Trim Settings");
        }

        /// <summary>
        /// The sign is "+" only for a positive offset, so a zero offset prints as "GMT-none". The
        /// offset itself is worded by the TimeSpan formatter.
        /// </summary>
        private void InternalTimeInfo_Click(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show("Last clock read = " + MakePrintable(_sso.LoggerInformation.RealTimeClock) + " synchronised to a PC with a timezone setting of GMT" + (_sso.LoggerInformation.TimeZoneOffset.TotalSeconds > 0 ? "+" : "-") + MakePrintable(_sso.LoggerInformation.TimeZoneOffset) , "Logger Time Information");
        }

        /// <summary>
        /// Opens the connection on every tick, then requests sensor, configuration and logger
        /// information in that order with 10 ms pauses. Only the logger reply triggers a rebuild,
        /// so the other two have normally been stored by then.
        /// </summary>
        private void Timer1_Tick2(object state)
        {
            try
            {
                if(instrumentConnection != null)
                {
                    instrumentConnection.Open();
                    instrumentConnection.RequestNewSensorInformationFromInstrument();
                    Thread.Sleep(10);
                    instrumentConnection.RequestNewConfigurationFromInstrument();
                    Thread.Sleep(10);
                    instrumentConnection.RequestNewLoggerInformationFromInstrument();
                    Thread.Sleep(10);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Change(-1, -1) stops all further ticks. An ArgumentOutOfRangeException is
                // reported as a lost connection, and setting DialogResult to Cancel closes the
                // dialog.
                timer1?.Change(-1, -1);
                DevExpress.XtraEditors.XtraMessageBox.Show("An error occurred communicating with the instrument, it may not be connected", "Communications Error" , MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
            }
            catch 
            {
                // Any other failure stops polling silently, so the report keeps showing the last
                // data it built.
                timer1?.Change(-1, -1);
            }
        }

        /// <summary>
        /// Copies the report text exactly as built, tabs included.
        /// </summary>
        private void CopyToClipboardButton_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(statusText.Text);
            DevExpress.XtraEditors.XtraMessageBox.Show("Status successfully copied to clipboard!");
        }

        /// <summary>
        /// Lays out a table with five columns (10 px, 50 %, 5 px, 50 %, 10 px) and ten rows. The
        /// report spans the middle columns in row 1, followed by the copy button in row 2, the
        /// battery label and meter in rows 3 and 4, the two info buttons in row 6 and Download Now
        /// and Open PDF in row 8. It also hooks Load to StatusDialog_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.DownloadNowButton = new DevExpress.XtraEditors.SimpleButton();
            this.OpenPDFButton = new DevExpress.XtraEditors.SimpleButton();
            this.readingTrimInfo = new DevExpress.XtraEditors.SimpleButton();
            this.InternalTimeInfo = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.statusText = new System.Windows.Forms.RichTextBox();
            this.batteryMeter = new TORLANOR.ThermaDataStudio.Loggers.BatteryMeter.WinFormsBatteryMeter();
            this.CopyToClipboardButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F)});
            this.tableLayoutPanel1.Controls.Add(this.CopyToClipboardButton);
            this.tableLayoutPanel1.Controls.Add(this.DownloadNowButton);
            this.tableLayoutPanel1.Controls.Add(this.OpenPDFButton);
            this.tableLayoutPanel1.Controls.Add(this.readingTrimInfo);
            this.tableLayoutPanel1.Controls.Add(this.InternalTimeInfo);
            this.tableLayoutPanel1.Controls.Add(this.label1);
            this.tableLayoutPanel1.Controls.Add(this.statusText);
            this.tableLayoutPanel1.Controls.Add(this.batteryMeter);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 28F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 25F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 30F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 30F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F)});
            this.tableLayoutPanel1.Size = new System.Drawing.Size(368, 468);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // DownloadNowButton
            // 
            this.tableLayoutPanel1.SetColumn(this.DownloadNowButton, 1);
            this.DownloadNowButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DownloadNowButton.Location = new System.Drawing.Point(11, 434);
            this.DownloadNowButton.Margin = new System.Windows.Forms.Padding(1);
            this.DownloadNowButton.Name = "DownloadNowButton";
            this.tableLayoutPanel1.SetRow(this.DownloadNowButton, 8);
            this.DownloadNowButton.Size = new System.Drawing.Size(170, 28);
            this.DownloadNowButton.TabIndex = 8;
            this.DownloadNowButton.Text = "Download Now";
            this.DownloadNowButton.Click += new System.EventHandler(this.DownloadNowButton_Click);
            // 
            // OpenPDFButton
            // 
            this.tableLayoutPanel1.SetColumn(this.OpenPDFButton, 3);
            this.OpenPDFButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OpenPDFButton.Location = new System.Drawing.Point(188, 434);
            this.OpenPDFButton.Margin = new System.Windows.Forms.Padding(1);
            this.OpenPDFButton.Name = "OpenPDFButton";
            this.tableLayoutPanel1.SetRow(this.OpenPDFButton, 8);
            this.OpenPDFButton.Size = new System.Drawing.Size(170, 28);
            this.OpenPDFButton.TabIndex = 7;
            this.OpenPDFButton.Text = "Open PDF";
            this.OpenPDFButton.Click += new System.EventHandler(this.OpenPDFButton_Click);
            // 
            // readingTrimInfo
            // 
            this.tableLayoutPanel1.SetColumn(this.readingTrimInfo, 1);
            this.readingTrimInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.readingTrimInfo.Location = new System.Drawing.Point(11, 399);
            this.readingTrimInfo.Margin = new System.Windows.Forms.Padding(1);
            this.readingTrimInfo.Name = "readingTrimInfo";
            this.tableLayoutPanel1.SetRow(this.readingTrimInfo, 6);
            this.readingTrimInfo.Size = new System.Drawing.Size(170, 28);
            this.readingTrimInfo.TabIndex = 0;
            this.readingTrimInfo.Text = "Reading Trim Info...";
            this.readingTrimInfo.Click += new System.EventHandler(this.readingTrimInfo_Click);
            // 
            // InternalTimeInfo
            // 
            this.tableLayoutPanel1.SetColumn(this.InternalTimeInfo, 3);
            this.InternalTimeInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.InternalTimeInfo.Location = new System.Drawing.Point(188, 399);
            this.InternalTimeInfo.Margin = new System.Windows.Forms.Padding(1);
            this.InternalTimeInfo.Name = "InternalTimeInfo";
            this.tableLayoutPanel1.SetRow(this.InternalTimeInfo, 6);
            this.InternalTimeInfo.Size = new System.Drawing.Size(170, 28);
            this.InternalTimeInfo.TabIndex = 3;
            this.InternalTimeInfo.Text = "Internal Time Info...";
            this.InternalTimeInfo.Click += new System.EventHandler(this.InternalTimeInfo_Click);
            // 
            // label1
            // 
            this.tableLayoutPanel1.SetColumn(this.label1, 1);
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 3);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(13, 346);
            this.label1.Name = "label1";
            this.tableLayoutPanel1.SetRow(this.label1, 3);
            this.label1.Size = new System.Drawing.Size(343, 14);
            this.label1.TabIndex = 4;
            this.label1.Text = "Battery Level:";
            // 
            // statusText
            // 
            this.tableLayoutPanel1.SetColumn(this.statusText, 1);
            this.tableLayoutPanel1.SetColumnSpan(this.statusText, 3);
            this.statusText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusText.Location = new System.Drawing.Point(13, 8);
            this.statusText.Name = "statusText";
            this.statusText.ReadOnly = true;
            this.tableLayoutPanel1.SetRow(this.statusText, 1);
            this.statusText.Size = new System.Drawing.Size(343, 304);
            this.statusText.TabIndex = 5;
            this.statusText.Text = "";
            // 
            // batteryMeter
            // 
            this.batteryMeter.AutoSize = true;
            this.tableLayoutPanel1.SetColumn(this.batteryMeter, 1);
            this.tableLayoutPanel1.SetColumnSpan(this.batteryMeter, 3);
            this.batteryMeter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.batteryMeter.Location = new System.Drawing.Point(13, 366);
            this.batteryMeter.LowBatteryThreshold = 35m;
            this.batteryMeter.Maximum = 100m;
            this.batteryMeter.Minimum = 0m;
            this.batteryMeter.Name = "batteryMeter";
            this.tableLayoutPanel1.SetRow(this.batteryMeter, 4);
            this.batteryMeter.Size = new System.Drawing.Size(343, 19);
            this.batteryMeter.TabIndex = 6;
            this.batteryMeter.Value = 100m;
            // 
            // CopyToClipboardButton
            // 
            this.tableLayoutPanel1.SetColumn(this.CopyToClipboardButton, 1);
            this.tableLayoutPanel1.SetColumnSpan(this.CopyToClipboardButton, 3);
            this.CopyToClipboardButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CopyToClipboardButton.Location = new System.Drawing.Point(13, 315);
            this.CopyToClipboardButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.CopyToClipboardButton.Name = "CopyToClipboardButton";
            this.tableLayoutPanel1.SetRow(this.CopyToClipboardButton, 2);
            this.CopyToClipboardButton.Size = new System.Drawing.Size(343, 25);
            this.CopyToClipboardButton.TabIndex = 9;
            this.CopyToClipboardButton.Text = "Copy to Clipboard";
            this.CopyToClipboardButton.Click += new System.EventHandler(this.CopyToClipboardButton_Click);
            // 
            // StatusDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(368, 468);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StatusDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Instrument Status";
            this.Load += new System.EventHandler(this.StatusDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
