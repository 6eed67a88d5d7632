/*
 * Carries the window handle, message id and the two message parameters of a device-change window
 * message to event handlers.
 */
using System;

namespace TORLANOR.ThermaDataStudio.Standard.Event_Arguments
{
    public class DeviceChangeEventArgs : EventArgs
    {


        public IntPtr hWnd { get; set; }
        public IntPtr valueLParam { get; set; }
        public int msg { get; set; }
        public IntPtr valueWParam { get; set; }
    }
}
