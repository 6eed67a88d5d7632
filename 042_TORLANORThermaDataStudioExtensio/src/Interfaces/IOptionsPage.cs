/*
 * Settable state for an options page: caption, id, dirty flag, minimum size as a Point, selection
 * and visibility.
 */
using System;
using System.Drawing;
using TORLANOR.ThermaDataStudio.Extension.Utils;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces
{
    public interface IOptionsPage
    {
        string Caption { get; set; }
        Guid Id { get; set; }
        bool IsDirty { get; set; }
        Point MinimumSize { get; set; }
        bool Selected { get; set; }
        bool Visible { get; set; }
    }
}
