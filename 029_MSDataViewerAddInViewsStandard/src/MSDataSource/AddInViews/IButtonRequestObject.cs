using System;
using System.IO;

namespace MSDataSource.AddInViews
{
    /// <summary>
    /// A ribbon button a data source asks the host to show. Change notification is not part of
    /// this view: the data sources' buttons raise it through the studio's own button views.
    /// </summary>
    public interface IButtonRequestObject
    {
        Guid Guid { get; }

        MemoryStream Icon { get; }

        bool IsChecked { get; }

        bool ShowString { get; }

        bool ShowIcon { get; }

        string Text { get; }

        string Category { get; }

        bool Visible { get; }

        bool Enabled { get; }

        MemoryStream ToolTipBodyImage { get; }

        string ToolTipBodyText { get; }

        MemoryStream ToolTipFooterImage { get; }

        string ToolTipFooterText { get; }

        bool ToolTipFooterVisible { get; }

        string ToolTipHeaderText { get; }

        bool ToolTipHeaderVisible { get; }
    }
}
