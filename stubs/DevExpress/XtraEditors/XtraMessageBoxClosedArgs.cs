// Stands in for DevExpress.XtraEditors.XtraMessageBoxClosedArgs (DevExpress WinForms, not served): SaveToRegistry keeps the
// answer when "do not show again" was ticked.

using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DevExpress.XtraEditors
{
    public class XtraMessageBoxClosedArgs : EventArgs
    {
        private readonly XtraMessageBoxArgs args;
        private readonly bool doNotShowAgain;

        public XtraMessageBoxClosedArgs(XtraMessageBoxArgs args, DialogResult result, bool doNotShowAgain)
        {
            this.args = args;
            this.doNotShowAgain = doNotShowAgain;
            Result = result;
        }

        public DialogResult Result { get; }

        public void SaveToRegistry()
        {
            if (doNotShowAgain)
            {
                using (var key = Registry.CurrentUser.CreateSubKey("Software\\" + args.RegistryPath))
                {
                    key.SetValue(args.RegistryKey, Result.ToString());
                }
            }
        }
    }
}
