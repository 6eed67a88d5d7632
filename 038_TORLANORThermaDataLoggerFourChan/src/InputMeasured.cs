/*
 * Zero-based indexes for the four logger inputs, Input1 through Input4.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol
{
    public enum InputMeasured
    {
      Input1 = 0,
      Input2 = 1,
      Input3 = 2,
      Input4 = 3,
    }
}
