// Runs the SMTP server on 127.0.0.1 (port from the first argument, default 2525) and prints each message received.
using System;
using System.Threading;

namespace SimulatedSmtpServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 2525;
            using (var server = new SmtpServer(port))
            {
                server.Received += m => Console.WriteLine(DateTime.Now.ToString("s") + " " + m + Environment.NewLine + m.Data);
                server.Start();
                Console.WriteLine("Simulated SMTP server listening on 127.0.0.1:" + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
