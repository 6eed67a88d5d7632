using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DfuSe;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.DFU
{
    /// <summary>
    /// Flashes a DfuSe firmware file into a logger that has re-appeared in firmware update mode (0x0483/0xDF11),
    /// through the DfuSe transport: each image element is written from its address on, in blocks of the device's
    /// transfer size, and a download of no bytes then leaves firmware update mode.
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
            // Hooked only while flashing; the finally unhooks it on every early return too.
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

                Report(10, $"DFU file for {vid:X4}:{pid:X4} version {version:X4}, {elements.Count} image element(s)", false);
                var device = OpenDevice();
                // OpenDevice and Erase have already reported their own failures.
                if (device == null || (DoMassErase && !Erase(device)))
                {
                    return;
                }

                // Progress runs from 10 to 95 over the bytes. With 1024 of 2048 written, 10 + 85 *
                // 0.5 = 52.5.
                var total = elements.Sum(e => e.Value.Length);
                var written = 0;
                foreach (var element in elements)
                {
                    // Each element sets its own address pointer, so its block numbers restart at
                    // 2.
                    if (!SetAddress(device, element.Key))
                    {
                        return;
                    }

                    // DfuSe writes block n at the address pointer + (n - 2) * the transfer size.
                    for (var offset = 0; offset < element.Value.Length; offset += device.TransferSize)
                    {
                        // The last block may be short. A 3000-byte element with a 2048-byte
                        // transfer size goes as block 2 (2048 bytes) and block 3 (952 bytes).
                        var data = new byte[Math.Min(device.TransferSize, element.Value.Length - offset)];
                        Array.Copy(element.Value, offset, data, 0, data.Length);
                        if (Request(device, (ushort)(2 + offset / device.TransferSize), data).Status != DfuStatusCode.OK)
                        {
                            Report(10 + 85f * written / total, $"Writing at 0x{element.Key + offset:X8} failed", true);
                            return;
                        }

                        written += data.Length;
                        Report(10 + 85f * written / total, $"Written {written} of {total} bytes", false);
                    }
                }

                // The pointer is set back to the first element before the empty download. Only the
                // Manifest state counts as success.
                if (!SetAddress(device, elements[0].Key) || Request(device, 0, new byte[0]).State != DfuState.Manifest)
                {
                    Report(95, "Leaving firmware update mode failed", true);
                    return;
                }

                Report(100, $"Firmware version {version:X4} written", false);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= resolver;
            }
        }

        public void MassErase()
        {
            var device = OpenDevice();
            if (device != null && Erase(device))
            {
                Report(100, "Mass erase done", false);
            }
        }

        public bool ParseDFU_File(string Filepath, out ushort VID, out ushort PID, out ushort Version)
        {
            return TryParse(File.ReadAllBytes(Filepath), out VID, out PID, out Version, out _);
        }

        private IDfuDevice OpenDevice()
        {
            // Only the first device found in update mode is used.
            var device = DfuDevices.Enumerate(0x0483, 0xDF11).FirstOrDefault();
            if (device == null)
            {
                Report(10, "No device in firmware update mode", true);
                return null;
            }

            // Clears an error status left from an earlier session so it does not fail the first
            // request.
            device.ClearStatus();
            return device;
        }

        private bool Erase(IDfuDevice device)
        {
            // Block 0 carries commands rather than data; data blocks start at 2.
            if (Request(device, 0, new byte[] { 0x41 }).Status == DfuStatusCode.OK)
            {
                return true;
            }

            Report(10, "Mass erase failed", true);
            return false;
        }

        private bool SetAddress(IDfuDevice device, uint address)
        {
            var command = new byte[5];
            command[0] = 0x21;
            // The command byte, then the address in the host's byte order, little-endian on
            // x86/x64. For example, 0x08000000 gives 21 00 00 00 08.
            BitConverter.GetBytes(address).CopyTo(command, 1);
            if (Request(device, 0, command).Status == DfuStatusCode.OK)
            {
                return true;
            }

            Report(10, $"Setting the address 0x{address:X8} failed", true);
            return false;
        }

        /// <summary>
        /// One download, then its status once the device is no longer busy with it.
        /// </summary>
        private static DfuStatus Request(IDfuDevice device, ushort block, byte[] data)
        {
            device.Download(block, data);
            var status = device.GetStatus();
            while (status.State == DfuState.DownloadBusy)
            {
                // Waits the poll timeout the device reports before asking again.
                Thread.Sleep(status.PollTimeout);
                status = device.GetStatus();
            }

            return status;
        }

        /// <summary>
        /// DfuSe layout: "DfuSe" prefix (11 bytes, target count at 10), targets ("Target" prefix of 274 bytes with
        /// the element count at 270, then elements of address, size and data), and a 16-byte suffix ending
        /// "UFD" with the device version, PID and VID at its start. Elements are given as address and data.
        /// </summary>
        private static bool TryParse(byte[] file, out ushort vid, out ushort pid, out ushort version, out List<KeyValuePair<uint, byte[]>> elements)
        {
            vid = pid = version = 0;
            elements = new List<KeyValuePair<uint, byte[]>>();
            // The file must hold at least the 11-byte prefix and the 16-byte suffix. "UFD" sits at
            // bytes 8 to 10 of the suffix.
            if (file.Length < 11 + 16 || Encoding.ASCII.GetString(file, 0, 5) != "DfuSe" || Encoding.ASCII.GetString(file, file.Length - 8, 3) != "UFD")
            {
                return false;
            }

            version = BitConverter.ToUInt16(file, file.Length - 16);
            pid = BitConverter.ToUInt16(file, file.Length - 14);
            vid = BitConverter.ToUInt16(file, file.Length - 12);

            var offset = 11;
            // The target count is the single byte at offset 10.
            for (var target = 0; target < file[10]; target++)
            {
                // A target header must end before the suffix starts.
                if (offset + 274 > file.Length - 16 || Encoding.ASCII.GetString(file, offset, 6) != "Target")
                {
                    return false;
                }

                var count = BitConverter.ToInt32(file, offset + 270);
                offset += 274;
                for (var element = 0; element < count; element++)
                {
                    // The size is read as unsigned and the sum is done in long arithmetic, so a
                    // huge size fails here rather than wrapping.
                    if (offset + 8 > file.Length - 16 || offset + 8 + BitConverter.ToUInt32(file, offset + 4) > file.Length - 16)
                    {
                        return false;
                    }

                    var data = new byte[BitConverter.ToInt32(file, offset + 4)];
                    Array.Copy(file, offset + 8, data, 0, data.Length);
                    elements.Add(new KeyValuePair<uint, byte[]>(BitConverter.ToUInt32(file, offset), data));
                    offset += 8 + data.Length;
                }
            }

            // Every byte up to the suffix must be consumed, and there must be at least one
            // element.
            return offset == file.Length - 16 && elements.Count > 0;
        }

        private void Report(float percentage, string message, bool failed)
        {
            OnFirmwareUpdateProgress?.Invoke(this, new FirmwareUpdateProgressEventArgs(percentage, message, failed));
        }
    }
}
