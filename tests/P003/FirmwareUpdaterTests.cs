/*
 * Drives the firmware updater window against a simulated logger, working on its private members by
 * reflection. The constructor writes three small firmware files into the program's base directory,
 * plugs a fresh logger, sends it one report over HID and then shows the window. Dispose closes the
 * window and deletes the files. Tests call the private check handler through Tick at points they
 * choose, then use PumpUntil to run window messages until the handler's posted updates land. Get
 * and the reflection calls find controls and flags by field name, so a renamed field surfaces here
 * as a NullReferenceException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TORLANOR.GALLAVIA;
using TORLANOR.ThermaDataStudio.Tests.P020;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P003
{
    /// <summary>
    /// The firmware updater's window on a fresh simulated logger, with firmware files beside the
    /// program: 1.2.9, 1.2.10 and one whose name is no version.
    /// </summary>
    public class FirmwareUpdaterTests : IDisposable
    {
        /// <summary>
        /// The window ranks these by version, not by text: 1.2.10 beats 1.2.9 because 10 &gt; 9 at
        /// the third part, and latest.dfu parses to no version, so it is passed over.
        /// </summary>
        private static readonly string[] Files = { "1.2.9.dfu", "1.2.10.dfu", "latest.dfu" };
        private readonly SimulatedTCLogger.SimulatedTCLogger logger;
        private readonly DFU.Form1 form;

        public FirmwareUpdaterTests()
        {
            foreach (var file in Files)
            {
                // Every file gets the same short body, because the tests only check which name is
                // offered.
                File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), "DfuSe");
            }
            logger = TCLoggerTestHost.PlugFreshLogger();
            // Erase the stored readings, so no reading-loss warning stops the logger's answers.
            using (var port = new HIDPort(HIDPort.GetActiveDevices(0x483, 0xA07B)[0]))
            {
                // Indexing [0] throws if no device with these identifiers is present, so a logger
                // that failed to plug fails the test here. The using block disposes the port
                // before the window is created.
                port.WriteReport(1, new byte[] { 4, 0, 0, 0, 0 });
            }
            form = new DFU.Form1();
            // The window is shown so that it has a handle, which Invoke and BeginInvoke need.
            form.Show();
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test, so each test gets its own window and its
            // own fresh set of files.
            form.Dispose();
            foreach (var file in Files)
            {
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            }
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt name fails as a
        /// NullReferenceException rather than as an assertion.
        /// </summary>
        private T Get<T>(string name) => (T)typeof(DFU.Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private void Tick()
        {
            // The handler is invoked directly with a null sender, so the device check runs exactly
            // when the test asks for it.
            typeof(DFU.Form1).GetMethod("checkCurrentVersion_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        private void PumpUntil(Func<bool> done)
        {
            // PumpUntil gives up silently after five seconds, and the asserts that follow report
            // the failure.
            var deadline = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < deadline)
            {
                // DoEvents runs the callbacks posted to this thread. The 20 ms sleep keeps the
                // loop from spinning between rounds.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void ShowsTheLoggersSerialAndFirmware_AndOffersTheHighestVersionFile()
        {
            Tick();
            // The version is set through BeginInvoke and the button through Invoke after it.
            PumpUntil(() => Get<Label>("deviceVersion").Text != string.Empty && Get<Button>("UpdateFirmwareButton").Enabled);

            Assert.Equal("D12430001", Get<Label>("deviceSN").Text);
            Assert.Equal("1.4.8", Get<Label>("deviceVersion").Text);
            Assert.Equal("1.2.10", Get<Label>("newVersion").Text);
            Assert.True(Get<Button>("UpdateFirmwareButton").Enabled);
        }

        [Fact]
        public void UpdateSwitchesTheLoggerToDfuModeAndRunsTheDfuTool()
        {
            Tick();
            PumpUntil(() => Get<Button>("UpdateFirmwareButton").Enabled);
            Get<Button>("UpdateFirmwareButton").PerformClick();

            // PerformClick runs the handler synchronously, so the logger has already dropped off
            // by this line.
            Assert.False(logger.IsPresent);
            Assert.True(Get<Label>("label3").Visible);
            Tick();
            // A Tick while the logger is absent shows Not Connected and disables the update
            // button.
            Assert.Equal("Not Connected", Get<Label>("deviceSN").Text);
            Assert.False(Get<Button>("UpdateFirmwareButton").Enabled);

            // the logger comes back from its bootloader
            PumpUntil(() => logger.IsPresent);
            // Once the logger is back from its bootloader, another Tick reads it again. The
            // version label is polled because it arrives by a posted call.
            Tick();
            PumpUntil(() => Get<Label>("deviceVersion").Text == "1.4.8");
            Assert.Equal("D12430001", Get<Label>("deviceSN").Text);
        }

        [Fact]
        public void OffersAFirmwareFileNamedWithTwoVersionParts()
        {
            // This file sits beside the three fixture files, so it must outrank 1.2.10: at the
            // second part 5 > 2.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "1.5.dfu");
            File.WriteAllText(file, "DfuSe");
            try
            {
                // This window is never shown, yet its version label is already set, so the
                // firmware folder is read during construction.
                using (var updater = new DFU.Form1())
                {
                    Assert.Equal("1.5", ((Label)typeof(DFU.Form1).GetField("newVersion", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(updater)).Text);
                }
            }
            finally
            {
                // The file is deleted in finally so that a failed assert cannot leave it behind to
                // change the version offered in other tests.
                File.Delete(file);
            }
        }

        [Fact]
        public void ALoggerAcceptedInDfuModeIsUpdatedWithoutTheHidSwitch()
        {
            // as answering Yes to "Possible TC Logger in DFU mode detected" does
            typeof(DFU.Form1).GetField("overrideDetect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
            Tick();
            // With the flag set, a Tick shows Not Known for the serial and still enables the
            // update button.
            Assert.Equal("Not Known", Get<Label>("deviceSN").Text);
            Assert.True(Get<Button>("UpdateFirmwareButton").Enabled);

            Get<Button>("UpdateFirmwareButton").PerformClick();

            // The logger is still present because this path skips the HID switch. The click also
            // clears the flag.
            Assert.True(logger.IsPresent);
            Assert.False(Get<bool>("overrideDetect"));
        }
    }
}
