using System;
using System.IO;

namespace TORLANOR.ThermaDataStudio.AddInViews
{
    /// <summary>
    /// A ribbon button or menu item an add-in asks the host to show; changes reach the host
    /// through _PropertyChanged.
    /// </summary>
    public interface IButtonRequestObject
    {
        Guid Guid { get; }

        MemoryStream Icon { get; }

        bool IsChecked { get; }

        bool ShowString { get; }

        bool ShowIcon { get; }

        string Text { get; }

        /// <summary>
        /// Ribbon place as "Tab|Group", e.g. "&amp;Home|&amp;Views".
        /// </summary>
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

        event EventHandler<PropertyChangedEventArgs> _PropertyChanged;
    }
}
