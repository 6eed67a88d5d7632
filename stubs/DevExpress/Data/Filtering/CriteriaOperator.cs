// Stands in for DevExpress.Data.Filtering.CriteriaOperator (DevExpress WinForms, not served). The program imports this namespace and calls nothing in it; the class gives the namespace its place in the assembly.

namespace DevExpress.Data.Filtering
{
    public abstract class CriteriaOperator
    {
    }
}
