// Stands in for DevExpress.XtraBars.ItemClickEventArgs (DevExpress WinForms, not served).
using System;

namespace DevExpress.XtraBars
{
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarButtonItem item)
        {
            Item = item;
        }

        public BarButtonItem Item { get; }
    }
}
