// Runs the simulated Clickatell service on 127.0.0.1 (port from the first argument, default 8089) and prints each message.
using System;
using System.Threading;

namespace SimulatedClickatell
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            using (var service = new ClickatellService(port))
            {
                service.Received += m => Console.WriteLine(DateTime.Now.ToString("s") + " " + m);
                service.Start();
                Console.WriteLine("Simulated Clickatell listening on " + service.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
