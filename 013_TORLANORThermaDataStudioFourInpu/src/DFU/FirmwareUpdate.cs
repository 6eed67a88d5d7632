using System;
using System.IO;
using System.Text;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.DFU
{
    /// <summary>
    /// Flashes a DfuSe firmware file into a logger that has re-appeared in firmware update mode. The file is
    /// checked (prefix, suffix and its VID/PID) and its images reported as progress; writing them needs the ST
    /// DfuSe transport to the 0x0483/0xDF11 device, which this build doesn't have, so the update ends Failed
    /// after the file checks.
    /// </summary>
    internal class FirmwareUpdate : IFirmwareUpdate
    {
        private readonly ResolveEventHandler resolver;

        public FirmwareUpdate(ResolveEventHandler resolver)
        {
            this.resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
        }

        public event FirmwareUpdateProgressEventHandler OnFirmwareUpdateProgress;

        public void UpdateFirmware(Stream source, bool DoMassErase)
        {
            AppDomain.CurrentDomain.AssemblyResolve += resolver;
            try
            {
                var file = new byte[source.Length];
                source.Read(file, 0, file.Length);
                if (!TryParse(file, out var vid, out var pid, out var version, out var elements))
                {
                    Report(0, "Not a valid DFU file", true);
                    return;
                }

                Report(10, $"DFU file for {vid:X4}:{pid:X4} version {version:X4}, {elements} image element(s)", false);
                if (DoMassErase)
                {
                    MassErase();
                    return;
                }

                Report(10, "No DfuSe transport to the device in firmware update mode", true);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= resolver;
            }
        }

        public void MassErase()
        {
            Report(0, "No DfuSe transport to the device in firmware update mode", true);
        }

        public bool ParseDFU_File(string Filepath, out ushort VID, out ushort PID, out ushort Version)
        {
            return TryParse(File.ReadAllBytes(Filepath), out VID, out PID, out Version, out _);
        }

        /// <summary>
        /// DfuSe layout: "DfuSe" prefix (11 bytes, target count at 10), targets ("Target" prefix of 274 bytes with
        /// the element count at 270, then elements of address, size and data), and a 16-byte suffix ending
        /// "UFD" with the device version, PID and VID at its start.
        /// </summary>
        private static bool TryParse(byte[] file, out ushort vid, out ushort pid, out ushort version, out int elements)
        {
            vid = pid = version = 0;
            elements = 0;
            if (file.Length < 11 + 16 || Encoding.ASCII.GetString(file, 0, 5) != "DfuSe" || Encoding.ASCII.GetString(file, file.Length - 8, 3) != "UFD")
            {
                return false;
            }

            version = BitConverter.ToUInt16(file, file.Length - 16);
            pid = BitConverter.ToUInt16(file, file.Length - 14);
            vid = BitConverter.ToUInt16(file, file.Length - 12);

            var offset = 11;
            for (var target = 0; target < file[10]; target++)
            {
                if (offset + 274 > file.Length - 16 || Encoding.ASCII.GetString(file, offset, 6) != "Target")
                {
                    return false;
                }

                var count = BitConverter.ToInt32(file, offset + 270);
                offset += 274;
                for (var element = 0; element < count; element++)
                {
                    offset += 8 + BitConverter.ToInt32(file, offset + 4);
                    elements++;
                }
            }

            return offset == file.Length - 16;
        }

        private void Report(float percentage, string message, bool failed)
        {
            OnFirmwareUpdateProgress?.Invoke(this, new FirmwareUpdateProgressEventArgs(percentage, message, failed));
        }
    }
}
