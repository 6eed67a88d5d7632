// Stands in for DevExpress.XtraEditors.XtraInputBox (DevExpress WinForms, not served): asks for one line of text.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public static class XtraInputBox
    {
        /// <summary>The text entered, or null when cancelled.</summary>
        public static string Show(string prompt, string title, string defaultResponse)
        {
            using (var form = new Form { Text = title, Size = new Size(420, 150), StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false })
            {
                var box = new TextBox { Left = 10, Top = 36, Width = 380, Text = defaultResponse, Name = "response" };
                var ok = new Button { Text = "OK", Left = 230, Top = 70, DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Cancel", Left = 315, Top = 70, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { new Label { Text = prompt, Left = 10, Top = 10, Width = 380 }, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
