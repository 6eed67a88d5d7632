/*
 * Shows a modal list of connected loggers, labelled by their display name, with the first one
 * preselected. Double-clicking an entry, or pressing OK, closes the dialog with OK. SelectedLogger
 * then returns the chosen device.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TCLogger
{
    /// <summary>
    /// Asks which of the connected loggers to use.
    /// </summary>
    internal class SelectLoggerToConnectTo : XtraForm
    {
        private readonly ListBox loggers = new ListBox { Dock = DockStyle.Fill };

        public SelectLoggerToConnectTo(IList<IDeviceAvailableToConnect> connectedDevices)
        {
            Text = "Select Logger";
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(loggers);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            // The list shows each device's DisplayName but holds the device object itself, which
            // is what SelectedLogger returns.
            loggers.DisplayMember = nameof(IDeviceAvailableToConnect.DisplayName);
            foreach (var device in connectedDevices)
            {
                loggers.Items.Add(device);
            }
            // Throws if connectedDevices is empty, so callers must pass at least one device.
            loggers.SelectedIndex = 0;
            // Setting DialogResult on a modal form closes it, so a double-click acts like pressing
            // OK.
            loggers.DoubleClick += (sender, e) => { DialogResult = DialogResult.OK; };
        }

        public IDeviceAvailableToConnect SelectedLogger => loggers.SelectedItem as IDeviceAvailableToConnect;
    }
}
