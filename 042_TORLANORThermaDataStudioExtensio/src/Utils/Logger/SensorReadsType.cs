/*
 * Names the quantity a sensor reads; the unit and spelling aliases collapse onto Temperature or
 * RelativeHumidity.
 */
namespace TORLANOR.ThermaDataStudio.Extension.Utils.Logger
{
    public enum SensorReadsType
    {
        Unknown,
        Temperature,
        RelativeHumidity,
        Counts,
        CountsPerSecond,
        C = Temperature,
        F = Temperature,
        K = Temperature,
        temperature = Temperature,
        Humidity = RelativeHumidity,
    }
}
