using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SimulatedUsbLoggers;
using TORLANOR.StainlessSteelPro;
using TORLANOR.ThermaDataStudio.Tests.P021;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P019
{
    /// <summary>
    /// The add-in started as the program starts it (Simulation transport) on the test host (021's LiteTestHost) or the
    /// one given; it finds the simulated Stainless Steel Pro of the simulated loggers' device list, which is then reset
    /// to its factory state.
    /// </summary>
    internal sealed class SspRig : DialogAnsweringRig
    {
        public readonly SimulatedStainlessSteelProLogger Sim = SimulatedUsbLoggerList.StainlessSteelPro;
        public readonly LiteTestHost Host = new LiteTestHost();
        public readonly StainlessSteelProDataSource AddIn = new StainlessSteelProDataSource();
        public readonly ConnectedStainlessSteelProLogger Connection;

        public SspRig(MSDataSource.AddInViews.IMSDataSourceHost host = null)
        {
            Environment.SetEnvironmentVariable(ConnectedStainlessSteelProLogger.TransportSetting, "Simulation");
            SimulatedUsbLoggerRegistry.Plug(Sim);
            Assert.True(AddIn.InitialiseDataSource(host ?? Host, false, MSDataSource.AddInViews.UnitsType.DegreesC));
            Connection = (ConnectedStainlessSteelProLogger)AddIn.ConnectedLoggers.Single();
            Connection.RequestFactoryReset();
            Connection.Dispose();
            StartAnswering();
        }

        /// <summary>Presses the add-in's ribbon button with this text (the host's click).</summary>
        public void Press(string text)
        {
            var button = AddIn.Buttons.Cast<TORLANOR.BluetoothLE.UiButton>().Single(b => b.Text == text);
            Assert.True(button.Enabled);
            AddIn.ButtonStateChangeOccured(button.Guid, true);
        }

        public static bool Click(Control button)
        {
            ((IButtonControl)button).PerformClick();
            return true;
        }

        /// <summary>Reading Trim with the logger's trim password set to 1234, its dialog answered with the trim.</summary>
        public void PressReadingTrim(decimal trim)
        {
            Connection.WritePacket(new TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets.InstrumentCalibrationPacket { TrimPassword = "1234" });
            Connection.Dispose();
            Answer = f =>
            {
                if (!(f is ReadingTrimDialog t)) return false;
                t.TrimBox.Value = trim;
                return Click((Control)t.AcceptButton);
            };
            Press("&Reading    Trim");
        }

        public void LogReadings(int count)
        {
            var first = DateTime.Now.AddHours(-3);
            first = first.AddTicks(-(first.Ticks % TimeSpan.TicksPerSecond));
            for (int i = 0; i < count; i++)
                Sim.LogReading(first.AddMinutes(i), 4m + i / 10m);
        }

        public override void Dispose()
        {
            base.Dispose();
            AddIn.Dispose();
            Connection.Dispose();
        }
    }
}
