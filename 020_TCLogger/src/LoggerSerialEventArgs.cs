/*
 * Event arguments that carry one logger serial number string.
 */
using System;

namespace TCLogger
{
    internal class LoggerSerialEventArgs : EventArgs
    {
        public LoggerSerialEventArgs(string sn)
        {
            serialNumber = sn;
        }

        public string serialNumber { get; set; }

    }
}
