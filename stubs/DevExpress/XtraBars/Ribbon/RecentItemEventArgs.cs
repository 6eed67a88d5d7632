// Stands in for DevExpress.XtraBars.Ribbon.RecentItemEventArgs (DevExpress WinForms, not served).
using System;

namespace DevExpress.XtraBars.Ribbon
{
    public class RecentItemEventArgs : EventArgs
    {
        public RecentItemEventArgs(RecentItemBase item)
        {
            Item = item;
        }

        public RecentItemBase Item { get; }
    }
}
