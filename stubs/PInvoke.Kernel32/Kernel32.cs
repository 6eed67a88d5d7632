// Stand-in for PInvoke.Kernel32's Kernel32 class (not served): the file-handle calls the 4-channel logger code makes.
// There is no Win32 here: CreateFile opens an existing file of that path (device paths of simulated devices are
// not files, so they give the invalid handle, as Windows does for a path it can't open).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;

namespace PInvoke
{
    public static partial class Kernel32
    {
        private static readonly ConcurrentDictionary<IntPtr, FileStream> openFiles = new ConcurrentDictionary<IntPtr, FileStream>();

        public enum ACCESS_MASK : uint
        {
            GenericRead = 0x80000000,
            GenericWrite = 0x40000000,
        }

        [Flags]
        public enum FileShare : uint
        {
            None = 0,
            FILE_SHARE_READ = 0x1,
            FILE_SHARE_WRITE = 0x2,
            FILE_SHARE_DELETE = 0x4,
        }

        public enum CreationDisposition : uint
        {
            CREATE_NEW = 1,
            CREATE_ALWAYS = 2,
            OPEN_EXISTING = 3,
            OPEN_ALWAYS = 4,
            TRUNCATE_EXISTING = 5,
        }

        [Flags]
        public enum CreateFileFlags : uint
        {
            None = 0,
            FILE_FLAG_OVERLAPPED = 0x40000000,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public IntPtr lpSecurityDescriptor;
            public int bInheritHandle;
        }

        public class SafeObjectHandle : SafeHandle
        {
            public static readonly SafeObjectHandle Null = new SafeObjectHandle(IntPtr.Zero, false);

            public static readonly SafeObjectHandle Invalid = new SafeObjectHandle(new IntPtr(-1), false);

            public SafeObjectHandle() : base(new IntPtr(-1), true)
            {
            }

            public SafeObjectHandle(IntPtr preexistingHandle, bool ownsHandle = true) : base(new IntPtr(-1), ownsHandle)
            {
                SetHandle(preexistingHandle);
            }

            public override bool IsInvalid => handle == IntPtr.Zero || handle == new IntPtr(-1);

            protected override bool ReleaseHandle()
            {
                return CloseHandle(handle);
            }
        }

        public static SafeObjectHandle CreateFile(string filename, ACCESS_MASK access, FileShare share, SECURITY_ATTRIBUTES securityAttributes, CreationDisposition creationDisposition, CreateFileFlags flagsAndAttributes, SafeObjectHandle templateFile)
        {
            // Only OPEN_EXISTING of a file that already exists opens anything here, unlike Win32,
            // which can also create or truncate; the security attributes, flags and template file
            // are ignored.
            if (creationDisposition != CreationDisposition.OPEN_EXISTING || !File.Exists(filename))
            {
                return new SafeObjectHandle(new IntPtr(-1), false);
            }

            // Any GenericWrite request opens read-write and anything else read-only, and
            // FILE_SHARE_DELETE is dropped, where Win32 grants just the rights asked for and
            // honours delete sharing.
            var stream = new FileStream(filename, FileMode.Open, access.HasFlag(ACCESS_MASK.GenericWrite) ? FileAccess.ReadWrite : FileAccess.Read, (System.IO.FileShare)(share & (FileShare.FILE_SHARE_READ | FileShare.FILE_SHARE_WRITE)));
            var raw = stream.SafeFileHandle.DangerousGetHandle();
            openFiles[raw] = stream;
            return new SafeObjectHandle(raw, true);
        }

        public static bool CloseHandle(IntPtr handle)
        {
            if (openFiles.TryRemove(handle, out var stream))
            {
                stream.Dispose();
                return true;
            }

            return false;
        }

        public static bool CancelIoEx(SafeObjectHandle handle, IntPtr overlapped)
        {
            // Cancels no I/O, unlike Win32: it only tells whether this stub's CreateFile opened
            // the handle.
            return openFiles.ContainsKey(handle.DangerousGetHandle());
        }
    }
}
