using System.Drawing;

namespace TORLANOR.ThermaDataStudio.AddInViews
{
    /// <summary>
    /// An options page that tells the host its smallest size.
    /// </summary>
    public interface IOptionsPage2 : IOptionsPage
    {
        Point MinimumSize { get; }
    }
}
