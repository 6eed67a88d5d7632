/*
 * Lists the ways a logger can be reached, with Unknown as the zero default.
 */
namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
    public enum DeviceTransport
    {
        Unknown = 0,
        HID = 1,
        WinUSB = 2,
        Simulation=3
    }
}
