// Part of the Windows Bluetooth LE stand-in's seam: the peripherals within reach. They are the public
// SimulatedPeripheral types of the Simulated*.dll assemblies beside this assembly, each created once and kept
// for the process, plus any added with Add.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BluetoothLESimulation
{
    public static class SimulatedPeripherals
    {
        private static readonly object sync = new object();
        private static List<SimulatedPeripheral> peripherals;

        public static IList<SimulatedPeripheral> All
        {
            get
            {
                lock (sync)
                {
                    return Load().ToList();
                }
            }
        }

        public static void Add(SimulatedPeripheral peripheral)
        {
            lock (sync)
            {
                Load().Add(peripheral);
            }
        }

        public static void Remove(SimulatedPeripheral peripheral)
        {
            lock (sync)
            {
                Load().Remove(peripheral);
            }
        }

        public static SimulatedPeripheral Find(ulong bluetoothAddress)
        {
            return All.FirstOrDefault(p => p.BluetoothAddress == bluetoothAddress);
        }

        private static List<SimulatedPeripheral> Load()
        {
            if (peripherals == null)
            {
                peripherals = new List<SimulatedPeripheral>();
                var folder = Path.GetDirectoryName(typeof(SimulatedPeripherals).Assembly.Location);
                foreach (var file in Directory.GetFiles(folder, "Simulated*.dll"))
                {
                    Type[] types;
                    try
                    {
                        types = Assembly.LoadFrom(file).GetExportedTypes();
                    }
                    catch (Exception)
                    {
                        continue; // a simulator for another library
                    }

                    foreach (var type in types)
                    {
                        if (typeof(SimulatedPeripheral).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                        {
                            peripherals.Add((SimulatedPeripheral)Activator.CreateInstance(type));
                        }
                    }
                }
            }

            return peripherals;
        }
    }
}
