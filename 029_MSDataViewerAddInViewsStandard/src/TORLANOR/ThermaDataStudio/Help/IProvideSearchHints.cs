using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.Help
{
    /// <summary>
    /// An add-in offering entries for the host's search box.
    /// </summary>
    public interface IProvideSearchHints
    {
        IList<INativeSearchPlaceToHint> Hints { get; }
    }
}
