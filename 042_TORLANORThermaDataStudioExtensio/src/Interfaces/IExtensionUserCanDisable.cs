/*
 * Supplies on and off images as byte arrays, chosen per BuildType.
 */
using TORLANOR.ThermaDataStudio.Extension.Utils;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces
{
    public interface IExtensionUserCanDisable
    {
        byte[] TurnOnImage(BuildType type);
        byte[] TurnOffImage(BuildType type);
    }
}
