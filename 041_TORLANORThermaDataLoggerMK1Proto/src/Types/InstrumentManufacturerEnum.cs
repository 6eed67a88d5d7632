namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    
    /// <summary>
    /// Device Manufacturer type
    /// </summary>
    public enum InstrumentManufacturerEnum
    {
        /// <summary>
        /// Written as a single byte into the identity record, so the values must fit in 0 to 255.
        /// </summary>
        Unknown = 0,
        TORLANOR = 0x01,
        AlriVia = 0x02        
        
    }
}
