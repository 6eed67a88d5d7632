using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.FourInputLogger;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P013
{
    /// <summary>The firmware update behind the signed-firmware check, on the simulated logger.</summary>
    public class FourInputFirmwareTests
    {
        /// <summary>
        /// A DfuSe file of one target with one element at the start of the flash: an image of three transfer blocks
        /// whose vector table holds the firmware's version in its first reserved word (0x1C). Sizes the file's reader
        /// does not use are left 0.
        /// </summary>
        private static byte[] DfuFile(Version firmware)
        {
            var image = new byte[5000];
            new Random(21).NextBytes(image);
            image[0x1C] = (byte)firmware.Major;
            image[0x1D] = (byte)firmware.Minor;
            image[0x1E] = (byte)firmware.Build;
            image[0x1F] = (byte)firmware.Revision;
            using (var file = new MemoryStream())
            using (var writer = new BinaryWriter(file))
            {
                writer.Write(Encoding.ASCII.GetBytes("DfuSe"));
                writer.Write((byte)1);
                writer.Write(0);
                writer.Write((byte)1);
                writer.Write(Encoding.ASCII.GetBytes("Target"));
                writer.Write(new byte[1 + 4 + 255 + 4]);
                writer.Write(1);
                writer.Write(0x08000000);
                writer.Write(image.Length);
                writer.Write(image);
                writer.Write((ushort)(firmware.Major << 8 | firmware.Minor));
                writer.Write((ushort)0xDF11);
                writer.Write((ushort)0x0483);
                writer.Write((ushort)0x011A);
                writer.Write(Encoding.ASCII.GetBytes("UFD"));
                writer.Write((byte)16);
                writer.Write(0);
                writer.Flush();
                return file.ToArray();
            }
        }

        [Fact]
        public void Update_writes_the_file_into_the_logger_which_comes_back_with_the_new_version()
        {
            using (var rig = new FourInputRig())
            {
                var offered = new Version(1, 3, 0, 0);
                rig.SetField("currentDFU", new FourChannelDataSource.SelectedDFU { Version = offered, ResourceName = "none" });
                rig.Reply = DialogResult.No;

                // EnterDFU on a thread of its own, as the add-in runs it when the update offered is taken.
                var enterDFU = typeof(FourChannelDataSource).GetMethod("EnterDFU", BindingFlags.NonPublic | BindingFlags.Instance);
                var update = new Thread(() => enterDFU.Invoke(rig.AddIn, new object[] { rig.Connection, new MemoryStream(DfuFile(offered)) })) { IsBackground = true };
                update.Start();
                FourInputRig.WaitFor(() => !update.IsAlive);
                Assert.False(update.IsAlive);
                Assert.Empty(rig.Shown);
                Assert.Equal(offered, FourInputRig.Run(new GetStatusOperation(rig.Device)).StatusPacket.FirmwareVersion);

                // Plugged in again, it reports the new version and is offered no update.
                rig.Mock.SetState("Connected=False");
                rig.AddIn.DeviceChange(IntPtr.Zero, IntPtr.Zero, 0x219, new IntPtr(0x8004));
                rig.Mock.SetState("Connected=True");
                rig.AddIn.DeviceChange(rig.Studio.Window.Handle, IntPtr.Zero, 0x219, new IntPtr(0x8000));
                Assert.Equal(offered, rig.Connection.FirmwareVersion);
                Assert.Empty(rig.Shown);
            }
        }
    }
}
