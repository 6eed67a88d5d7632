// Stands in for Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialog (Windows API Code Pack, not served):
// a WinForms dialog with a file name box, a file type list and the added controls as buttons.
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public abstract class CommonFileDialog : IDisposable
    {
        protected CommonFileDialog()
        {
            Filters = new CommonFileDialogFilterCollection();
            Controls = new CommonFileDialogControlCollection(this);
        }

        public CommonFileDialogFilterCollection Filters { get; }

        public CommonFileDialogControlCollection Controls { get; }

        public Guid CookieIdentifier { get; set; }

        public bool EnsureValidNames { get; set; }

        public string InitialDirectory { get; set; }

        public string DefaultFileName { get; set; }

        public string DefaultExtension { get; set; }

        public string FileName { get; protected set; }

        /// <summary>1-based, as the native dialog reports it.</summary>
        public int SelectedFileTypeIndex { get; private set; } = 1;

        public event EventHandler FileTypeChanged;

        protected abstract string Title { get; }

        /// <summary>The native dialog behind this one, for its window.</summary>
        internal abstract object GetNativeFileDialog();

        public CommonFileDialogResult ShowDialog()
        {
            using (var form = new Form { Text = Title, Width = 560, Height = 180, StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false })
            {
                // The folder with its separator, then the default name: with none, the box holds no file name.
                var folder = string.IsNullOrEmpty(InitialDirectory) ? string.Empty : InitialDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var name = new TextBox { Left = 110, Top = 12, Width = 420, Name = "FileName", Text = folder + DefaultFileName };
                var types = new ComboBox { Left = 110, Top = 44, Width = 420, DropDownStyle = ComboBoxStyle.DropDownList, Name = "FileType" };
                foreach (var filter in Filters)
                    types.Items.Add(filter);
                if (types.Items.Count > 0)
                    types.SelectedIndex = 0;
                types.SelectedIndexChanged += (s, e) =>
                {
                    SelectedFileTypeIndex = types.SelectedIndex + 1;
                    DefaultFileName = Path.GetFileName(name.Text);
                    FileTypeChanged?.Invoke(this, EventArgs.Empty);
                    name.Text = Path.Combine(Path.GetDirectoryName(name.Text) ?? string.Empty, DefaultFileName ?? string.Empty);
                };
                form.Controls.Add(new Label { Left = 10, Top = 15, Width = 95, Text = "File name:" });
                form.Controls.Add(new Label { Left = 10, Top = 47, Width = 95, Text = "Save as type:" });
                form.Controls.Add(name);
                form.Controls.Add(types);
                int left = 10;
                foreach (var control in Controls)
                {
                    if (control is CommonFileDialogButton button)
                    {
                        var b = new Button { Left = left, Top = 90, Width = 90, Text = button.Text };
                        b.Click += (s, e) => button.RaiseClick();
                        form.Controls.Add(b);
                        left += 100;
                    }
                }
                var ok = new Button { Left = 360, Top = 90, Width = 80, Text = "Save", DialogResult = DialogResult.OK };
                var cancel = new Button { Left = 450, Top = 90, Width = 80, Text = "Cancel", DialogResult = DialogResult.Cancel };
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // As the system dialog, Save with no file name (or a blank one) keeps the dialog open.
                form.FormClosing += (s, e) => e.Cancel = form.DialogResult == DialogResult.OK && string.IsNullOrWhiteSpace(Path.GetFileName(name.Text));
                if (form.ShowDialog() != DialogResult.OK || (EnsureValidNames && name.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0))
                    return CommonFileDialogResult.Cancel;
                // A name typed without a folder goes into the dialog's folder, as in the system dialog.
                FileName = ApplyExtension(Path.Combine(InitialDirectory ?? string.Empty, name.Text));
                return CommonFileDialogResult.Ok;
            }
        }

        protected virtual string ApplyExtension(string fileName)
        {
            return fileName;
        }

        public void Dispose()
        {
        }
    }
}
