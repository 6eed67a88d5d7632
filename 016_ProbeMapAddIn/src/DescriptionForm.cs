/*
 * Builds a fixed-size modal dialog with one text box, filled with the given text, and OK and
 * Cancel buttons. The caller shows it and, when it closes with OK, reads the edited text from
 * Description. Enter presses OK and Esc presses Cancel, through AcceptButton and CancelButton.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ProbeMapAddIn
{
    /// <summary>
    /// Asks for a name or description, starting from the current one.
    /// </summary>
    internal class DescriptionForm : XtraForm
    {
        private readonly TextBox descriptionTextBox = new TextBox();

        public DescriptionForm(string title, string description, bool selectText)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(320, 80);

            descriptionTextBox.SetBounds(10, 10, 300, 24);
            descriptionTextBox.Text = description;
            // When selectText is set, the whole current text is selected before the form is shown.
            if (selectText)
            {
                descriptionTextBox.SelectAll();
            }

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 154, Top = 45, Width = 75 };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 235, Top = 45, Width = 75 };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { descriptionTextBox, okButton, cancelButton });
        }

        /// <summary>
        /// Description reads the text box directly, so it returns the edited text even after
        /// Cancel; callers must check the dialog result before using it.
        /// </summary>
        public string Description => descriptionTextBox.Text;
    }
}
