/*
 * Manufacturer ids numbered from Unknown = 0; the last name reuses the third value, 2.
 */
namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    public enum InstrumentManufacturerEnum {
        Unknown,
        TORLANOR,
        AlriVia,
        TORSAVIO = AlriVia
    }
}
