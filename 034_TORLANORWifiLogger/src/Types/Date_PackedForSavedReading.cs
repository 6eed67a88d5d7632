/*
 * Stores the given array and int as passed and exposes neither.
 */
namespace TORLANOR.WifiLogger.Types
{
    class Date_PackedForSavedReading
    {
        private byte[] source;
        private int v;

        public Date_PackedForSavedReading(byte[] source, int v)
        {
            this.source = source;
            this.v = v;
        }
    }
}
