/*
 * Checks a file's embedded Authenticode signature through WinVerifyTrust. VerifyEmbeddedSignature
 * copies the path into unmanaged memory and builds a file-info block that points at it. It copies
 * that block into a second unmanaged buffer, sets WinTrustData to point at the buffer and calls
 * WinVerifyTrust with the generic verify action. Both unmanaged blocks are freed in the finally.
 */
using System;
using System.Runtime.InteropServices;

namespace TORLANOR.ThermaDataStudio.Extension.Utils.Security
{
    /// <summary>
    /// The platform's Authenticode check (WinVerifyTrust in wintrust.dll) of a file's embedded
    /// signature. Where the platform has no wintrust (for example under mono), every file counts as
    /// unsigned.
    /// </summary>
    internal static class WinTrust
    {
        /// <summary>
        /// The action identifier WinVerifyTrust takes to run the generic Authenticode policy.
        /// </summary>
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustFileInfo
        {
            /// <summary>
            /// The native side reads this size field to tell which version of the structure it was
            /// given, so it must be the marshalled size, not a managed one.
            /// </summary>
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
            public IntPtr FilePath;
            public IntPtr hFile = IntPtr.Zero;
            public IntPtr pgKnownSubject = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustData
        {
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
            public IntPtr PolicyCallbackData = IntPtr.Zero;
            public IntPtr SIPClientData = IntPtr.Zero;
            public WinTrustDataUIChoice UIChoice = WinTrustDataUIChoice.None;
            public WinTrustDataRevocationChecks RevocationChecks = WinTrustDataRevocationChecks.None;
            /// <summary>
            /// With the File choice, WinVerifyTrust reads FileInfoPtr as a pointer to the file-info
            /// block built in VerifyEmbeddedSignature.
            /// </summary>
            public WinTrustDataChoice UnionChoice = WinTrustDataChoice.File;
            public IntPtr FileInfoPtr;
            public WinTrustDataStateAction StateAction = WinTrustDataStateAction.Ignore;
            public IntPtr StateData = IntPtr.Zero;
            public string URLReference = null;
            public uint ProvFlags = 0;
            public WinTrustDataUIContext UIContext = WinTrustDataUIContext.Execute;
        }

        [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WinVerifyTrustResult WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, [In] WinTrustData pWVTData);

        /// <summary>
        /// True only when the platform verifies the file's embedded signature.
        /// </summary>
        internal static bool VerifyEmbeddedSignature(string fileName)
        {
            var fileInfo = new WinTrustFileInfo { FilePath = Marshal.StringToCoTaskMemUni(fileName) };
            // The marshaller cannot embed one class inside another by pointer, so the file info
            // gets its own unmanaged block.
            var fileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                // fDeleteOld is false because the block was just allocated and holds nothing to
                // release.
                Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);
                var data = new WinTrustData { FileInfoPtr = fileInfoPtr };
                // A window handle of -1 (INVALID_HANDLE_VALUE) tells WinVerifyTrust not to show
                // any UI. Every result other than Success gives false, including an unsigned or
                // untrusted file.
                return WinVerifyTrust(new IntPtr(-1), WINTRUST_ACTION_GENERIC_VERIFY_V2, data) == WinVerifyTrustResult.Success;
            }
            catch (DllNotFoundException)
            {
                // Thrown on the first call when wintrust.dll cannot be loaded.
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
            finally
            {
                Marshal.FreeCoTaskMem(fileInfoPtr);
                // StructureToPtr copied only the pointer to the path string, so the string needs
                // its own free.
                Marshal.FreeCoTaskMem(fileInfo.FilePath);
            }
        }
    }
}
