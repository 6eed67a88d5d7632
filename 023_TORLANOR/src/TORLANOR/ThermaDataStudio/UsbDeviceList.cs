using System;
using System.IO;
using System.Reflection;
using HidSharp;

namespace TORLANOR.ThermaDataStudio
{
	/// <summary>
	/// The HID device list a USB add-in reads: the machine's, or with THERMADATA_USB_TRANSPORT=Simulation
	/// the simulated devices' list, taken from its assembly beside the add-in.
	/// </summary>
	public static class UsbDeviceList
	{
		/// <summary>
		/// Environment setting naming the USB transport; "Simulation" takes the simulated devices.
		/// </summary>
		public const string TransportSetting = "THERMADATA_USB_TRANSPORT";

		public static DeviceList Open(Type addIn, string simulationAssembly, string simulatedListType)
		{
			if (Environment.GetEnvironmentVariable(TransportSetting) == "Simulation")
			{
				string path = Path.Combine(Path.GetDirectoryName(addIn.Assembly.Location), simulationAssembly + ".dll");
				return (DeviceList)Activator.CreateInstance(Assembly.LoadFrom(path).GetType(simulatedListType, true));
			}
			return DeviceList.Local;
		}
	}
}
