/*
 * Wraps one HID device as a logger connection and reports which actions are available, based on
 * whether a firmware update is running and whether the device is connected. The start, stop and
 * download checks also query the instrument's status through a modal progress dialog, so each read
 * of those properties blocks and talks to the device. The firmware version is peeked once at
 * construction, and the display name is built on first use and then cached.
 */
using TORLANOR.ThermaDataLogger.FourChannel;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.DFU;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;
using HidLibrary;
using System;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Describes and provides information about a specific connection to a device.
    /// </summary>
    class FourInputLoggerConnection : ILoggerConnection2
    {
        private readonly IHidDevice source;

        /// <summary>
        /// Null until DisplayName first builds it.
        /// </summary>
        private string cachedDisplayName = null;

        public FourInputLoggerConnection(IHidDevice source)
        {
            this.source = source;

            // If the peek fails, FirmwareVersion stays null.
            if (DFUHelper.TryPeekFirmwareVersion(source, out var ver))
            {
                FirmwareVersion = ver;
            }
        }

        /// <summary>
        /// While this is true, every Can property reports false before touching the device.
        /// </summary>
        public bool IsDoingDFU { get; set; }


        /// <summary>
        /// Actual U.I. shows this as Firmware SW Ver
        /// Calculated by looking at HID descriptor and concatenating.
        /// </summary>
        public System.Version FirmwareVersion { get; private set; }

        /// <summary>
        /// Internal use - we need this to get, for example, the Status Packet from the instrument.
        /// </summary>
        internal IHidDevice Source => source;

        /// <summary>
        /// Checks like this one read only the local flag and the connection state, with no device
        /// query.
        /// </summary>
        public bool CanGetCurrentTemperature => !IsDoingDFU && source.IsConnected;

        public bool CanStart
        {
            get
            {
                if (this.IsDoingDFU)
                    return false;
                
                if (!source.IsConnected)
                {
                    return false;
                }

                // A fresh status request runs on each read; a cancelled dialog or a null packet
                // falls through to false.
                using (var statusOp = new NonWindowsOperationInProgress<InstrumentStatusPacket>(new LightweightGetStatusOperation(source)))
                {
                    if (statusOp.ShowDialog() == DialogResult.OK)
                    {
                        if (statusOp.Result != null)
                        {
                            // True only for the Started and InProgressOfTimedDelay states; any
                            // other status, including Logging, gives false.
                            if (statusOp.Result.InstrumentStatus == LoggerStatusEnum.Started || statusOp.Result.InstrumentStatus == LoggerStatusEnum.InProgressOfTimedDelay)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public bool CanStop
        {
            get
            {
                if (this.IsDoingDFU)
                {
                    return false;
                }
                
                if (!source.IsConnected)
                {
                    return false;
                }

                using (var statusOp = new NonWindowsOperationInProgress<InstrumentStatusPacket>(new LightweightGetStatusOperation(source)))
                {
                    if (statusOp.ShowDialog() == DialogResult.OK)
                    {
                        if (statusOp.Result != null)
                        {
                            // Only the Logging state allows a stop.
                            if (statusOp.Result.InstrumentStatus == LoggerStatusEnum.Logging)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public bool CanSetLoggerSettings => !IsDoingDFU && source.IsConnected;

        public bool CanSetReadingTrim => !IsDoingDFU && source.IsConnected;

        public bool CanFactoryReset => !IsDoingDFU && source.IsConnected;

        public bool CanInitialiseExisting => !IsDoingDFU && source.IsConnected;

        public bool CanInitialiseDefaults => !IsDoingDFU && source.IsConnected;

        public bool CanInitialiseAndStart => !IsDoingDFU && source.IsConnected;

        public bool CanDownloadLogger
        {
            get
            {
                if (this.IsDoingDFU)
                {
                    return false;
                }

                if (!source.IsConnected)
                {
                    return false;
                }

                using (var statusOp = new NonWindowsOperationInProgress<InstrumentStatusPacket>(new LightweightGetStatusOperation(source)))
                {
                    if (statusOp.ShowDialog() == DialogResult.OK)
                    {
                        var statusPacket = statusOp.Result;
                        if (statusPacket != null)
                        {
                            // Download is offered once the logger holds at least one reading,
                            // whatever its current state.
                            if (statusPacket.TotalLogReadings != 0)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public bool CanGetStatus => !IsDoingDFU && source.IsConnected;

        public string DisplayName
        {
            get
            {
                // The built name always contains the separating space, so it is never empty and is
                // built only once. If either HID string read fails, that part is empty, and the
                // result is still cached.
                if (string.IsNullOrEmpty(cachedDisplayName))
                {
                    cachedDisplayName = source.ProductString() + " " + source.SerialNumberString();
                }

                return cachedDisplayName;
            }
        }

        /// <summary>
        /// The HID device path serves as the identity of this connection.
        /// </summary>
        public string ConnectionID => source.DevicePath;
    }
}
