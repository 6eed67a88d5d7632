using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Shows one options page on its own, with OK and Cancel; OK tells the page to store its values.
    /// </summary>
    internal class StandAlongOptionsHost : Form
    {
        private readonly Control page;

        public StandAlongOptionsHost(Control page)
        {
            this.page = page;
            Size = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(6) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "Cancel" };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "OK" };
            ok.Click += (s, e) => StorePage(this.page);
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            page.Dock = DockStyle.Fill;
            Controls.Add(page);
            Controls.Add(buttons);
        }

        /// <summary>
        /// The pages store their values in their GlobalOKButtonPressed (whatever its casing).
        /// </summary>
        internal static void StorePage(Control page)
        {
            page.GetType().GetMethod("GlobalOKButtonPressed", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(page, null);
        }
    }
}
