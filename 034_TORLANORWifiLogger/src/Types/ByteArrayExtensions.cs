/*
 * Returns a new array holding length bytes copied from offset; Array.Copy throws if that range
 * runs past the source.
 */
using TORLANOR.WifiLogger.Types;
using System;

namespace TORLANOR.WifiLogger.Types
{
    public static class ByteArrayExtensions
    {
        public static byte[] GetSubArray(this byte[] source, int offset, int length)
        {
            byte[] retValue = new byte[length];
            Array.Copy(source, offset, retValue, 0, length);
            return retValue;
        }

    }
}
