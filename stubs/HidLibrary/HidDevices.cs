// Stand-in for HidLibrary's HidDevices (HidLibrary package, not served). No USB HID access here: the devices
// listed are the simulated ones, found as public IHidDevice types in the Simulated*.dll assemblies that sit
// beside this assembly; each is created once and kept, so its state lasts for the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace HidLibrary
{
    public static class HidDevices
    {
        private static readonly object sync = new object();
        private static List<IHidDevice> devices;

        public static IEnumerable<IHidDevice> Enumerate(int vendorId, params int[] productIds)
        {
            return AllDevices().Where(d => d.IsConnected && d.Attributes.VendorId == vendorId && productIds.Contains(d.Attributes.ProductId)).ToList();
        }

        public static IHidDevice GetDevice(string devicePath)
        {
            return AllDevices().FirstOrDefault(d => string.Equals(d.DevicePath, devicePath, StringComparison.OrdinalIgnoreCase));
        }

        private static List<IHidDevice> AllDevices()
        {
            lock (sync)
            {
                if (devices == null)
                {
                    devices = new List<IHidDevice>();
                    var folder = Path.GetDirectoryName(typeof(HidDevices).Assembly.Location);
                    foreach (var file in Directory.GetFiles(folder, "Simulated*.dll"))
                    {
                        Assembly assembly;
                        try
                        {
                            assembly = Assembly.LoadFrom(file);
                        }
                        catch (BadImageFormatException)
                        {
                            continue;
                        }

                        Type[] types;
                        try
                        {
                            types = assembly.GetExportedTypes();
                        }
                        catch (Exception)
                        {
                            continue; // a simulator for another library that isn't loadable here
                        }

                        foreach (var type in types)
                        {
                            if (typeof(IHidDevice).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                            {
                                devices.Add((IHidDevice)Activator.CreateInstance(type));
                            }
                        }
                    }
                }

                return devices;
            }
        }
    }
}
