using System;
using System.Windows;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// A page a viewer adds to the host's options dialog.
    /// </summary>
    public interface IOptionsPage
    {
        string Caption { get; }

        Guid pageReference { get; }

        FrameworkElement page { get; }

        string Title { get; }
    }
}
