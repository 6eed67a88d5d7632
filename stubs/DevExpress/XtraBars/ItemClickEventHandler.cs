// Stands in for DevExpress.XtraBars.ItemClickEventHandler (DevExpress WinForms, not served).
namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
}
