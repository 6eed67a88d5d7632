// Stands in for DevExpress.XtraWizard.WizardCommandButtonClickEventHandler (DevExpress WinForms, not served).
namespace DevExpress.XtraWizard
{
    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);
}
