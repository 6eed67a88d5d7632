// Part of the simulated 4-channel logger: its chip's bootloader, the device in firmware-update mode (USB DFU,
// 0x0483:0xDF11) that the DfuSe transport stand-in reaches. It keeps the flash, acts on the DfuSe commands (set
// address pointer, mass erase), writes the data blocks from the address pointer on, and on a download of no bytes
// leaves firmware-update mode to run the firmware then in the flash. That firmware keeps its version (major, minor,
// build, revision bytes) at VersionAddress, in the first reserved word of its vector table.
using System;
using System.Threading;
using DfuSe;

namespace SimulatedFourChannelLogger
{
    internal class FirmwareUpdateMode : IDfuDevice
    {
        public const int FlashAddress = 0x08000000;
        public const int VersionAddress = FlashAddress + 0x1C;
        private const int FlashSize = 128 * 1024;
        private const int WriteTime = 5;

        private readonly object sync = new object();
        private readonly byte[] flash = new byte[FlashSize];
        private readonly Action<Version> leave;
        private uint addressPointer = FlashAddress;
        private ushort block;
        private byte[] pending;
        private DfuStatus status = new DfuStatus(DfuStatusCode.OK, DfuState.DfuIdle, 0);

        /// <summary>
        /// The flash holds the firmware the logger was running (of which only its version is kept here).
        /// </summary>
        public FirmwareUpdateMode(Version running, Action<Version> leave)
        {
            Erase();
            flash[VersionAddress - FlashAddress] = (byte)running.Major;
            flash[VersionAddress - FlashAddress + 1] = (byte)running.Minor;
            flash[VersionAddress - FlashAddress + 2] = (byte)Math.Max(running.Build, 0);
            flash[VersionAddress - FlashAddress + 3] = (byte)Math.Max(running.Revision, 0);
            this.leave = leave;
        }

        public int VendorId => 0x0483;

        public int ProductId => 0xDF11;

        public int TransferSize => 2048;

        public void Download(ushort blockNumber, byte[] data)
        {
            lock (sync)
            {
                block = blockNumber;
                pending = data ?? new byte[0];
            }
        }

        /// <summary>
        /// Acts on the last download: a write or erase keeps the device busy for a moment, a download of no bytes
        /// starts the manifestation (the firmware in the flash is run, on the bus as the logger again).
        /// </summary>
        public DfuStatus GetStatus()
        {
            lock (sync)
            {
                if (pending == null)
                {
                    return status;
                }

                var data = pending;
                pending = null;
                if (data.Length == 0)
                {
                    status = new DfuStatus(DfuStatusCode.OK, DfuState.Manifest, 0);
                    var firmware = new Version(flash[VersionAddress - FlashAddress], flash[VersionAddress - FlashAddress + 1], flash[VersionAddress - FlashAddress + 2], flash[VersionAddress - FlashAddress + 3]);
                    new Thread(() => leave(firmware)) { IsBackground = true, Name = "SimulatedFourChannelLogger.Manifest" }.Start();
                    return status;
                }

                status = Execute(block, data);
                return status.State == DfuState.Error ? status : new DfuStatus(DfuStatusCode.OK, DfuState.DownloadBusy, WriteTime);
            }
        }

        public void ClearStatus()
        {
            lock (sync)
            {
                pending = null;
                status = new DfuStatus(DfuStatusCode.OK, DfuState.DfuIdle, 0);
            }
        }

        private DfuStatus Execute(ushort blockNumber, byte[] data)
        {
            var done = new DfuStatus(DfuStatusCode.OK, DfuState.DownloadIdle, 0);
            if (blockNumber == 0 && data.Length == 5 && data[0] == 0x21)
            {
                addressPointer = BitConverter.ToUInt32(data, 1);
                return done;
            }

            if (blockNumber == 0 && data.Length == 1 && data[0] == 0x41)
            {
                Erase();
                return done;
            }

            if (blockNumber >= 2)
            {
                var address = (long)addressPointer + (blockNumber - 2) * (long)TransferSize;
                if (address < FlashAddress || address + data.Length > FlashAddress + FlashSize)
                {
                    return new DfuStatus(DfuStatusCode.ErrorAddress, DfuState.Error, 0);
                }

                Array.Copy(data, 0, flash, address - FlashAddress, data.Length);
                return done;
            }

            return new DfuStatus(DfuStatusCode.ErrorStalledPacket, DfuState.Error, 0);
        }

        private void Erase()
        {
            for (var i = 0; i < flash.Length; i++)
            {
                flash[i] = 0xFF;
            }
        }
    }
}
