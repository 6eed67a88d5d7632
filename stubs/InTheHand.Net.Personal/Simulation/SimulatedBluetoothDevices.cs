// Part of the 32feet.NET 3.x stand-in: the simulated devices around the radio, found as public
// SimulatedBluetoothDevice types in the Simulated*.dll assemblies beside this assembly; each is created once
// and kept, so its state lasts for the process. Also holds the PINs the Win32 authentication answers with.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BluetoothSimulation
{
    public static class SimulatedBluetoothDevices
    {
        private static readonly object sync = new object();
        private static readonly ConcurrentDictionary<long, string> pinAnswers = new ConcurrentDictionary<long, string>();
        private static List<SimulatedBluetoothDevice> devices;

        public static IList<SimulatedBluetoothDevice> All
        {
            get
            {
                lock (sync)
                {
                    if (devices == null)
                    {
                        devices = new List<SimulatedBluetoothDevice>();
                        string folder = Path.GetDirectoryName(typeof(SimulatedBluetoothDevices).Assembly.Location);
                        foreach (string file in Directory.GetFiles(folder, "Simulated*.dll"))
                        {
                            Type[] types;
                            try
                            {
                                types = Assembly.LoadFrom(file).GetExportedTypes();
                            }
                            catch (Exception)
                            {
                                continue; // a simulator for another library that isn't loadable here
                            }
                            foreach (Type type in types)
                            {
                                if (typeof(SimulatedBluetoothDevice).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                                {
                                    devices.Add((SimulatedBluetoothDevice)Activator.CreateInstance(type));
                                }
                            }
                        }
                    }
                    return devices;
                }
            }
        }

        /// <summary>The device at that address while it is in range, else null.</summary>
        public static SimulatedBluetoothDevice Find(long address)
        {
            return All.FirstOrDefault(d => d.Address == address && d.InRange);
        }

        internal static void AnswerPin(long address, string pin)
        {
            if (pin == null)
            {
                string old;
                pinAnswers.TryRemove(address, out old);
            }
            else
            {
                pinAnswers[address] = pin;
            }
        }

        internal static string PinAnswer(long address)
        {
            string pin;
            return pinAnswers.TryGetValue(address, out pin) ? pin : null;
        }
    }
}
