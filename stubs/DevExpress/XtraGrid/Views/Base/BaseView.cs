// Stands in for DevExpress.XtraGrid.Views.Base.BaseView (DevExpress WinForms, not served): how a grid shows its rows.
namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public string Name { get; set; }

        public GridControl GridControl { get; set; }
    }
}
