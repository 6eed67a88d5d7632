/*
 * Tests of the four-input logger add-in's download and firmware-offer rules, run on FourInputRig.
 * A wrapping device that drops reading packets after the first makes a download stall, and a
 * factory reset leaves nothing to download. The firmware test sets the add-in's private selected
 * firmware, then unplugs and replugs the logger through DeviceChange. It checks whether a message
 * box titled with the logger's name was shown.
 */
using System;
using System.Windows.Forms;
using HidLibrary;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using TORLANOR.ThermaDataStudio.FourInputLogger;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P013
{
    public class FourInputRuleTests
    {
        /// <summary>The simulated logger, losing every reading packet after the first.</summary>
        private class StallingDevice : IHidDevice, IMockInstrument
        {
            /// <summary>
            /// Every member except Read forwards to this device. The IMockInstrument members cast
            /// it, so it must be a mock.
            /// </summary>
            private readonly IHidDevice inner;
            /// <summary>
            /// Counts successful packets whose byte 1 is 5. It is never reset, so an instance keeps
            /// dropping them for its whole life.
            /// </summary>
            private int readingPackets;

            public StallingDevice(IHidDevice inner) => this.inner = inner;

            public IntPtr ReadHandle => inner.ReadHandle;
            public IntPtr WriteHandle => inner.WriteHandle;
            public bool IsOpen => inner.IsOpen;
            public bool IsConnected => inner.IsConnected;
            public string DevicePath => inner.DevicePath;
            public HidDeviceAttributes Attributes => inner.Attributes;
            public void OpenDevice() => inner.OpenDevice();
            public void CloseDevice() => inner.CloseDevice();
            public void Dispose() => inner.Dispose();
            public bool Write(byte[] data, int timeout) => inner.Write(data, timeout);
            public bool ReadProduct(out byte[] data) => inner.ReadProduct(out data);
            public bool ReadManufacturer(out byte[] data) => inner.ReadManufacturer(out data);
            public bool ReadSerialNumber(out byte[] data) => inner.ReadSerialNumber(out data);
            public void ReadMockIndexedString(int index, out byte[] src) => ((IMockInstrument)inner).ReadMockIndexedString(index, out src);
            public void GenerateFortnightLog() => ((IMockInstrument)inner).GenerateFortnightLog();
            public void SetState(string source) => ((IMockInstrument)inner).SetState(source);
            public string GetState() => ((IMockInstrument)inner).GetState();

            /// <summary>
            /// A dropped packet is replaced by a new Read with the same callback and timeout, so
            /// the caller never sees it. The first such packet raises the count to 1 and passes;
            /// the second raises it to 2 and is swallowed.
            /// </summary>
            public void Read(ReadCallback callback, int timeout) => inner.Read(d =>
            {
                if (d.Status == HidDeviceData.ReadStatus.Success && d.Data[1] == 5 && ++readingPackets > 1)
                    Read(callback, timeout);
                else
                    callback(d);
            }, timeout);
        }

        [Fact]
        public void Download_that_stops_advancing_fails_and_an_empty_logger_completes_at_once()
        {
            using (var rig = new FourInputRig())
            {
                // With the wrapper, only one reading packet arrives, so the download must end with
                // this timeout message instead of hanging.
                var stalled = FourInputRig.Run(new DownloadInstrumentOperation(new StallingDevice(rig.Device), null));
                Assert.False(stalled.Successed);
                Assert.Equal("Timed out getting saved readings", stalled.Error);

                // The reset clears the logger, so the next download on the unwrapped device finds
                // no readings and succeeds at once.
                FourInputRig.Run(new FactoryResetOperation(rig.Device, TemperatureReadingType.DegreesC));
                var empty = FourInputRig.Run(new DownloadInstrumentOperation(rig.Device, null));
                Assert.True(empty.Successed);
                Assert.Empty(empty.SavedReadings);
            }
        }

        /// <summary>
        /// No firmware file passes the signature check here, so none is offered; behind the check, an update is
        /// offered on arrival only when its version is above the logger's 1.2.0.0 (each part compared as a number).
        /// </summary>
        [Theory]
        [InlineData(null, false)]
        [InlineData("1.2.0.0", false)]
        [InlineData("1.10.0.0", true)]
        public void Firmware_update_is_offered_on_arrival_only_when_newer(string firmware, bool offered)
        {
            using (var rig = new FourInputRig())
            {
                // The add-in starts with no firmware selected, and the null case keeps it so.
                Assert.Null(rig.Field<object>("currentDFU"));
                if (firmware != null)
                    rig.SetField("currentDFU", new FourChannelDataSource.SelectedDFU { Version = new Version(firmware), ResourceName = "none" });
                // No declines any offer, so the offer is only recorded in Shown and no update
                // starts.
                rig.Reply = DialogResult.No;
                rig.Mock.SetState("Connected=False");
                // WM_DEVICECHANGE with removal (0x8004) follows the mock's disconnect, and arrival
                // (0x8000) follows its reconnect, as a real replug is reported.
                rig.AddIn.DeviceChange(IntPtr.Zero, IntPtr.Zero, 0x219, new IntPtr(0x8004));
                rig.Mock.SetState("Connected=True");

                rig.AddIn.DeviceChange(rig.Studio.Window.Handle, IntPtr.Zero, 0x219, new IntPtr(0x8000));

                Assert.Single(rig.AddIn.ConnectedLoggers);
                Assert.Equal(offered, rig.Shown.Contains("ThermaData® 4 Channel Logger"));
            }
        }
    }
}
