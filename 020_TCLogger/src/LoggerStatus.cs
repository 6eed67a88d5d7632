/*
 * Status window that asks the connected logger for its configuration through
 * TCLoggerOperations.GetConfiguration and prints it as plain text lines in a single label. The
 * query runs when the form loads and again on each Refresh click, so the text can change while the
 * window is open. A null answer replaces the whole text with a message. Readings and trims are
 * formatted by the host's reading format rather than printed raw.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// Shows the connected logger's status, read from it when the form opens and on Refresh. Its readings and trims
    /// are the logger's own, shown as temperatures (probe id -1: no look-up in the open document).
    /// </summary>
    internal class LoggerStatus : XtraForm
    {
        private readonly IConnectedDevice device;
        private readonly IMSReadingFormat2 readingFormat;
        private readonly LabelControl details = new LabelControl { Dock = DockStyle.Fill, Padding = new Padding(8) };

        public LoggerStatus(IConnectedDevice device, IMSReadingFormat2 readingFormat)
        {
            this.device = device;
            this.readingFormat = readingFormat;
            Text = "Logger Status";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 320);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var close = new SimpleButton { Text = "Close", DialogResult = DialogResult.Cancel };
            var refresh = new SimpleButton { Text = "Refresh" };
            refresh.Click += (sender, e) => UpdateDetails();
            buttons.Controls.Add(close);
            buttons.Controls.Add(refresh);
            Controls.Add(details);
            Controls.Add(buttons);
            CancelButton = close;
            // The first query waits for Load, so the device is asked only when the form is being
            // shown, not when it is built.
            Load += (sender, e) => UpdateDetails();
        }

        /// <summary>
        /// Exposes the text on display without handing out the label control.
        /// </summary>
        internal string StatusText => details.Text;

        private void UpdateDetails()
        {
            var config = TCLoggerOperations.GetConfiguration(device);
            // A null configuration is treated as no reply. The old text is replaced rather than
            // kept, so stale values are not left on screen.
            if (config == null)
            {
                details.Text = "The logger did not answer.";
                return;
            }
            var sb = new StringBuilder();
            sb.AppendLine("Serial number: " + config.SerialNumber);
            sb.AppendLine("Title: " + config.DeviceName);
            sb.AppendLine("Status: " + config.Status);
            sb.AppendLine("Readings stored: " + config.NumberOfReadingsValid);
            // Any value other than Two prints as 1.
            sb.AppendLine("Inputs: " + (config.NumberOfInputsValid == NumberOfInputsEnum.Two ? "2" : "1"));
            sb.AppendLine("Log interval: " + TimeSpan.FromSeconds(config.LogIntervalInSeconds));
            // Missing times print as a dash instead of an empty value.
            sb.AppendLine("Log started: " + (config.LogStartTime?.ToString() ?? "-"));
            sb.AppendLine("Logger clock: " + (config.RealTimeClock?.ToString() ?? "-"));
            sb.AppendLine("Battery level: " + config.BatteryLevel);
            sb.AppendLine("Firmware: " + config.LoggerFirmwareVersion);
            sb.AppendLine("Last reading input 1: " + readingFormat.FormatForDisplay(-1, config.Input1LastReading, true, false));
            // Input 2's last reading is listed only for a two-input logger, but both trims are
            // always listed.
            if (config.NumberOfInputsValid == NumberOfInputsEnum.Two)
            {
                sb.AppendLine("Last reading input 2: " + readingFormat.FormatForDisplay(-1, config.Input2LastReading, true, false));
            }
            sb.AppendLine("Trim input 1: " + readingFormat.FormatForDisplay(-1, config.Input1Trim, true));
            sb.AppendLine("Trim input 2: " + readingFormat.FormatForDisplay(-1, config.Input2Trim, true));
            // The text is built in full before it is assigned, so the label changes once per
            // query.
            details.Text = sb.ToString();
        }
    }
}
