using HidLibrary;
using System;
using System.Text;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Utility extension methods for various HidLibrary interfaces.
    /// </summary>
    public static class DeviceExtensions
    {
        /// <summary>
        /// Extracts the serial number displayed as Unicode.
        /// </summary>
        public static string SerialNumberString(this IHidDevice device)
        {
            // A null device throws at once instead of failing inside the HID read.
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // On success the raw bytes are UTF-16 little-endian, which is what Encoding.Unicode
            // decodes.
            var result = device.ReadSerialNumber(out var toParse);

            // NUL characters are trimmed from both ends so padding never appears in names; a
            // failed read gives an empty string, not an exception.
            if (result)
                return System.Text.Encoding.Unicode.GetString(toParse).Trim('\0');
            else
                return string.Empty;
        }

        /// <summary>
        /// Extracts the manufacturer string displayed as Unicode.
        /// </summary>
        public static string ManufacturerString(this IHidDevice device)
        {
            // Same null rule as SerialNumberString.
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Failure yields an empty string, so callers cannot tell an empty name from a failed
            // read.
            var result = device.ReadManufacturer(out var toParse);

            if (result)
                return System.Text.Encoding.Unicode.GetString(toParse).Trim('\0');
            else
                return string.Empty;
        }

        /// <summary>
        /// Extracts the string displayed, typically product name, as Unicode.
        /// </summary>
        public static string ProductString(this IHidDevice device)
        {
            // Same null rule as SerialNumberString.
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // DisplayName builds on this result, so an empty string here still gives a name with a
            // trailing serial.
            var result = device.ReadProduct(out var toParse);

            if (result)
                return System.Text.Encoding.Unicode.GetString(toParse).Trim('\0');
            else
                return string.Empty;
        }
    }
}
