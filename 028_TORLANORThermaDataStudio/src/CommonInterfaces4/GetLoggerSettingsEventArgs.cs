/*
 * Event data with no members, so raising the event is itself the whole request.
 */
using System;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    public class GetLoggerSettingsEventArgs : EventArgs
    {
    }
}
