using System.Globalization;
using System.Windows.Forms;

namespace TCLogger
{
    /// <summary>
    /// A message box that reads right to left when the user's language does.
    /// </summary>
    internal static class RtlAwareMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            MessageBoxOptions options = 0;
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                options = MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
            }
            return MessageBox.Show(text, caption, buttons, icon, defaultButton, options);
        }
    }
}
