/*
 * Gates trim changes behind the password the logger holds. OK compares the typed text with it
 * exactly, case included. A match closes with Yes; otherwise a red notice shows and the text is
 * selected for retyping. Cancel or Escape closes with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TORLANOR.ThermaDataLite
{
    /// <summary>
    /// Asks for the trim password the logger holds before its trim may be changed. Closes with Yes
    /// when the password typed matches it exactly, Cancel when the user gives up; a wrong password
    /// keeps the dialog open.
    /// </summary>
    internal class ReadingTrimEnterOldPasswordDialog : XtraForm
    {
        private readonly string _trimPassword;
        internal readonly TextBox PasswordBox;
        internal readonly Button OkButton;
        internal readonly Label WrongPasswordLabel;

        public ReadingTrimEnterOldPasswordDialog(string trimPassword)
        {
            _trimPassword = trimPassword;
            Text = "Reading Trim - Enter Password";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 110);

            var prompt = new Label { Text = "This instrument's reading trim is protected by a password. Enter it to continue.", Location = new Point(12, 9), Size = new Size(296, 30) };
            // Input is masked and capped at 16 characters.
            PasswordBox = new TextBox { Location = new Point(12, 42), Size = new Size(296, 20), UseSystemPasswordChar = true, MaxLength = 16 };
            // Hidden until the first wrong attempt, and it stays shown after that, even while
            // retyping.
            WrongPasswordLabel = new Label { Text = "Incorrect password", ForeColor = Color.Red, Location = new Point(12, 80), Size = new Size(130, 20), Visible = false };
            OkButton = new Button { Text = "OK", Location = new Point(152, 75), Size = new Size(75, 23) };
            var cancelButton = new Button { Text = "Cancel", Location = new Point(233, 75), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own, so the form closes only when the handler sets
            // Yes.
            OkButton.Click += OkButton_Click;
            Controls.AddRange(new Control[] { prompt, PasswordBox, WrongPasswordLabel, OkButton, cancelButton });
            AcceptButton = OkButton;
            CancelButton = cancelButton;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Ordinal comparison, so "abc" does not match "ABC". Text is never null, so a null
            // stored password matches nothing, while an empty one matches an empty box.
            if (string.Equals(PasswordBox.Text, _trimPassword, StringComparison.Ordinal))
            {
                DialogResult = DialogResult.Yes;
            }
            else
            {
                WrongPasswordLabel.Visible = true;
                // Selecting the text lets the next keystrokes replace the wrong entry.
                PasswordBox.SelectAll();
            }
        }
    }
}
