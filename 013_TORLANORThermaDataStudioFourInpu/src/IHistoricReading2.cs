using MSDataSource.AddInViews;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Expansion to the IHistoricReading interface, not currently implemented.
    /// </summary>
    public interface IHistoricReading2 : IHistoricReading
    {
        /// <summary>
        /// Gets or sets the log number.
        /// </summary>
        /// <value>The log number.</value>
        int LogNumber { get; set; }

    }
}
