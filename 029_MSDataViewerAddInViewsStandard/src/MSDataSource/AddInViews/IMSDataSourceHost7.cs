namespace MSDataSource.AddInViews
{
    /// <summary>
    /// Adds the wireless probe values.
    /// </summary>
    public interface IMSDataSourceHost7 : IMSDataSourceHost3
    {
        void SignalBatteryLevel(int probeID, int batteryLevel);

        void SignalSignalStrength(int probeID, int signalStrength);
    }
}
