// Stand-in for 32feet.NET 3.x InTheHand.Net.BluetoothAddress: a 48-bit Bluetooth device address.
using System;
using System.Globalization;

namespace InTheHand.Net
{
    /// <summary>
    /// ToString() is not overridden, so it gives the type name here; the library's gives the 12 hex
    /// digits.
    /// </summary>
    public sealed class BluetoothAddress : IEquatable<BluetoothAddress>
    {
        private readonly long address;

        public BluetoothAddress(long address)
        {
            this.address = address & 0xFFFFFFFFFFFFL;
        }

        public long ToInt64()
        {
            return address;
        }

        /// <summary>The address as 8 little-endian bytes (the top two always zero).</summary>
        public byte[] ToByteArray()
        {
            return BitConverter.GetBytes(address);
        }

        /// <summary>12 hex digits; format "C" puts colons between the bytes.</summary>
        public string ToString(string format)
        {
            string text = address.ToString("X12", CultureInfo.InvariantCulture);
            if (format == "C")
            {
                return string.Join(":", new[] { text.Substring(0, 2), text.Substring(2, 2), text.Substring(4, 2), text.Substring(6, 2), text.Substring(8, 2), text.Substring(10, 2) });
            }
            return text;
        }

        public bool Equals(BluetoothAddress other)
        {
            return !ReferenceEquals(other, null) && other.address == address;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BluetoothAddress);
        }

        public override int GetHashCode()
        {
            return address.GetHashCode();
        }

        public static bool operator ==(BluetoothAddress x, BluetoothAddress y)
        {
            return ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
        }

        public static bool operator !=(BluetoothAddress x, BluetoothAddress y)
        {
            return !(x == y);
        }
    }
}
