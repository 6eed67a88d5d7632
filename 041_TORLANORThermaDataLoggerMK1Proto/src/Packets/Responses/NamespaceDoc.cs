namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets.Responses
{
    /// <summary>
    /// Replies from the logger. The logger's replies are the packet classes in
    /// TORLANOR.ThermaDataLoggerMK1.Protocol.Packets; callers import this namespace too.
    /// </summary>
    public static class NamespaceDoc
    {
    }
}
