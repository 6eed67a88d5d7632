/*
 * Event data whose constructor sets Instruments to an empty ILoggerType list, so handlers can add
 * to it without a null check.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    public partial class InstrumentTypesEventArgs : EventArgs
    {
        public InstrumentTypesEventArgs()
        {
            Instruments = new List<ILoggerType>();
        }
    }
}
