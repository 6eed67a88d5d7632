namespace TORLANOR.ThermaDataStudio.DataWindow
{
    /// <summary>
    /// A mark on the data window's scroll bar: the row where a log of a multi-log document starts,
    /// with the text describing that log.
    /// </summary>
    public class DisplayLogStartItem
    {
        public DisplayLogStartItem(int position, string description)
        {
            Position = position;
            Description = description;
        }

        /// <summary>The data row the log starts at (clicking the mark scrolls there).</summary>
        public int Position { get; }

        /// <summary>"Log N" and its start time.</summary>
        public string Description { get; }
    }
}
