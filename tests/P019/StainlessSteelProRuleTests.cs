/*
 * Exercises the StainlessSteelPro support objects against a simulated logger. Each test gets a
 * freshly plugged simulator with a unique device path and a connected logger bound to it. Run
 * drives one support object's DoWork on a BackgroundWorker and waits for its result. Tests that
 * make several exchanges depend on their order, since the simulator's state carries from one
 * exchange to the next.
 */
using System;
using System.ComponentModel;
using System.Threading;
using SimulatedUsbLoggers;
using TORLANOR.StainlessSteelPro;
using TORLANOR.StainlessSteelPro.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P019
{
    /// <summary>The rules the jobs rest on, through the add-in's support objects on the simulated logger.</summary>
    public class StainlessSteelProRuleTests : IDisposable
    {
        private readonly SimulatedStainlessSteelProLogger sim;
        private readonly ConnectedStainlessSteelProLogger logger;

        public StainlessSteelProRuleTests()
        {
            // Selects the Simulation transport before any logger object exists, so the connection
            // built below goes to the registry's simulated devices.
            Environment.SetEnvironmentVariable(ConnectedStainlessSteelProLogger.TransportSetting, "Simulation");
            // The GUID keeps each test's device path unique, so a simulator left by another test
            // can't be matched.
            sim = new SimulatedStainlessSteelProLogger("sim-p019r-" + Guid.NewGuid(), "D24160009");
            SimulatedUsbLoggerRegistry.Plug(sim);
            // The simulator was plugged just before this, so it can be found at sim.DevicePath
            // when the connection is made.
            logger = new ConnectedStainlessSteelProLogger(sim.DevicePath, null);
        }

        public void Dispose()
        {
            // Teardown runs in reverse order: the connection is closed before its simulator is
            // unplugged and disposed.
            logger.Dispose();
            SimulatedUsbLoggerRegistry.Unplug(sim);
            sim.Dispose();
        }

        /// <summary>Runs one exchange as USBOperationProgress does, on a BackgroundWorker, and returns its e.Result.</summary>
        private static object Run(ICommsStateMachine machine)
        {
            using (var bw = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true })
            {
                object result = null;
                Exception error = null;
                var done = new ManualResetEventSlim();
                bw.DoWork += machine.DoWork;
                // e.Result is read only when there was no error, because reading Result of a
                // failed worker throws instead of returning.
                bw.RunWorkerCompleted += (s, e) => { error = e.Error; result = e.Error == null ? e.Result : null; done.Set(); };
                bw.RunWorkerAsync();
                // Blocks for up to 40 seconds for the completion handler, so a hang fails the test
                // instead of stalling the run; an exception from DoWork fails it through the null
                // check.
                Assert.True(done.Wait(40000), "the exchange did not finish");
                Assert.Null(error);
                return result;
            }
        }

        [Fact]
        public void OnlyALoggingLoggerStopsAndAStartedOneIsNotStartedAgain()
        {
            // Waiting for its start command, the logger ignores a stop, so the stop isn't verified.
            Assert.Equal(StopLoggingSupportObject.StopLoggingResult.FailedToVerifyStart, Run(new StopLoggingSupportObject(logger)));
            // After the refused stop, the first start succeeds and a second reports
            // AlreadyStarted; only then does a stop succeed.
            Assert.Equal(StartLoggingSupportObject.StartLoggingResult.Succeeded, Run(new StartLoggingSupportObject(logger)));
            Assert.Equal(StartLoggingSupportObject.StartLoggingResult.AlreadyStarted, Run(new StartLoggingSupportObject(logger)));
            Assert.Equal(StopLoggingSupportObject.StopLoggingResult.Succeeded, Run(new StopLoggingSupportObject(logger)));
        }

        [Theory]
        [InlineData(SimulatedStainlessSteelProLogger.Logging)]
        [InlineData(SimulatedStainlessSteelProLogger.StartedButInDelay)]
        public void DownloadIsRefusedWhileLoggingOrDelayed(byte status)
        {
            // One reading is stored so that the refusal comes from the status alone, not from an
            // empty memory.
            sim.LogReading(DateTime.Now.AddMinutes(-5), 3m);
            sim.Status = status;
            var download = new DownloadInstrumentSupportObject(logger);
            Assert.Equal(DownloadInstrumentSupportObject.RequestDataReturnType.SucceededIncorrectState, Run(download));
            // Readings stays empty even though the simulator holds a reading.
            Assert.Empty(download.Readings);
        }

        [Fact]
        public void DownloadOfAnEmptyLoggerReportsNoData()
        {
            // Stopped with nothing logged gives SucceededNoData rather than the incorrect-state
            // result.
            sim.Status = SimulatedStainlessSteelProLogger.Stopped;
            Assert.Equal(DownloadInstrumentSupportObject.RequestDataReturnType.SucceededNoData, Run(new DownloadInstrumentSupportObject(logger)));
        }

        [Fact]
        public void ADisabledLimitReadsAsDisabledAndIsWrittenBackAsEFEF()
        {
            var read = new GetSettingsSupportObject(logger);
            // The read reports true on success, and the same object then serves as
            // ISensorSettings.
            Assert.Equal(true, Run(read));
            Assert.Equal(ReadingValueUnitsOrSpecialEnum.Disabled, ((ISensorSettings)read).LowLimit.Units);
            Assert.Equal(85m, ((ISensorSettings)read).HighLimit.Reading);

            // The read object is handed back as the settings to write, with its own trim and trim
            // time, so the limits go back unchanged; the raw values the simulator then holds are
            // checked below.
            Run(new SetSettingsSupportObject(read, read.SensorInformation.SensorTrim, read.SensorInformation.TrimSetAt, false, logger));
            Assert.Equal(0xEFEF, sim.RawLowLimit);
            Assert.Equal(13000, sim.RawHighLimit);
        }
    }
}
