/*
 * Dialog for changing a logger's reading trims and trim password, built on a ConfigPacket already
 * read from that device. The spinners start from the packet's trims, showing 0 for invalid ones,
 * and are bounded by a limit chosen from the packet's units. Live readings are fetched on Load and
 * on each Refresh click. Set Trim packs the edited trims and password into a FactoryResetTrims and
 * sends them with the packet's own settings through TCLoggerOperations.SendSettings, then closes
 * the dialog with OK.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// Sets the reading trim of each input (an offset added to its readings, within ±3 °C or
    /// ±5.4 °F in the logger's units) and the password that protects it, beside the live readings (shown as
    /// temperatures, probe id -1: no look-up in the open document).
    /// </summary>
    internal class ReadingTrim : XtraForm
    {
        private readonly IConnectedDevice device;
        private readonly IMSReadingFormat readingFormat;
        /// <summary>
        /// The configuration read from the device. Its units, clock format, date format and
        /// settings are reused when the trims are sent.
        /// </summary>
        private readonly ConfigPacket config;
        /// <summary>
        /// Trims are edited in tenths of a degree: one decimal place, stepping by 0.1.
        /// </summary>
        private readonly NumericUpDown trim1 = new NumericUpDown { DecimalPlaces = 1, Increment = 0.1M };
        private readonly NumericUpDown trim2 = new NumericUpDown { DecimalPlaces = 1, Increment = 0.1M };
        /// <summary>
        /// At most 8 characters can be typed, the same length PromptForAndValidatePassword
        /// compares.
        /// </summary>
        private readonly TextEdit password = new TextEdit { PasswordChar = '*', MaxLength = 8, Width = 120 };
        private readonly LabelControl live = new LabelControl { AutoSize = true };

        public ReadingTrim(IConnectedDevice device, IMSReadingFormat readingFormat, ConfigPacket config)
        {
            this.device = device;
            this.readingFormat = readingFormat;
            this.config = config;
            Text = "Reading Trim for #" + config.SerialNumber;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 240);

            // Any units other than DegreesC take the 5.4 limit. So both spinners range from -3.0
            // to 3.0 in °C and from -5.4 to 5.4 otherwise.
            var limit = config.Units == TCLoggerTemperatureUnits.DegreesC ? 3.0M : 5.4M;
            // Minimum and Maximum are set before Value, because NumericUpDown throws for a Value
            // outside its range.
            trim1.Minimum = trim2.Minimum = -limit;
            trim1.Maximum = trim2.Maximum = limit;
            trim1.Value = config.Input1Trim.IsValid ? config.Input1Trim.Value : 0.0M;
            trim2.Value = config.Input2Trim.IsValid ? config.Input2Trim.Value : 0.0M;
            // The current password is filled in, so leaving it untouched sends the same password
            // back.
            password.Text = config.TrimPassword;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.Controls.Add(new LabelControl { Text = "Input 1 trim (" + config.Units.GetPrintable() + "):", AutoSize = true });
            table.Controls.Add(trim1);
            table.Controls.Add(new LabelControl { Text = "Input 2 trim (" + config.Units.GetPrintable() + "):", AutoSize = true });
            table.Controls.Add(trim2);
            table.Controls.Add(new LabelControl { Text = "Trim password:", AutoSize = true });
            table.Controls.Add(password);
            table.Controls.Add(live);
            // The live-reading line spans both columns below the inputs.
            table.SetColumnSpan(live, 2);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new SimpleButton { Text = "Close", DialogResult = DialogResult.Cancel };
            var send = new SimpleButton { Text = "Set Trim" };
            var refresh = new SimpleButton { Text = "Refresh" };
            send.Click += (sender, e) => SendTrims();
            refresh.Click += (sender, e) => UpdateLiveReadings();
            buttons.Controls.AddRange(new Control[] { cancel, send, refresh });
            Controls.Add(table);
            Controls.Add(buttons);
            CancelButton = cancel;
            Load += (sender, e) => UpdateLiveReadings();
        }

        internal NumericUpDown Input1Trim => trim1;
        internal TextEdit Password => password;

        private void UpdateLiveReadings()
        {
            // Null is taken as no reply from the logger, and the message replaces the previous
            // readings.
            var readings = TCLoggerOperations.GetLiveReadings(device);
            if (readings == null)
            {
                live.Text = "The logger did not answer.";
                return;
            }
            live.Text = "Now reading: input 1 " + readingFormat.FormatForDisplay(-1, readings.Input1LiveReading, true)
                + ", input 2 " + readingFormat.FormatForDisplay(-1, readings.Input2LiveReading, true);
        }

        /// <summary>
        /// Sends the trims and password with the logger's own settings, dated now.
        /// </summary>
        internal void SendTrims()
        {
            // The units come from the packet. Each trim is created with WidestLimits as its input
            // type, from the spinner value already bounded above.
            var trims = new FactoryResetTrims(config.Units)
            {
                TrimPassword = password.Text,
                Input1Trim = TCLoggerTrim.Create(trim1.Value, config.Units, ThermoCoupleInputType.WidestLimits),
                Input2Trim = TCLoggerTrim.Create(trim2.Value, config.Units, ThermoCoupleInputType.WidestLimits)
            };
            // The wrapper supplies the logger's settings as they were read, so from this form only
            // the trims and the password go into the send.
            TCLoggerOperations.SendSettings(new ConfigPacketWrapper(config), device, false, config.Units, config.ClockFormat, config.DateFormat, trims);
            // The dialog closes with OK as soon as SendSettings returns; no reply is checked here.
            DialogResult = DialogResult.OK;
        }
    }
}
