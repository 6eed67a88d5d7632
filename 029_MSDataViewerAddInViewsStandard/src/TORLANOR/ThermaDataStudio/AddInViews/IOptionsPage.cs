using System;
using System.Windows;

namespace TORLANOR.ThermaDataStudio.AddInViews
{
    /// <summary>
    /// A page an add-in adds to the host's options dialog.
    /// </summary>
    public interface IOptionsPage
    {
        string Caption { get; }

        Guid pageReference { get; }

        FrameworkElement page { get; }

        string Title { get; }
    }
}
