using System.Runtime.InteropServices;
using System.Text;
using PInvoke;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.DFU
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Reads a string descriptor by index from an open HID handle (index 170 holds the firmware version).
        /// </summary>
        [DllImport("hid.dll", EntryPoint = "HidD_GetIndexedString", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool HidD_GetIndexedString(Kernel32.SafeObjectHandle hidDeviceObject, int stringIndex, StringBuilder buffer, int bufferLength);
    }
}
