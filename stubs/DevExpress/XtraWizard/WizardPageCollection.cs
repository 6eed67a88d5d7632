// Stands in for DevExpress.XtraWizard.WizardPageCollection (DevExpress WinForms, not served): the members the program calls.
using System.Collections.ObjectModel;

namespace DevExpress.XtraWizard
{
    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        public void AddRange(BaseWizardPage[] pages)
        {
            foreach (var page in pages)
            {
                Add(page);
            }
        }
    }
}
