/*
 * Extends an options page with the minimum size it asks for.
 */
using System.Drawing;

namespace MSDataSource.AddInViews
{
    public interface IOptionsPage2 : IOptionsPage
    {
        Point MinimumSize { get; }
    }
}
