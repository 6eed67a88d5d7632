namespace TCLogger
{
    /// <summary>
    /// A logger found on the bus that can be opened.
    /// </summary>
    public interface IDeviceAvailableToConnect
    {
        string Path { get; }

        string DisplayName { get; }
    }
}
