/*
 * Checks how LoggerMk1 and LoggerMk2 decode raw settings bytes, memory and readings. The tests
 * write bytes into simulated loggers and read the results back through the same tasks the jobs
 * use. The private helpers forward to LoggerJobsTests, so the serials, the shared °C format and
 * the fail-on-false task runner are the same in both classes.
 */
using System;
using System.Linq;
using SimulatedThermaDataLogger;
using ThermaDataLoggerAddIn;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P022
{
    /// <summary>Status decoding and reading conversion of LoggerMk1 and LoggerMk2.</summary>
    public class LoggerRulesTests
    {
        private static string NewSerial()
        {
            return LoggerJobsTests.NewSerial();
        }

        private static ILogger Run(LoggerBase connection, params Task[] tasks)
        {
            return LoggerJobsTests.Run(connection, tasks);
        }

        private static ILogger Mk2(SimulatedLoggerMk2 logger, params Task[] tasks)
        {
            // This builds a Mk2 connection without OpenPortTask and returns the logger the tasks
            // leave on it.
            return Run(LoggerJobsTests.Mk2(logger), tasks);
        }

        [Fact]
        public void Mk2StatusBlockInFahrenheitWithAlarmsOffAndANegativeTrim()
        {
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12) { Status = SimulatedLoggerMk2.StatusWaiting })
            {
                logger.Settings[32] = 0x80;             // units °F
                logger.Settings[41] = 0x07; logger.Settings[42] = 0x3A;  // internal high 185.0 °F
                logger.Settings[50] = 0x0F; logger.Settings[51] = 0xA0;  // external high 400.0: with low -400 the alarm is off
                // Bytes 52-53 hold 0xF060, which is -4000 as a signed 16-bit word: the -400.0 low
                // that pairs with the 400.0 high.
                logger.Settings[52] = 0xF0; logger.Settings[53] = 0x60;
                logger.Settings[45] = 0xFB;             // trim -0.5
                var info = Mk2(logger, new GetStatusTask(false)).Info;
                Assert.Equal(LoggerStatus.Waiting, info.Status);
                Assert.True(info.TemperatureUnits);
                // The 185.0 °F in bytes 41-42 (0x073A = 1850 tenths) reads back as 85 °C.
                Assert.Equal(85m, info.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC));
                Assert.True(info.InternalAlarmsEnabled);
                Assert.False(info.ExternalAlarmsEnabled);
                // 0xFB is -5 as a signed byte, which is -0.5 in the logger's °F units.
                Assert.Equal(-0.5m, info.InternalTrim.GetValueAs(TemperatureIsIn.DegreesF));
            }
        }

        [Fact]
        public void Mk2ReadingsAreConvertedToCelsiusTrimmedAndHumidityCapped()
        {
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x14))
            {
                logger.Settings[32] = 0x80;             // units °F
                logger.Settings[45] = 10;               // input 1 trim +1.0
                logger.Readings(1).Add(1005);
                logger.Readings(2).Add(770);
                var readings = Mk2(logger, new GetStatusTask(false), new GetDataTask()).Readings;
                // There is one reading per input, with probe IDs 0 and 1 for inputs 1 and 2.
                Assert.Equal(new[] { 0, 1 }, readings.Select(r => r.probeID));
                Assert.Equal(101.0m, readings[0].reading);
                Assert.Equal(25m, readings[1].reading);
            }
        }

        [Fact]
        public void Mk1StartDelayReadsAsWaitingAndATmbUsesItsOwnScale()
        {
            using (var logger = new SimulatedLoggerMk1(NewSerial()))
            {
                logger.Memory[15] = 0x19;
                logger.Memory[12] = 250;
                logger.Memory[18] = 5;
                logger.Memory[20] = 0x20;
                var connection = new LoggerBase(logger.PortName, LoggerJobsTests.Format);
                // The Mk1 needs OpenPortTask to be detected and ClosePortTask afterwards; the Mk2
                // tests skip both.
                var info = Run(connection, new OpenPortTask(), new GetStatusTask(false), new ClosePortTask()).Info;
                Assert.Equal(LoggerStatus.WaitingToStartDelayed, info.Status);
                Assert.Equal(300, info.StartDelayInSeconds);
                Assert.Equal(105m, info.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC));
            }
        }

        [Fact]
        public void Mk1WrappedMemoryComesOutOldestFirstFromTheShiftedStart()
        {
            using (var logger = new SimulatedLoggerMk1(NewSerial()))
            {
                logger.Memory[14] = 0x08;               // wraps
                // These are 2050 values cycling 0, 0.5, … 49.5, where value i is (i mod 100) / 2.
                logger.Log(Enumerable.Range(0, 2050).Select(i => (decimal)(i % 100) / 2).ToArray());
                var connection = new LoggerBase(logger.PortName, LoggerJobsTests.Format);
                var mk1 = Run(connection, new OpenPortTask(), new GetStatusTask(false));
                var start = mk1.Info.LogStartTime;
                Run(connection, new GetDataTask(), new ClosePortTask());
                // Only 2048 readings are kept. The two oldest (i = 0 and 1) are overwritten, so
                // the first reading is i = 2 → 1.0 and the last is i = 2049 → 49 / 2 = 24.5.
                Assert.Equal(2048, mk1.Readings.Count);
                Assert.Equal(1.0m, mk1.Readings[0].reading);
                Assert.Equal(24.5m, mk1.Readings[2047].reading);
                // The first kept reading is the third one logged, so its time is the start plus
                // two 10-minute intervals.
                Assert.Equal(start.AddMinutes(2 * 10), mk1.Readings[0].timeOfReading);
            }
        }
    }
}
