// Stands in for DevExpress.XtraEditors.XtraMessageBox (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, DevExpress.Utils.DefaultBoolean allowHtmlText)
        {
            // The allowHtmlText argument is ignored and tags are always removed, so the text shows
            // plain; DevExpress draws the HTML formatting when it is True.
            return MessageBox.Show(owner, StripHtml(text), caption, buttons, icon);
        }

        /// <summary>
        /// Shows the box the args describe: a kept "do not show again" answer is returned without showing it.
        /// </summary>
        public static DialogResult Show(XtraMessageBoxArgs args)
        {
            var load = new XtraMessageBoxLoadArgs(args);
            args.RaiseLoad(load);
            if (load.RestoredResult.HasValue)
            {
                return load.RestoredResult.Value;
            }

            using (var form = new XtraForm { Text = args.Caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
            {
                var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
                // Tags are stripped whatever args.AllowHtmlText says, unlike DevExpress, which
                // formats the HTML when it is allowed.
                layout.Controls.Add(new Label { Text = StripHtml(args.Text), AutoSize = true, MaximumSize = new System.Drawing.Size(480, 0) });
                var doNotShowAgain = new CheckBox { Text = "Do not show this message again", AutoSize = true, Visible = args.DoNotShowAgainCheckBoxVisible };
                layout.Controls.Add(doNotShowAgain);
                form.Controls.Add(layout);
                var x = 12;
                foreach (var result in args.Buttons ?? new[] { DialogResult.OK })
                {
                    // the buttons are the form's own controls, so Showing handlers find them there
                    form.Controls.Add(new SimpleButton { Text = result.ToString(), DialogResult = result, Location = new System.Drawing.Point(x, layout.PreferredSize.Height + 6) });
                    x += 90;
                }
                args.RaiseShowing(new XtraMessageShowingArgs(form));
                var answer = form.ShowDialog(args.Owner);
                args.RaiseClosed(new XtraMessageBoxClosedArgs(args, answer, doNotShowAgain.Checked));
                return answer;
            }
        }

        private static string StripHtml(string text)
        {
            return System.Text.RegularExpressions.Regex.Replace(text ?? string.Empty, "<[^>]+>", string.Empty);
        }
    }
}
