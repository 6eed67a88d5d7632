// Stands in for DesktopBridge.Helpers (DesktopBridge.Helpers package, not served).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DesktopBridge
{
    /// <summary>
    /// A packaged app has a package identity; GetCurrentPackageFullName answers whether there is one.
    /// Where the call does not exist (older Windows, mono) the program is not packaged.
    /// </summary>
    public class Helpers
    {
        const long APPMODEL_ERROR_NO_PACKAGE = 15700L;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);

        public bool IsRunningAsUwp()
        {
            try
            {
                int length = 0;
                StringBuilder sb = new StringBuilder(0);
                int result = GetCurrentPackageFullName(ref length, sb);
                return result != APPMODEL_ERROR_NO_PACKAGE;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
