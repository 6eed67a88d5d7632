// Stands in for DevExpress.XtraWizard.WizardCommandButtonClickEventArgs (DevExpress WinForms, not served): the members the program calls.
using System;

namespace DevExpress.XtraWizard
{
    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page)
        {
            Page = page;
        }

        public BaseWizardPage Page { get; }

        /// <summary>Set to stay on the page.</summary>
        public bool Handled { get; set; }
    }
}
