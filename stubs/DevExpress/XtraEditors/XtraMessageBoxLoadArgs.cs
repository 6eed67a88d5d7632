// Stands in for DevExpress.XtraEditors.XtraMessageBoxLoadArgs (DevExpress WinForms, not served): RestoreFromRegistry reads a
// kept "do not show again" answer, and then the box is not shown.

using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DevExpress.XtraEditors
{
    public class XtraMessageBoxLoadArgs : EventArgs
    {
        private readonly XtraMessageBoxArgs args;

        public XtraMessageBoxLoadArgs(XtraMessageBoxArgs args)
        {
            this.args = args;
        }

        public DialogResult? RestoredResult { get; private set; }

        public void RestoreFromRegistry()
        {
            using (var key = Registry.CurrentUser.OpenSubKey("Software\\" + args.RegistryPath))
            {
                if (key?.GetValue(args.RegistryKey) is string stored && Enum.TryParse(stored, out DialogResult result))
                {
                    RestoredResult = result;
                }
            }
        }
    }
}
