// Stands in for PSTaskDialog.cTaskDialog (PSTaskDialog, not served): the command box as a plain WinForms form.
using System.Drawing;
using System.Windows.Forms;

namespace PSTaskDialog
{
    public static class cTaskDialog
    {
        /// <summary>
        /// Shows one button per entry of commandButtons ("Text\nDescription|Text\nDescription")
        /// and returns the index of the one clicked, or -1 when the box is cancelled.
        /// </summary>
        public static int ShowCommandBox(IWin32Window owner, string title, string mainInstruction, string content, string expandedInfo, string footer, string verificationText, string commandButtons, bool showCancelButton, eSysIcons mainIcon, eSysIcons footerIcon)
        {
            int clicked = -1;
            using (var form = new Form { Text = title, Width = 520, StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(10) };
                panel.Controls.Add(new Label { Text = mainInstruction, AutoSize = true, MaximumSize = new Size(480, 0), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) });
                if (!string.IsNullOrEmpty(content))
                    panel.Controls.Add(new Label { Text = content, AutoSize = true, MaximumSize = new Size(480, 0) });
                string[] buttons = (commandButtons ?? string.Empty).Split('|');
                for (int i = 0; i < buttons.Length; i++)
                {
                    int index = i;
                    var button = new Button { Text = buttons[i].Replace("\n", " - "), Width = 470, Height = 40, TextAlign = ContentAlignment.MiddleLeft, Name = "Command" + i };
                    button.Click += (s, e) => { clicked = index; form.DialogResult = DialogResult.OK; };
                    panel.Controls.Add(button);
                }
                if (showCancelButton)
                {
                    var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                    panel.Controls.Add(cancel);
                    form.CancelButton = cancel;
                }
                form.Controls.Add(panel);
                form.Height = 120 + 46 * buttons.Length + (string.IsNullOrEmpty(content) ? 0 : 40);
                form.ShowDialog(owner);
            }
            return clicked;
        }

        /// <summary>Kept for callers that ask for the emulated dialog; this stand-in always shows a WinForms one.</summary>
        public static bool ForceEmulationMode { get; set; }

        /// <summary>
        /// A message box: title, main instruction, content and expanded information in one WinForms message box.
        /// </summary>
        public static DialogResult MessageBox(IWin32Window owner, string title, string mainInstruction, string content, string expandedInfo, string footer, string verificationText, eTaskDialogButtons buttons, eSysIcons mainIcon, eSysIcons footerIcon)
        {
            string text = string.Join("\n\n", new[] { mainInstruction, content, expandedInfo, footer }).Trim();
            MessageBoxButtons boxButtons = buttons == eTaskDialogButtons.YesNo ? MessageBoxButtons.YesNo
                : buttons == eTaskDialogButtons.YesNoCancel ? MessageBoxButtons.YesNoCancel
                : buttons == eTaskDialogButtons.OKCancel ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
            return System.Windows.Forms.MessageBox.Show(owner, text, title, boxButtons);
        }
    }
}
