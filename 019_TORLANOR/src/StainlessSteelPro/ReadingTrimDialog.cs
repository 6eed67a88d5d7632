/*
 * Builds a modal trim dialog from a status-and-calibration result. It works out the untrimmed
 * reading once, shows the current reading and trim, and recomputes a preview line each time the
 * trim box changes. OK wraps the box's value in a ThermaDataLiteTrim and closes; Cancel leaves
 * trimToSet unassigned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// Shows the logger's current reading and trim (from a status and calibration read) and lets
    /// the user choose a new trim of -3.0 to +3.0 in steps of 0.1. With OK, trimToSet holds the
    /// trim to write.
    /// </summary>
    internal class ReadingTrimDialog : XtraForm
    {
        /// <summary>
        /// This is the live reading with the current trim taken off; the preview adds the newly
        /// chosen trim back onto it.
        /// </summary>
        private readonly decimal _untrimmedReading;
        internal readonly NumericUpDown TrimBox;
        private readonly Label _trimmedReading;

        /// <summary>The trim chosen; set when the dialog closes with OK.</summary>
        public ThermaDataLiteTrim trimToSet;

        public ReadingTrimDialog(ConnectedStainlessSteelProLogger instrument, GetStatusAndCalibrationSupportObject status, IMSReadingFormat2 format)
        {
            var currentTrim = status.SensorInformation.SensorTrim.Reading;
            var live = status.LiveInformation?.CurrentReading;
            // Example: a live reading of 21.4 with a current trim of 0.5 gives 20.9, and choosing
            // a trim of -0.2 then previews 20.7. With no live reading, the value is 0 and the
            // preview shows n/a.
            _untrimmedReading = live == null ? 0m : live.Reading - currentTrim;

            Text = "Reading Trim - " + instrument.DisplayName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 140);

            var units = format?.Units ?? string.Empty;
            var current = new Label { Location = new Point(12, 9), Size = new Size(296, 20), Text = "Current reading: " + (live == null ? "n/a" : live.Reading.ToString("0.0") + units) + "  (trim " + currentTrim.ToString("0.0") + ")" };
            var trimLabel = new Label { Text = "New trim:", Location = new Point(12, 40), Size = new Size(80, 20) };
            // The current trim is clamped into -3.0 to 3.0 because NumericUpDown throws when Value
            // is set outside Minimum and Maximum. For the same reason, Minimum and Maximum are set
            // before Value in the initializer.
            TrimBox = new NumericUpDown { Location = new Point(100, 38), Size = new Size(80, 20), Minimum = -3.0m, Maximum = 3.0m, Increment = 0.1m, DecimalPlaces = 1, Value = Math.Max(-3.0m, Math.Min(3.0m, currentTrim)) };
            _trimmedReading = new Label { Location = new Point(12, 70), Size = new Size(296, 20) };
            var okButton = new Button { Text = "OK", Location = new Point(152, 105), Size = new Size(75, 23) };
            var cancelButton = new Button { Text = "Cancel", Location = new Point(233, 105), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            // The lambda captures the units and whether a live reading exists, so every later
            // preview uses the same values as the first one.
            TrimBox.ValueChanged += (s, e) => ShowTrimmedReading(units, live != null);
            okButton.Click += (s, e) =>
            {
                trimToSet = new ThermaDataLiteTrim { Reading = TrimBox.Value };
                DialogResult = DialogResult.OK;
            };
            Controls.AddRange(new Control[] { current, trimLabel, TrimBox, _trimmedReading, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // This direct call is needed because the initial Value was set before the handler was
            // attached, so ValueChanged never fired for it.
            ShowTrimmedReading(units, live != null);
        }

        private void ShowTrimmedReading(string units, bool haveReading)
        {
            // The 0.0 format rounds the sum to one decimal for display only; trimToSet takes
            // TrimBox.Value as it is.
            _trimmedReading.Text = "Reading with new trim: " + (haveReading ? (_untrimmedReading + TrimBox.Value).ToString("0.0") + units : "n/a");
        }
    }
}
