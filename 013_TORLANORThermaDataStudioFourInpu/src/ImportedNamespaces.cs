// Namespaces of this add-in that its files import and from which they use no type.

namespace TORLANOR.ThermaDataStudio.FourInputLogger.SharedInterface
{
}
