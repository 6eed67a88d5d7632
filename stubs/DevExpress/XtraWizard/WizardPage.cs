// Stands in for DevExpress.XtraWizard.WizardPage (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.
namespace DevExpress.XtraWizard
{
    public class WizardPage : BaseWizardPage
    {
        public string DescriptionText { get; set; }
    }
}
