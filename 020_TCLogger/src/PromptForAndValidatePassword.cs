/*
 * Modal prompt that compares a typed password with the one it was given. OK (or Enter) runs the
 * check and closes the form with DialogResult.OK only on a match. A mismatch shows a message and
 * leaves the form open for another try, and Cancel closes it with DialogResult.Cancel.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TCLogger
{
    /// <summary>
    /// Asks for the logger's trim password; closes with OK only when the password entered matches.
    /// </summary>
    internal class PromptForAndValidatePassword : XtraForm
    {
        /// <summary>
        /// The expected password; the comparison with it is exact and case-sensitive.
        /// </summary>
        private readonly string password;
        private readonly TextEdit passwordText = new TextEdit { PasswordChar = '*', Dock = DockStyle.Top };

        public PromptForAndValidatePassword(string password)
        {
            this.password = password;
            Text = "Reading Trim Password";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(300, 90);
            var prompt = new LabelControl { Text = "Enter the logger's reading trim password:", Dock = DockStyle.Top };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new SimpleButton { Text = "OK" };
            // OK has no DialogResult of its own, so a click closes the form only when
            // CheckPassword sets one.
            ok.Click += (sender, e) => CheckPassword(passwordText.Text);
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(passwordText);
            Controls.Add(prompt);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The logger keeps at most 8 characters of its password, so only those are compared.
        /// </summary>
        internal void CheckPassword(string entered)
        {
            // For example, "abcdefghij" is cut to "abcdefgh" before the comparison, so any extra
            // characters typed are ignored.
            if (entered.Length > 8)
            {
                entered = entered.Substring(0, 8);
            }
            if (entered == password)
            {
                // Setting DialogResult on a modal form closes it.
                DialogResult = DialogResult.OK;
                return;
            }
            // A failed check only warns; the form stays open with the entry still in the box.
            XtraMessageBox.Show("The password is not correct.", Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
    }
}
