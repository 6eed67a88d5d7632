namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Wraps SHGetFileInfo to fetch the shell's icon for a path. Both getters return null when the
    /// shell hands back no icon handle.
    /// </summary>
    public static class FileIcon
    {
        /// <summary>
        /// SHGFI_ICON asks the shell to fill hIcon. A size flag is OR'ed with it, e.g. 0x100 | 0x1
        /// = 0x101 for the small icon.
        /// </summary>
        private const uint SHGFI_ICON = (uint)0x100;
        /// <summary>
        /// Large is zero, so it applies only by leaving the small bit clear.
        /// </summary>
        private const uint SHGFI_LARGEICON = (uint)0x0;    // 'Large icon
        private const uint SHGFI_SMALLICON = (uint)0x1;    // 'Small icon

        /// <summary>
        /// The shfileinfo
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct SHFILEINFO
        {
            /// <summary>
            /// Field order and sizes must match the native struct, because its marshalled size is
            /// passed as cbSizeFileInfo.
            /// </summary>
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            /// <summary>
            /// 260 and 80 are the native fixed buffer lengths. The Ansi layout keeps them one byte
            /// per character.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        /// <summary>
        /// gets the file information
        /// </summary>
        /// <param name="pszPath">The path.</param>
        /// <param name="dwFileAttributes">The file attributes.</param>
        /// <param name="psfi">The fileinfo.</param>
        /// <param name="cbSizeFileInfo">The size of file information.</param>
        /// <param name="uFlags">The flags.</param>
        /// <returns>The file information.</returns>
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        /// <summary>Gets the large icon. 
        /// This method reads an icon from a file
        /// and returns the 32x32 pixel version
        /// of the icon for the file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>The icon - 32  by 32.</returns>
        public static Icon GetLargeIcon(string file)
        {
            // Starts zeroed so hIcon stays zero if the shell fills nothing, which the check below
            // relies on.
            SHFILEINFO shinfo = default;
            IntPtr hImgLarge;
            try
            {
                hImgLarge = SHGetFileInfo(file, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), SHGFI_ICON | SHGFI_LARGEICON);
            }
            catch (DllNotFoundException)
            {
                // No Windows shell (as under mono): no icon, so callers show their own.
                return null;
            }
            // The success test is the filled handle, not the call's return value.
            if (shinfo.hIcon != IntPtr.Zero)
            {
                using (Icon icon = Icon.FromHandle(shinfo.hIcon))
                {
                    Icon Retval = (Icon)icon.Clone();
                    return Retval;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>Gets the small icon for the specified file.
        /// This method reads an icon from a file
        /// and returns the 16x16 pixel version
        /// of the icon for the file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>A 16 x16 pixel icon for the specified file.</returns>
        public static Icon GetSmallIcon(string file)
        {
            // Same steps as GetLargeIcon, but with the small-icon flag.
            SHFILEINFO shinfo = default;
            IntPtr hImgSmall = SHGetFileInfo(file, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), SHGFI_ICON | SHGFI_SMALLICON);
            if (shinfo.hIcon != IntPtr.Zero)
            {
                using (Icon icon = Icon.FromHandle(shinfo.hIcon))
                {
                    Icon Retval = (Icon)icon.Clone();
                    return Retval;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
