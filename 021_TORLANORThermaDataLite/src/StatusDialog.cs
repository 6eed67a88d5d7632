/*
 * Shows a logger's status in a read-only dialog, built from one status object, a units setting and
 * an optional firmware version, all stored at construction. When the form loads, tab-separated
 * "label: value" lines are written into a rich text box and the battery meter is set. Each value
 * goes through one of the MakePrintable overloads, which change temperatures to the display units
 * and format times and dates. Buttons open a PDF from a matching removable drive, copy the text,
 * show trim or clock details, or set DoDownload and close.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using static DataViewerPipelineCommon.TimeServices;
using DevExpress.Utils.Drawing.Helpers;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces;
using TORLANOR.ThermaDataStudio.Loggers.BatteryMeter;
using TORLANOR.ThermaDataStudio.Logging.CommonInterface.DataFrames;
using MSDataSource.AddInViews;
using Microsoft.Win32;
using DevExpress.XtraEditors;

namespace TORLANOR.ThermaDataLite
    {
    /// <summary>
    /// Modal status form; every value it shows comes from _sso, read in the Load handler and in the
    /// info button handlers.
    /// </summary>
    class StatusDialog : XtraForm
        {
        private readonly System.Version _clFirmwareVersion;
        private readonly IMSReadingFormat2 _readingFormat;
        private readonly GetStatusSupportObject _sso;

        /// <summary>
        /// Set to true only by the Download Now button just before Close, so code holding the
        /// dialog can read it after the dialog returns.
        /// </summary>
        public Boolean DoDownload;

        /// <summary>
        /// Only stores the inputs and builds the controls; nothing is read from sso until Load
        /// fires, so the objects must be filled before the form is shown.
        /// </summary>
        public StatusDialog(GetStatusSupportObject sso, IMSReadingFormat2 readingFormatX, Version clFirmwareVersion)
            {
            _sso = sso;
            _readingFormat = readingFormatX;
            _clFirmwareVersion = clFirmwareVersion;
            InitializeComponent();
            }

        /// <summary>
        /// True when the sensor's configuration flags say readings in the packets are stored in °F;
        /// the temperature overloads use it to decide whether to convert.
        /// </summary>
        private Boolean PacketsHasDataInF
            {
            get { return _sso.SensorInformation.SensorConfiguration.HasFlag(SensorInformationPacket.SensorConfig.TemperatureReadingsAreBeingWrittenInDegreesF); }
            }

        /// <summary>
        /// Fills the status text in one of two layouts: with computed figures when more than one
        /// reading is stored, or with "n/a" placeholders and disabled PDF and download buttons
        /// otherwise.
        /// </summary>
        private void StatusDialog_Load(object sender, EventArgs e)
            {
            batteryMeter.Value = _sso.ConfigurationInformation.BatteryLevelPercentage;
            StringBuilder text = new StringBuilder();
            // A count of 0 or 1 takes the placeholder branch, so below this lub is at least 2 and
            // the lub > 1 test always passes.
            if (_sso.ConfigurationInformation.NumberOfReadingsInMemory > 1)
                {
                UInt32 lub = _sso.ConfigurationInformation.NumberOfReadingsInMemory;
                UInt32 lasb = _sso.SensorInformation.HighAlarmCount + _sso.SensorInformation.LowAlarmCount;

                if (lub > 1) lub--; //remove one to account for the extra date stamp reading
                // Example: 10 readings, 2 high and 1 low alarm give lub 9, lasb 3, lnasb 6; with a
                // 60 s interval that is 9 min logging, 3 in alarm, 6 out. If all 10 readings are
                // in alarm, lasb also drops to 9, so lnasb is 0.
                if (_sso.ConfigurationInformation.NumberOfReadingsInMemory == lasb) lasb--;

                UInt32 lnasb = lub - lasb;

                text.AppendLine("Instrument Name:\t" + _sso.ConfigurationInformation.InstrumentName);
                text.AppendLine("Instrument Serial:\t\t" + _sso.ConfigurationInformation.SerialNumber.ToStringWithPrefix());
                text.AppendLine((_clFirmwareVersion != null) ? "Firmware version:\t\t" + _clFirmwareVersion.ToString(4) : "Firmware version:\t\t");
                text.AppendLine("Earliest Reading:\t\t" + MakePrintable(_sso.ConfigurationInformation.FirstReading));
                text.AppendLine("Latest Reading:\t\t" + MakePrintable(_sso.ConfigurationInformation.LastReading));
                text.AppendLine("Start Condition:\t\t" + MakePrintableForStatus(_sso.LoggerInformation.Start_Mode, _sso.LoggerInformation.Delay, _sso.LoggerInformation.StartAtTime));
                text.AppendLine("Recording Interval:\t" + MakePrintable(_sso.LoggerInformation.RecordingInterval));
                text.AppendLine("High Limit:\t\t" + MakePrintable(_sso.SensorInformation.SensorHighLimit, PacketsHasDataInF));
                text.AppendLine("Low Limit:\t\t" + MakePrintable(_sso.SensorInformation.SensorLowLimit, PacketsHasDataInF));
                text.AppendLine(string.Empty);
                text.AppendLine("Total Time Logging:\t" + MakePrintable(TimeSpan.FromSeconds(_sso.LoggerInformation.RecordingInterval.TotalSeconds * lub)));
                // The raw reading count and alarm sum are printed here, not the adjusted lub and
                // lasb used for the durations.
                text.AppendLine("Readings:\t\t" + _sso.ConfigurationInformation.NumberOfReadingsInMemory);
                text.AppendLine("Readings In Alarm:\t" + (_sso.SensorInformation.HighAlarmCount + _sso.SensorInformation.LowAlarmCount));
                // Max and min use the SavedReading overload, which goes by each reading's own
                // unit; the average uses the packet-wide °F flag.
                text.AppendLine("Max Temperature:\t" + MakePrintable(_sso.SensorInformation.MaxReading));
                text.AppendLine("Average Temperature:\t" + MakePrintable(_sso.SensorInformation.AverageReading, PacketsHasDataInF));
                text.AppendLine("Min Temperature:\t\t" + MakePrintable(_sso.SensorInformation.MinReading));
                text.AppendLine("Total time in Alarm:\t" + MakePrintable(TimeSpan.FromSeconds(_sso.LoggerInformation.RecordingInterval.TotalSeconds * lasb)));
                text.AppendLine("Total time out of Alarm:\t" + MakePrintable(TimeSpan.FromSeconds(_sso.LoggerInformation.RecordingInterval.TotalSeconds * lnasb)));

                OpenPDFButton.Enabled = true;
                DownloadNowButton.Enabled = true;
                }
            else
                {
                OpenPDFButton.Enabled = false;
                DownloadNowButton.Enabled = false;

                text.AppendLine("Instrument Name:\t" + _sso.ConfigurationInformation.InstrumentName);
                text.AppendLine("Instrument Serial:\t\t" + _sso.ConfigurationInformation.SerialNumber.ToStringWithPrefix());
                text.AppendLine((_clFirmwareVersion != null) ? "Firmware version:\t\t" + _clFirmwareVersion.ToString(4) : "Firmware version:\t\t");
                text.AppendLine("Earliest Reading:\t\tn/a");
                text.AppendLine("Latest Reading:\t\tn/a");
                text.AppendLine("Start Condition:\t\t" + MakePrintableForStatus(_sso.LoggerInformation.Start_Mode, _sso.LoggerInformation.Delay, _sso.LoggerInformation.StartAtTime));
                text.AppendLine("Recording Interval:\t" + MakePrintable(_sso.LoggerInformation.RecordingInterval));
                text.AppendLine("High Limit:\t\t" + MakePrintable(_sso.SensorInformation.SensorHighLimit, PacketsHasDataInF));
                text.AppendLine("Low Limit:\t\t" + MakePrintable(_sso.SensorInformation.SensorLowLimit, PacketsHasDataInF));
                text.AppendLine(string.Empty);
                text.AppendLine("Total Time Logging:\tn/a");
                text.AppendLine("Readings:\t\t0");
                text.AppendLine("Readings In Alarm:\tn/a");
                text.AppendLine("Max Temperature:\tn/a");
                text.AppendLine("Average Temperature:\tn/a");
                text.AppendLine("Min Temperature:\t\tn/a");
                text.AppendLine("Total time in Alarm:\tn/a");
                text.AppendLine("Total time out of Alarm:\tn/a");
                }

            // ReadOnly is lifted while the whole range is selected and tab stops at 500, 550 and
            // 600 pixels are applied, then the text is replaced and locked again.
            statusText.ReadOnly = false;
            statusText.Select(0, statusText.TextLength);
            statusText.SelectionTabs = new[] { 500, 550, 600 };
            statusText.Text = text.ToString();
            statusText.ReadOnly = true;
            }

        /// <summary>
        /// Maps a start mode to a label; PowerUp and any unlisted mode both show "Immediately", and
        /// only Delay and SetTime append a value.
        /// </summary>
        private string MakePrintableForStatus(StartModeEnum start_Mode, TimeSpan delay, UtcDateTimeOrNotSpecified startTime)
            {
            string startconditions = "";
            switch (start_Mode)
                {
                case StartModeEnum.Immediately:
                    startconditions = "Immediately";
                    break;

                case StartModeEnum.Delay:
                    startconditions = "Push button (" + delay.ToString() + ")";
                    break;

                case StartModeEnum.PowerUp:
                    startconditions = "Immediately";
                    break;

                case StartModeEnum.SetTime:
                    startconditions = "Set time (" + MakePrintable(startTime) + ")";
                    break;

                case StartModeEnum.FallingTemperature:
                    startconditions = "Falling temperature";
                    break;

                case StartModeEnum.RisingTemperature:
                    startconditions = "Rising temperature";
                    break;

                default:
                    startconditions = "Immediately";
                    break;
                }
            return startconditions;
            }

        /// <summary>
        /// Converts the trim by the 1.8 factor only, with no 32 offset, treating it as a
        /// temperature difference: 0.9 in °F shows as "0.5 °C". Other unit settings give an empty
        /// string.
        /// </summary>
        private string MakePrintable(ThermaDataLiteTrim value)
            {
            switch (_readingFormat.UnitsAsEnum)
                {
                case UnitsType.Celsius:
                    return PacketsHasDataInF
                        ? (value.Reading / 1.8m).ToString("F1") + " °C"
                        : value.Reading.ToString("F1") + " °C";

                case UnitsType.Fahrenheit:
                    return PacketsHasDataInF
                        ? (value.Reading).ToString("F1") + " °F"
                        : (value.Reading * 1.8m).ToString("F1") + " °F";

                default:
                    return string.Empty;
                }
            }

        /// <summary>
        /// Goes by the reading's own Units field. Example: 212 °F shown in Celsius is (212 − 32) /
        /// 1.8 = "100.0 °C"; 25 °C shown in Fahrenheit is "77.0 °F".
        /// </summary>
        private string MakePrintable(SavedReading value)
            {
            switch (_readingFormat.UnitsAsEnum)
                {
                case UnitsType.Celsius:
                    return value.Units == SavedReading.UnitsEnum.Fahrenheit
                        ? ((value.Reading - 32.0m) / 1.8m).ToString("F1") + " °C"
                        : value.Reading.ToString("F1") + " °C";

                case UnitsType.Fahrenheit:
                    return value.Units == SavedReading.UnitsEnum.Fahrenheit
                        ? (value.Reading).ToString("F1") + " °F"
                        : (value.Reading * 1.8m + 32.0m).ToString("F1") + " °F";

                default:
                    return string.Empty;
                }
            }

        /// <summary>
        /// Same conversion as the SavedReading overload, but the source unit comes from the
        /// caller's flag rather than from the value.
        /// </summary>
        private string MakePrintable(Temperature value, Boolean packetDataIsInF)
            {
            switch (_readingFormat.UnitsAsEnum)
                {
                case UnitsType.Celsius:
                    return packetDataIsInF
                        ? ((value.Reading - 32.0m) / 1.8m).ToString("F1") + " °C"
                        : value.Reading.ToString("F1") + " °C";

                case UnitsType.Fahrenheit:
                    return packetDataIsInF
                        ? (value.Reading).ToString("F1") + " °F"
                        : (value.Reading * 1.8m + 32.0m).ToString("F1") + " °F";

                default:
                    return string.Empty;
                }
            }

        /// <summary>
        /// Builds text such as "1 Day 2 Hours 5 Minutes " with a trailing space, leaving out zero
        /// parts. Milliseconds are dropped, so a 500 ms span returns an empty string, while an
        /// exact zero returns "none".
        /// </summary>
        private string MakePrintable(TimeSpan delay)
            {
            if (delay == TimeSpan.Zero)
                return "none";

            StringBuilder textLine = new StringBuilder();

            if (delay.Days > 0)
                {
                textLine.Append(delay.Days.ToString());
                textLine.Append(delay.Days > 1 ? " Days " : " Day ");
                }
            if (delay.Hours > 0)
                {
                textLine.Append(delay.Hours.ToString());
                textLine.Append(delay.Hours > 1 ? " Hours " : " Hour ");
                }
            if (delay.Minutes > 0)
                {
                textLine.Append(delay.Minutes.ToString());
                textLine.Append(delay.Minutes > 1 ? " Minutes " : " Minute ");
                }
            if (delay.Seconds > 0)
                {
                textLine.Append(delay.Seconds.ToString());
                textLine.Append(delay.Seconds > 1 ? " Seconds " : " Second ");
                }

            return textLine.ToString();
            }

        /// <summary>
        /// Invalid or unset times print "Unknown". Otherwise the format comes from the per-user
        /// registry value, read on every call.
        /// </summary>
        private string MakePrintable(UtcDateTimeOrNotSpecified value, bool dateOnly = false)
            {
            const string dateSepChar = "-";
            if (value.State != DateTimeOrNotSpecifiedState.Valid)
                return "Unknown";

            TimeChoices timezoneSetting = TimeChoices.KeepGMT; // default

            // CreateSubKey opens the key or creates it if absent. A missing "TimeFormat" value
            // yields 1, cast to TimeChoices, which replaces the KeepGMT default above.
            using (RegistryKey subKey = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio"))
                {
                if (subKey != null)
                    timezoneSetting = (TimeChoices)subKey.GetValue("TimeFormat", 1);
                }

            // Every branch formats the local-time conversion of the value; the UK and GMT choices
            // give the same day-first layout. A setting that matches no case falls through to the
            // empty string at the end.
            if(dateOnly)
                {
                switch (timezoneSetting)
                    {
                    case TimeChoices.UKStyleDateFormat: // "UK"
                        return value.Value.ToLocalTime().ToString("dd" + dateSepChar + "MM" + dateSepChar + "yyyy");

                    case TimeChoices.USStyleDateFormat: // "US"
                        return value.Value.ToLocalTime().ToString("MM" + dateSepChar + "dd" + dateSepChar + "yyyy");

                    case TimeChoices.KeepGMT: // "GMT"
                        return value.Value.ToLocalTime().ToString("dd" + dateSepChar + "MM" + dateSepChar + "yyyy");
                    }
                }
            else
                {
                switch (timezoneSetting)
                    {
                    case TimeChoices.UKStyleDateFormat: // "UK"
                        // "T" appends the culture's long time pattern after the fixed
                        // dash-separated date.
                        return value.Value.ToLocalTime().ToString("dd" + dateSepChar + "MM" + dateSepChar + "yyyy") + " " + value.Value.ToLocalTime().ToString("T");

                    case TimeChoices.USStyleDateFormat: // "US"
                        return value.Value.ToLocalTime().ToString("MM" + dateSepChar + "dd" + dateSepChar + "yyyy") + " " + value.Value.ToLocalTime().ToString("T");

                    case TimeChoices.KeepGMT: // "GMT"
                        return value.Value.ToLocalTime().ToString("dd" + dateSepChar + "MM" + dateSepChar + "yyyy") + " " + value.Value.ToLocalTime().ToString("T");
                    }
                }
            return string.Empty;
            }

        private void OpenPDFButton_Click(object sender, EventArgs e)
            {
            // Drive scanning and launching run on a separate thread, so the dialog's UI thread is
            // not held while removable drives answer.
            new Thread(OpenPDFInNewThread).Start();
            }

        /// <summary>
        /// Opens the first PDF in the root of the first drive that is ready, FAT-formatted,
        /// removable, exactly 81408 bytes in total size, and labelled with the logger's prefixed
        /// serial. Drives with no PDF are skipped and the search goes on.
        /// </summary>
        private void OpenPDFInNewThread()
            {
            DriveInfo[] drives = DriveInfo.GetDrives();
            String tempPath;

            foreach (DriveInfo drive in drives)
                {
                if (drive.IsReady && drive.DriveFormat.Contains("FAT") && drive.DriveType == DriveType.Removable && drive.TotalSize == 81408 &&
                    drive.VolumeLabel.Contains(_sso.ConfigurationInformation.SerialNumber.ToStringWithPrefix()))
                    {
                    String[] pdfFiles = Directory.GetFiles(drive.Name, "*.pdf");

                    if (pdfFiles.Length > 0)
                        {
                        tempPath = pdfFiles[0];
                        try
                            {
                            // Process.Start opens the file with its associated shell handler; any
                            // failure is swallowed, and the loop stops after the first attempt
                            // either way.
                            Process.Start(tempPath);
                            }
                        catch { }
                        break;
                        }
                    }
                }
            }

        private void DownloadNowButton_Click(object sender, EventArgs e)
            {
            DoDownload = true;
            Close();
            }

        private void readingTrimInfo_Click(object sender, EventArgs e)
            {
            DevExpress.XtraEditors.XtraMessageBox.Show("Reading Trim = " + this.MakePrintable(_sso.SensorInformation.SensorTrim) + " as set on " + this.MakePrintable(_sso.SensorInformation.TrimSetAt, dateOnly: true), "Reading Trim Settings");
            }

        private void InternalTimeInfo_Click(object sender, EventArgs e)
            {
            // The sign comes from the offset and the size from Duration(), so −5 h prints as
            // "GMT-5 Hours ". A zero offset prints "GMT-none", since the TimeSpan overload returns
            // "none".
            DevExpress.XtraEditors.XtraMessageBox.Show("Last clock read = " + this.MakePrintable(_sso.LoggerInformation.RealTimeClock) + " synchronised to a PC with a timezone setting of GMT" + (_sso.LoggerInformation.TimeZoneOffset.TotalSeconds > 0 ? "+" : "-") + this.MakePrintable(_sso.LoggerInformation.TimeZoneOffset.Duration()), "Logger Time Information");
            }

        private void CopyToClipboardButton_Click(object sender, EventArgs e)
            {
            // Copies the plain text of the box, so the tab stops set at load are not carried
            // along.
            System.Windows.Forms.Clipboard.SetText(statusText.Text);
            DevExpress.XtraEditors.XtraMessageBox.Show("Status successfully copied to clipboard!");
            }

        #region Windows Form Designer generated code

        /// <summary>
        /// components is never assigned in this class, so while it stays null only the base form is
        /// disposed here.
        /// </summary>
        protected override void Dispose(Boolean disposing)
            {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
            }

        /// <summary>
        /// Builds an eight-row, two-column table: status text at the top, the copy button, the
        /// battery label and meter, spacer rows, then two rows of button pairs. Also hooks the Load
        /// and Click handlers.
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
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tableLayoutPanel1.Controls.Add(this.CopyToClipboardButton);
            this.tableLayoutPanel1.Controls.Add(this.DownloadNowButton);
            this.tableLayoutPanel1.Controls.Add(this.OpenPDFButton);
            this.tableLayoutPanel1.Controls.Add(this.readingTrimInfo);
            this.tableLayoutPanel1.Controls.Add(this.InternalTimeInfo);
            this.tableLayoutPanel1.Controls.Add(this.label1);
            this.tableLayoutPanel1.Controls.Add(this.statusText);
            this.tableLayoutPanel1.Controls.Add(this.batteryMeter);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 28F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 25F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 30F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 30F)});
            this.tableLayoutPanel1.Size = new System.Drawing.Size(352, 462);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // DownloadNowButton
            // 
            this.tableLayoutPanel1.SetColumn(this.DownloadNowButton, 0);
            this.DownloadNowButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DownloadNowButton.Location = new System.Drawing.Point(1, 433);
            this.DownloadNowButton.Margin = new System.Windows.Forms.Padding(1);
            this.DownloadNowButton.Name = "DownloadNowButton";
            this.tableLayoutPanel1.SetRow(this.DownloadNowButton, 7);
            this.DownloadNowButton.Size = new System.Drawing.Size(174, 28);
            this.DownloadNowButton.TabIndex = 8;
            this.DownloadNowButton.Text = "Download Now";
            this.DownloadNowButton.Click += new System.EventHandler(this.DownloadNowButton_Click);
            // 
            // OpenPDFButton
            // 
            this.tableLayoutPanel1.SetColumn(this.OpenPDFButton, 1);
            this.OpenPDFButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OpenPDFButton.Location = new System.Drawing.Point(177, 433);
            this.OpenPDFButton.Margin = new System.Windows.Forms.Padding(1);
            this.OpenPDFButton.Name = "OpenPDFButton";
            this.tableLayoutPanel1.SetRow(this.OpenPDFButton, 7);
            this.OpenPDFButton.Size = new System.Drawing.Size(174, 28);
            this.OpenPDFButton.TabIndex = 7;
            this.OpenPDFButton.Text = "Open PDF";
            this.OpenPDFButton.Click += new System.EventHandler(this.OpenPDFButton_Click);
            // 
            // readingTrimInfo
            // 
            this.tableLayoutPanel1.SetColumn(this.readingTrimInfo, 0);
            this.readingTrimInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.readingTrimInfo.Location = new System.Drawing.Point(1, 398);
            this.readingTrimInfo.Margin = new System.Windows.Forms.Padding(1);
            this.readingTrimInfo.Name = "readingTrimInfo";
            this.tableLayoutPanel1.SetRow(this.readingTrimInfo, 5);
            this.readingTrimInfo.Size = new System.Drawing.Size(174, 28);
            this.readingTrimInfo.TabIndex = 0;
            this.readingTrimInfo.Text = "Reading Trim Info...";
            this.readingTrimInfo.Click += new System.EventHandler(this.readingTrimInfo_Click);
            // 
            // InternalTimeInfo
            // 
            this.tableLayoutPanel1.SetColumn(this.InternalTimeInfo, 1);
            this.InternalTimeInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.InternalTimeInfo.Location = new System.Drawing.Point(177, 398);
            this.InternalTimeInfo.Margin = new System.Windows.Forms.Padding(1);
            this.InternalTimeInfo.Name = "InternalTimeInfo";
            this.tableLayoutPanel1.SetRow(this.InternalTimeInfo, 5);
            this.InternalTimeInfo.Size = new System.Drawing.Size(174, 28);
            this.InternalTimeInfo.TabIndex = 3;
            this.InternalTimeInfo.Text = "Internal Time Info...";
            this.InternalTimeInfo.Click += new System.EventHandler(this.InternalTimeInfo_Click);
            // 
            // label1
            // 
            this.tableLayoutPanel1.SetColumn(this.label1, 0);
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 2);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 345);
            this.label1.Name = "label1";
            this.tableLayoutPanel1.SetRow(this.label1, 2);
            this.label1.Size = new System.Drawing.Size(346, 14);
            this.label1.TabIndex = 4;
            this.label1.Text = "Battery Level:";
            // 
            // statusText
            // 
            this.tableLayoutPanel1.SetColumn(this.statusText, 0);
            this.tableLayoutPanel1.SetColumnSpan(this.statusText, 2);
            this.statusText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusText.Location = new System.Drawing.Point(3, 3);
            this.statusText.Name = "statusText";
            this.statusText.ReadOnly = true;
            this.tableLayoutPanel1.SetRow(this.statusText, 0);
            this.statusText.Size = new System.Drawing.Size(346, 308);
            this.statusText.TabIndex = 5;
            this.statusText.Text = "";
            // 
            // batteryMeter
            // 
            this.batteryMeter.AutoSize = true;
            this.tableLayoutPanel1.SetColumn(this.batteryMeter, 0);
            this.tableLayoutPanel1.SetColumnSpan(this.batteryMeter, 2);
            this.batteryMeter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.batteryMeter.Location = new System.Drawing.Point(3, 365);
            this.batteryMeter.LowBatteryThreshold = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.batteryMeter.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.batteryMeter.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.batteryMeter.Name = "batteryMeter";
            this.tableLayoutPanel1.SetRow(this.batteryMeter, 3);
            this.batteryMeter.Size = new System.Drawing.Size(346, 19);
            this.batteryMeter.TabIndex = 6;
            this.batteryMeter.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // CopyToClipboardButton
            // 
            this.tableLayoutPanel1.SetColumn(this.CopyToClipboardButton, 0);
            this.tableLayoutPanel1.SetColumnSpan(this.CopyToClipboardButton, 3);
            this.CopyToClipboardButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CopyToClipboardButton.Location = new System.Drawing.Point(3, 314);
            this.CopyToClipboardButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.CopyToClipboardButton.Name = "CopyToClipboardButton";
            this.tableLayoutPanel1.SetRow(this.CopyToClipboardButton, 1);
            this.CopyToClipboardButton.Size = new System.Drawing.Size(346, 25);
            this.CopyToClipboardButton.TabIndex = 1;
            this.CopyToClipboardButton.Text = "Copy to Clipboard";
            this.CopyToClipboardButton.Click += new System.EventHandler(this.CopyToClipboardButton_Click);
            // 
            // StatusDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 468);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StatusDialog";
            this.Padding = new System.Windows.Forms.Padding(6, 0, 6, 6);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Instrument Status";
            this.Load += new System.EventHandler(this.StatusDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

            }
        #endregion
        private IContainer components;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton readingTrimInfo;
        private DevExpress.XtraEditors.SimpleButton InternalTimeInfo;
        private DevExpress.XtraEditors.LabelControl label1;
        /// <summary>
        /// Filled and locked by StatusDialog_Load; the copy button reads its Text.
        /// </summary>
        private System.Windows.Forms.RichTextBox statusText;
        /// <summary>
        /// Starts at 50 with a low threshold of 30 on a 0–100 scale; Load overwrites the value with
        /// the logger's battery percentage.
        /// </summary>
        private WinFormsBatteryMeter batteryMeter;
        private DevExpress.XtraEditors.SimpleButton DownloadNowButton;
        private DevExpress.XtraEditors.SimpleButton OpenPDFButton;
        private DevExpress.XtraEditors.SimpleButton CopyToClipboardButton;
        }
    }
