// Stands in for DevExpress.XtraEditors.XtraMessageShowingArgs (DevExpress WinForms, not served): the box's form, before it shows.

using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraMessageShowingArgs : EventArgs
    {
        public XtraMessageShowingArgs(Form form)
        {
            Form = form;
        }

        public Form Form { get; }
    }
}
