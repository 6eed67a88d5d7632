namespace TORLANOR.ThermaDataLogger.FourChannel.Wrapper
{
    /// <summary>
    /// The wrapper switches on the packet number byte and casts these to the requested packet number,
    /// so here they are an enum over the same wire values as the protocol's PacketNumbers.
    /// </summary>
    internal enum PacketNumbers : byte
    {
        RequestInformationPacket = 1,
        InstrumentConfigurationPacket = 2,
        InstrumentStatusPacket = 3,
        AlarmSettingsPacket = 4,
        SavedReadingsPacket = 5,
        ActionPacket = 6,
        InstrumentFactoryConfiguration = 7,
        ProductionPacket = 8,
        InputNames12Packet = 10,
        TrimSettingsPacket = 11,
        InputNames34Packet = 12,
    }
}
