/*
 * Adds a displayed maximum and minimum, both nullable decimals like the SignalDisplayed values.
 */
namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    public interface IProbeInformation5:IProbeInformation4
    {
        decimal? DisplayedMaximum { get; }
        decimal? DisplayedMinimum { get; }
    }
}
