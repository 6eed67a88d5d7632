// Stands in for DevExpress.XtraBars.Ribbon.RecentItemCollection (DevExpress WinForms, not served).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars.Ribbon
{
    public class RecentItemCollection : Collection<RecentItemBase>
    {
        public void AddRange(IEnumerable<RecentItemBase> items)
        {
            foreach (var item in items)
                Add(item);
        }
    }
}
