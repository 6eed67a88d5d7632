using System;
using System.IO;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// A ribbon button or menu item a viewer asks the host to show; changes reach the host
    /// through _PropertyChanged.
    /// </summary>
    public interface IButtonRequestObject
    {
        Guid Guid { get; }

        MemoryStream Icon { get; }

        bool IsChecked { get; set; }

        bool ShowString { get; }

        bool ShowIcon { get; }

        string Text { get; }

        /// <summary>
        /// Ribbon place as "Tab|Group", e.g. "&amp;Home|&amp;Views".
        /// </summary>
        string Category { get; }

        bool Visible { get; }

        bool Enabled { get; set; }

        MemoryStream ToolTipBodyImage { get; }

        string ToolTipBodyText { get; }

        MemoryStream ToolTipFooterImage { get; }

        string ToolTipFooterText { get; }

        bool ToolTipFooterVisible { get; }

        string ToolTipHeaderText { get; }

        bool ToolTipHeaderVisible { get; }

        event EventHandler<TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs> _PropertyChanged;
    }
}
