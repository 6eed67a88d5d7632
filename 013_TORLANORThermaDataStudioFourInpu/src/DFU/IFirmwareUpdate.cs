/*
 * Declares a firmware-update contract: write firmware from a stream, optionally mass-erasing
 * first, and report progress through an event whose arguments carry a percentage, a message and a
 * failure flag.
 */
using System;
using System.IO;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.DFU
{
    public class FirmwareUpdateProgressEventArgs : EventArgs
    {
        public float Percentage;
        public string Message;
        public bool Failed;

        public FirmwareUpdateProgressEventArgs(float Percentage, string Message, bool Failed)
        {
            this.Percentage = Percentage;
            this.Message = Message;
            this.Failed = Failed;
        }
    }

    public delegate void FirmwareUpdateProgressEventHandler(object sender, FirmwareUpdateProgressEventArgs e);

    public interface IFirmwareUpdate
    {
        void UpdateFirmware(Stream source, bool DoMassErase);
        void MassErase();
        /// <summary>
        /// Gives back the vendor ID, product ID and version read from a DFU file through out
        /// parameters, plus a bool result.
        /// </summary>
        bool ParseDFU_File(string Filepath, out ushort VID, out ushort PID, out ushort Version);
        event FirmwareUpdateProgressEventHandler OnFirmwareUpdateProgress;
    }


}
