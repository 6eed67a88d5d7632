/*
 * Transport kinds, numbered from Unknown = 0 up to Simulation = 3.
 */
namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol {
    public enum DeviceTransport {
        Unknown,
        HID,
        WinUSB,
        Simulation
    }
}
