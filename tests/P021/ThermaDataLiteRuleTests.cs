/*
 * Checks two rules of the Lite download path: the trim dialog accepts only an exactly matching
 * password, and a download returns only the logged readings whose times lie from the first logged
 * reading's time to the last one's. Download plugs a fresh simulated logger into the shared
 * registry and lets the test log readings into it. It then runs the download's DoWork
 * synchronously and unplugs the logger again whatever happens.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SimulatedUsbLoggers;
using TORLANOR.ThermaDataLite;
using Xunit;
using Result = TORLANOR.ThermaDataLite.DownloadInstrumentSupportObject.RequestDataReturnType;

namespace TORLANOR.ThermaDataStudio.Tests.P021
{
    /// <summary>The rules the jobs rest on: the trim password, and which readings a download keeps.</summary>
    public class ThermaDataLiteRuleTests
    {
        [Fact]
        public void TrimPasswordMustMatchExactly()
        {
            using (var dialog = new ReadingTrimEnterOldPasswordDialog("Fr1dge"))
            {
                // The form must be shown, because a child control reports Visible as false while
                // its form is hidden, so the label check could not pass otherwise.
                dialog.Show();
                // Only the first letter's case differs, so the dialog must stay open (DialogResult
                // None) and show its wrong-password label.
                dialog.PasswordBox.Text = "fr1dge";
                dialog.OkButton.PerformClick();
                Assert.Equal(DialogResult.None, dialog.DialogResult);
                Assert.True(dialog.WrongPasswordLabel.Visible);
                dialog.PasswordBox.Text = "Fr1dge";
                dialog.OkButton.PerformClick();
                Assert.Equal(DialogResult.Yes, dialog.DialogResult);
            }
        }

        private static Tuple<Result, DownloadInstrumentSupportObject> Download(Action<SimulatedThermaDataLiteLogger> fill)
        {
            Environment.SetEnvironmentVariable(ConnectedMK1Logger.TransportSetting, "Simulation");
            // The Guid makes each test's device path distinct, so loggers plugged by different
            // tests never share a path.
            var sim = new SimulatedThermaDataLiteLogger("sim-p021-rules-" + Guid.NewGuid(), "D24150008");
            SimulatedUsbLoggerRegistry.Plug(sim);
            try
            {
                fill(sim);
                var download = new DownloadInstrumentSupportObject(new ConnectedMK1Logger(sim.DevicePath));
                var e = new DoWorkEventArgs(null);
                // DoWork runs on the test thread, and its outcome comes back in e.Result, which is
                // cast to the result enum.
                download.DoWork(new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true }, e);
                return Tuple.Create((Result)e.Result, download);
            }
            finally
            {
                // Unplugging in finally clears the registry entry even when fill or DoWork throws.
                SimulatedUsbLoggerRegistry.Unplug(sim);
            }
        }

        [Fact]
        public void DownloadEndsWithThePartlyFilledLastBlock()
        {
            var start = new DateTime(2025, 3, 1, 8, 0, 0);
            // These are 25 readings one minute apart, and all 25 must come back, so a last block
            // holding fewer readings than a full one is still read.
            var got = Download(sim => { for (int i = 0; i < 25; i++) sim.LogReading(start.AddMinutes(i), 4m); });
            Assert.Equal(Result.Succeeeded, got.Item1);
            Assert.Equal(25, got.Item2.Readings.Count);
        }

        [Fact]
        public void DownloadKeepsOnlyReadingsBetweenTheFirstAndLastInclusive()
        {
            var start = new DateTime(2025, 3, 1, 8, 0, 0);
            // Readings are logged in this order: 1 at start, 2 five minutes earlier, 3 two hours
            // later, 4 one hour later. The first logged is at start and the last at start + 1 h,
            // so 2 (before) and 3 (after) are dropped, and 1 and 4 are kept in logged order.
            var got = Download(sim =>
            {
                sim.LogReading(start, 1m);
                sim.LogReading(start.AddMinutes(-5), 2m);
                sim.LogReading(start.AddHours(2), 3m);
                sim.LogReading(start.AddHours(1), 4m);
            });
            Assert.Equal(Result.Succeeeded, got.Item1);
            Assert.Equal(new[] { 1m, 4m }, got.Item2.Readings.ConvertAll(r => r.Reading).ToArray());
        }

        [Fact]
        public void DownloadOfAnEmptyLoggerReportsNoData()
        {
            // With no readings logged, the result is SucceededNoData rather than a failure.
            Assert.Equal(Result.SucceededNoData, Download(sim => { }).Item1);
        }
    }
}
