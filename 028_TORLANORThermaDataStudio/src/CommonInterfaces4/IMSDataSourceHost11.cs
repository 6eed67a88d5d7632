namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    /// <summary>
    /// Extend the DataSourceHost with measured Maximum and Minimum
    /// </summary>
    public interface IMSDataSourceHost11 : IMSDataSourceHost10
    {
        /// <summary>
        /// Update displayed maximum value, or clear it if passed null
        /// </summary>
        /// <param name="probeID">the probe whose displayed maximum is being updated</param>
        /// <param name="maximumValue">the value to pass</param>
        void SignalDisplayedMaximum(int probeID, decimal? maximumValue);
        /// <summary>
        /// Update displayed minimum value, or clear it if passed null
        /// </summary>
        /// <param name="probeID">the probe whose displayed minimum is being updated</param>
        /// <param name="minimumValue">the value to pass</param>
        void SignalDisplayedMinimum(int probeID, decimal? minimumValue);
    }
}
