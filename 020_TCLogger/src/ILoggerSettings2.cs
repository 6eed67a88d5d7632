namespace TCLogger
{
    /// <summary>
    /// Settings that can show the connected logger's battery level.
    /// </summary>
    public interface ILoggerSettings2 : ILoggerSettings
    {
        void OverrideBatteryLevel(byte b);
    }
}
