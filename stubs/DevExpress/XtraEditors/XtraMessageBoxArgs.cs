// Stands in for DevExpress.XtraEditors.XtraMessageBoxArgs (DevExpress WinForms, not served): what the box shows, and where its
// "do not show again" choice is kept (HKCU\Software\RegistryPath, value RegistryKey).

using System;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class XtraMessageBoxArgs
    {
        public IWin32Window Owner { get; set; }
        public string Text { get; set; }
        public string Caption { get; set; }
        public DefaultBoolean AllowHtmlText { get; set; }
        public DialogResult[] Buttons { get; set; }
        public string RegistryKey { get; set; }
        public string RegistryPath { get; set; }
        public bool DoNotShowAgainCheckBoxVisible { get; set; }

        public event EventHandler<XtraMessageShowingArgs> Showing;
        public event EventHandler<XtraMessageBoxLoadArgs> Load;
        public event EventHandler<XtraMessageBoxClosedArgs> Closed;

        internal void RaiseLoad(XtraMessageBoxLoadArgs e) => Load?.Invoke(this, e);
        internal void RaiseShowing(XtraMessageShowingArgs e) => Showing?.Invoke(this, e);
        internal void RaiseClosed(XtraMessageBoxClosedArgs e) => Closed?.Invoke(this, e);
    }
}
