// HIDPort and HIDPortInfo, which Form1 uses, are in the TC logger's HID layer (020).
global using TORLANOR.GALLAVIA;
using System;
using System.Windows.Forms;

namespace DFU
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
