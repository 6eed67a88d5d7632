using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HidSharp;
using SimulatedUsbLoggers;
using TORLANOR.ThermaDataLite;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P021
{
    /// <summary>
    /// Job 1, finding loggers: the add-in's rescan over a HID device list that holds the simulated loggers (the
    /// machine's own list has no logger to show).
    /// </summary>
    public class ThermaDataLiteDiscoveryTests
    {
        private class Devices : DeviceList
        {
            public readonly List<Device> Present = new List<Device>();
            public override IEnumerable<Device> GetAllDevices() => Present.ToList();
            public override bool AreDriversBeingInstalled => false;
        }

        private class Lite : HidDevice
        {
            private readonly string _path, _serial;
            public Lite(SimulatedUsbLogger sim) { _path = sim.DevicePath; _serial = sim.Strings[3]; }
            public override string DevicePath => _path;
            public override string GetSerialNumber(GetStringFlags flags) => _serial;
            public override int VendorID => 0x0483;
            public override int ProductID => 0xA270;
            public override int ReleaseNumberBcd => 0;
            public override int GetMaxInputReportLength() => 65;
            public override int GetMaxOutputReportLength() => 65;
            public override int GetMaxFeatureReportLength() => 0;
            public override string GetFileSystemName() => _path;
            public override string GetFriendlyName() => "ThermaData Lite";
            protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig) => throw new NotSupportedException();
        }

        private static SimulatedThermaDataLiteLogger Plug(string serial)
        {
            var sim = new SimulatedThermaDataLiteLogger(@"\\?\hid#vid_0483&pid_a270#" + Guid.NewGuid() + "#{4d1e55b2-f16f-11cf-88cb-001111000030}", serial);
            SimulatedUsbLoggerRegistry.Plug(sim);
            return sim;
        }

        [Fact]
        public void ArrivalAndRemovalRescansListTheLoggersAndRefuseTheFactorySerial()
        {
            var addIn = new ThermaDataLiteDataSource();
            addIn.InitialiseDataSource(new LiteTestHost(), false, MSDataSource.AddInViews.UnitsType.DegreesC);
            var devices = new Devices();
            typeof(ThermaDataLiteDataSource).GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(addIn, devices);
            var rescan = typeof(ThermaDataLiteDataSource).GetMethod("DeviceList_Changed", BindingFlags.NonPublic | BindingFlags.Instance);
            var a = Plug("D24150007");
            var factory = Plug("D01010101");

            devices.Present.Add(new Lite(a));
            rescan.Invoke(addIn, new object[] { null, null });
            var first = addIn.ConnectedLoggers.Single();
            Assert.Equal(a.DevicePath, first.ConnectionID);
            Assert.All(addIn.Buttons, b => Assert.True(b.Enabled));

            devices.Present.Insert(0, new Lite(factory));
            rescan.Invoke(addIn, new object[] { null, null });
            Assert.Same(first, addIn.ConnectedLoggers.Single());

            devices.Present.Clear();
            rescan.Invoke(addIn, new object[] { null, null });
            Assert.Empty(addIn.ConnectedLoggers);
            Assert.All(addIn.Buttons, b => Assert.False(b.Enabled));
            addIn.Dispose();
        }
    }
}
