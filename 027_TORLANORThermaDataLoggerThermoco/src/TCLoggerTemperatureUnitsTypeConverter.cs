namespace TORLANOR.ThermaDataLogger.Thermocouple
{
}
