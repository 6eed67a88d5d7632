namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Calculations
{
}
