using System;

namespace TORLANOR.ThermaDataStudio.Help
{
    /// <summary>
    /// One search entry: two display lines, the words that find it and what it does.
    /// </summary>
    public interface INativeSearchPlaceToHint
    {
        Guid ExtensionID { get; }

        string DisplayLine1 { get; }

        string DisplayLine2 { get; }

        string[] StringsToMatch { get; }

        /// <summary>
        /// Runs the entry's action.
        /// </summary>
        void Execute();
    }
}
