// Stands in for DevExpress.XtraWizard.BaseWizardPage (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.
namespace DevExpress.XtraWizard
{
    public class BaseWizardPage : System.Windows.Forms.Panel
    {
        public override string Text { get; set; }
    }
}
