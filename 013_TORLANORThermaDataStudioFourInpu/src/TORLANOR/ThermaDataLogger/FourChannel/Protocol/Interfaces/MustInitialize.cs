/*
 * Derived classes must pass a T to the sole constructor, which discards it.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces
{
    public abstract class MustInitialize<T>
    {
        public MustInitialize(T parameters)
        {

        }
    }
}
