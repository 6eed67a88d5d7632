using System.Collections.Generic;

namespace TCLogger
{
    /// <summary>
    /// Lists the loggers of one kind of connection and opens them.
    /// </summary>
    interface IProvideListOfConnectedDevices
    {
        List<IDeviceAvailableToConnect> ConnectedDevices { get; }

        IConnectedDevice OpenDevice(IDeviceAvailableToConnect value);
    }
}
