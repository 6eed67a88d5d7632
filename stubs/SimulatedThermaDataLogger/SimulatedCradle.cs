// Simulated device: a ThermaData Logger sitting in its USB cradle. The cradle is a pseudo-terminal whose slave
// side the SiUSBXp stand-in opens for CustomPort; the logger reads and answers on the master side.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace SimulatedThermaDataLogger
{
    /// <summary>
    /// Makes a pseudo-terminal, lists it in the cradle folder ($SIUSBXP_DEVICES, default /tmp/SiUSBXp) under the
    /// serial number and runs the logger's protocol on its own thread.
    /// </summary>
    public abstract class SimulatedCradle : IDisposable
    {
        private readonly int _master;
        private readonly string _link;
        private readonly BlockingCollection<byte> _received = new BlockingCollection<byte>();
        private readonly object _writeLock = new object();
        private volatile bool _stopped;

        protected SimulatedCradle(string serialNumber)
        {
            SerialNumber = serialNumber;
            ReplyDelay = 30;
            _master = posix_openpt(O_RDWR | O_NOCTTY);
            if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0)
            {
                throw new IOException("no pseudo-terminal");
            }
            string slave = Marshal.PtrToStringAnsi(ptsname(_master));
            string folder = Environment.GetEnvironmentVariable("SIUSBXP_DEVICES");
            folder = string.IsNullOrEmpty(folder) ? "/tmp/SiUSBXp" : folder;
            Directory.CreateDirectory(folder);
            _link = Path.Combine(folder, serialNumber);
            unlink(_link);
            symlink(slave, _link);
            new Thread(ReadMaster) { IsBackground = true }.Start();
            new Thread(RunDevice) { IsBackground = true }.Start();
        }

        public string SerialNumber { get; private set; }

        /// <summary>
        /// The port name 022 and 001 use for this cradle.
        /// </summary>
        public string PortName
        {
            get { return "Cradle " + SerialNumber; }
        }

        /// <summary>
        /// Milliseconds the logger waits before each answer: the host empties its input after every write.
        /// </summary>
        public int ReplyDelay { get; set; }

        protected bool Stopped
        {
            get { return _stopped; }
        }

        /// <summary>
        /// The next byte from the host, or -1 after timeoutMs.
        /// </summary>
        protected int Receive(int timeoutMs)
        {
            byte b;
            return _received.TryTake(out b, timeoutMs) ? b : -1;
        }

        protected void Send(params byte[] bytes)
        {
            Thread.Sleep(ReplyDelay);
            lock (_writeLock)
            {
                write(_master, bytes, (IntPtr)bytes.Length);
            }
        }

        /// <summary>
        /// The protocol loop; returns when Stopped.
        /// </summary>
        protected abstract void Run();

        private void RunDevice()
        {
            Run();
        }

        private void ReadMaster()
        {
            var buffer = new byte[256];
            while (!_stopped)
            {
                var fds = new PollFd { fd = _master, events = POLLIN };
                if (poll(ref fds, (IntPtr)1, 50) > 0 && (fds.revents & POLLIN) != 0)
                {
                    int n = read(_master, buffer, (IntPtr)buffer.Length);
                    for (int i = 0; i < n; i++)
                    {
                        _received.Add(buffer[i]);
                    }
                }
                else if (fds.revents != 0)
                {
                    // No cradle user has the slave open (POLLHUP): wait for the next one.
                    Thread.Sleep(10);
                }
            }
        }

        public void Dispose()
        {
            _stopped = true;
            unlink(_link);
            Thread.Sleep(100);
            close(_master);
        }

        /// <summary>
        /// CRC-16 with the reflected polynomial 0xA001, starting at 0 and inverted at the end, low byte first.
        /// </summary>
        protected static byte[] Crc16(byte[] data, int offset, int count)
        {
            int crc = 0;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            crc = ~crc & 0xFFFF;
            return new[] { (byte)crc, (byte)(crc >> 8) };
        }

        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fds, IntPtr nfds, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] private static extern int unlink(string path);
    }
}
