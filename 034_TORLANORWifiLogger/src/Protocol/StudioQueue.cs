/*
 * An internal class with only an empty constructor and no state.
 */
namespace TORLANOR.WifiLogger.Protocol
{
    internal class StudioQueue
    {
        public StudioQueue()
        {

        }



    }
}
