using System;
using SimulatedUsbLoggers;
using TORLANOR.ThermaDataLite;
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
            var factory = new SimulatedThermaDataLiteLogger(SimulatedThermaDataLiteLogger.DefaultDevicePath.Replace("#sim#", "#factory#"), "D01010101");
            var addIn = new ThermaDataLiteDataSource();
            SimulatedUsbLoggerRegistry.Unplug(SimulatedUsbLoggerList.Lite);
            SimulatedUsbLoggerRegistry.Plug(factory);
            try
            {
                Environment.SetEnvironmentVariable(ConnectedMK1Logger.TransportSetting, "Simulation");
                Assert.True(addIn.InitialiseDataSource(new LiteTestHost(), false, MSDataSource.AddInViews.UnitsType.DegreesC));
                Assert.Empty(addIn.ConnectedLoggers);
                Assert.All(addIn.Buttons, b => Assert.False(b.Enabled));
            }
            finally
            {
                addIn.Dispose();
                SimulatedUsbLoggerRegistry.Unplug(factory);
                SimulatedUsbLoggerRegistry.Plug(SimulatedUsbLoggerList.Lite);
            }
        }
    }
}
