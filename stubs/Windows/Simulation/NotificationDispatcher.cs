// Part of the Windows Bluetooth LE stand-in: delivers notifications and advertisements on one background
// thread, in the order they were sent, as the radio stack does.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace BluetoothLESimulation
{
    internal static class NotificationDispatcher
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        static NotificationDispatcher()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception)
                    {
                        // a handler's fault must not stop delivery to the others
                    }
                }
            });
            thread.IsBackground = true;
            thread.Name = "Bluetooth LE events";
            thread.Start();
        }

        internal static void Post(Action action)
        {
            queue.Add(action);
        }
    }
}
