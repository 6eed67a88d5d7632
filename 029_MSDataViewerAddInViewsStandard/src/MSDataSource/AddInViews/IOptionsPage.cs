using System;
using System.Windows;

namespace MSDataSource.AddInViews
{
    /// <summary>
    /// A WPF page the host shows in its options dialog.
    /// </summary>
    public interface IOptionsPage
    {
        string Caption { get; }

        Guid pageReference { get; }

        FrameworkElement page { get; }

        string Title { get; }
    }
}
