/*
 * Exposes the latest readings of four inputs and a CJC channel, each as a TemperatureStorage
 * value.
 */
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;

namespace TORLANOR.ThermaDataLogger.FourChannel.Mock
{
    public interface ILiveTemperatureProvider
    {
        TemperatureStorage Input1 { get; }

        TemperatureStorage Input2 { get; }

        TemperatureStorage Input3 { get; }

        TemperatureStorage Input4 { get; }

        TemperatureStorage CJC { get; }
    }
}
