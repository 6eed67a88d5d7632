// Stands in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialog (Windows API Code Pack, not served): the text
// and one button per command link on a modal WinForms form; a link's Click runs its handlers, which may Close it.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class TaskDialog : IDisposable
    {
        private Form form;
        private TaskDialogResult result = TaskDialogResult.None;

        public TaskDialog()
        {
            Controls = new TaskDialogControlCollection(this);
        }

        public string Text { get; set; }

        public string Caption { get; set; }

        public string InstructionText { get; set; }

        /// <summary>
        /// Not drawn on the form, unlike in the Code Pack dialog.
        /// </summary>
        public TaskDialogStandardIcon Icon { get; set; }

        public bool Cancelable { get; set; }

        public IntPtr OwnerWindowHandle { get; set; }

        public TaskDialogStartupLocation StartupLocation { get; set; }

        public TaskDialogControlCollection Controls { get; }

        public TaskDialogResult Show()
        {
            result = TaskDialogResult.None;
            using (form = new Form { Text = Caption, Width = 480, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, ControlBox = Cancelable })
            {
                form.StartPosition = StartupLocation == TaskDialogStartupLocation.CenterOwner ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(10) };
                if (!string.IsNullOrEmpty(InstructionText))
                    panel.Controls.Add(new Label { Text = InstructionText, AutoSize = true, MaximumSize = new Size(440, 0), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) });
                panel.Controls.Add(new Label { Text = Text, AutoSize = true, MaximumSize = new Size(440, 0) });
                foreach (var control in Controls)
                {
                    if (control is TaskDialogCommandLink link)
                    {
                        var button = new Button { Name = link.Name, Text = "➜ " + link.Text, Width = 430, Height = 36, TextAlign = ContentAlignment.MiddleLeft };
                        button.Click += (s, e) => { result = TaskDialogResult.CustomButtonClicked; link.RaiseClick(); };
                        panel.Controls.Add(button);
                    }
                }
                form.Controls.Add(panel);
                form.Height = 110 + 42 * Controls.Count;
                form.FormClosed += (s, e) => { if (result == TaskDialogResult.None) result = TaskDialogResult.Cancel; };
                // Control.FromHandle finds only WinForms windows, so a WPF owner handle gives null
                // and the form opens unowned, whereas the Code Pack passes the handle itself.
                var owner = Control.FromHandle(OwnerWindowHandle);
                if (owner != null)
                    form.ShowDialog(owner);
                else
                    form.ShowDialog();
            }
            form = null;
            return result;
        }

        /// <summary>
        /// Closes the dialog while it is shown.
        /// </summary>
        public void Close()
        {
            // With no dialog shown this throws nothing, whereas the Code Pack Close throws
            // InvalidOperationException.
            if (result == TaskDialogResult.None)
                result = TaskDialogResult.Close;
            form?.Close();
        }

        public void Dispose()
        {
            form?.Dispose();
        }
    }
}
