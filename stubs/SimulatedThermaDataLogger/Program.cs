// Puts a simulated Mk1 and a Mk2 logger in their cradles ($SIUSBXP_DEVICES, default /tmp/SiUSBXp) until stopped.
using System;
using System.Threading;

namespace SimulatedThermaDataLogger
{
    internal static class Program
    {
        private static void Main()
        {
            using (var mk1 = new SimulatedLoggerMk1("SIMMK1"))
            using (var mk2 = new SimulatedLoggerMk2("SIMMK2", 0x12))
            {
                Console.WriteLine("Simulated loggers in " + mk1.PortName + " and " + mk2.PortName);
                Console.CancelKeyPress += (s, e) => { mk1.Dispose(); mk2.Dispose(); };
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
