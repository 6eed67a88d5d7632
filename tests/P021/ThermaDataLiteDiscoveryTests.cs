using System;
using MSDataSource.AddInViews;
using SimulatedUsbLoggers;
using TORLANOR.ThermaDataLite;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P021
{
    /// <summary>
    /// Job 1, finding loggers: the add-in started with the Simulation transport reads the simulated loggers' device list.
    /// </summary>
    public class ThermaDataLiteDiscoveryTests
    {
        [Fact]
        public void StartingTheAddInFindsTheSimulatedLiteAndTurnsItsButtonsOn()
        {
            using (var rig = new LiteRig())
            {
                Assert.Equal(SimulatedThermaDataLiteLogger.DefaultDevicePath, rig.Connection.ConnectionID);
                Assert.Equal(10, rig.AddIn.Buttons.Count);
                Assert.All(rig.AddIn.Buttons, b => Assert.True(b.Enabled));
            }
        }

        [Fact]
        public void NoLoggerIsListedWhileNoneIsPluggedInButOneWithTheFactorySerial()
        {
            ListsNoneWithOnlyTheFactorySerialPluggedIn<ThermaDataLiteDataSource>(SimulatedUsbLoggerList.Lite,
                new SimulatedThermaDataLiteLogger(SimulatedThermaDataLiteLogger.DefaultDevicePath.Replace("#sim#", "#factory#"), "D01010101"));
        }

        /// <summary>
        /// The add-in started with its simulated logger unplugged and a logger with the factory's serial plugged in: it
        /// lists no logger and leaves its buttons off. The simulated logger is plugged in again afterwards.
        /// </summary>
        internal static void ListsNoneWithOnlyTheFactorySerialPluggedIn<T>(SimulatedUsbLogger logger, SimulatedUsbLogger factory)
            where T : IMSDataSource, IProvideLoggers, IDisposable, new()
        {
            var addIn = new T();
            SimulatedUsbLoggerRegistry.Unplug(logger);
            SimulatedUsbLoggerRegistry.Plug(factory);
            try
            {
                Environment.SetEnvironmentVariable(UsbDeviceList.TransportSetting, "Simulation");
                Assert.True(addIn.InitialiseDataSource(new LiteTestHost(), false, UnitsType.DegreesC));
                Assert.Empty(addIn.ConnectedLoggers);
                Assert.All(addIn.Buttons, b => Assert.False(b.Enabled));
            }
            finally
            {
                addIn.Dispose();
                SimulatedUsbLoggerRegistry.Unplug(factory);
                SimulatedUsbLoggerRegistry.Plug(logger);
            }
        }
    }
}
