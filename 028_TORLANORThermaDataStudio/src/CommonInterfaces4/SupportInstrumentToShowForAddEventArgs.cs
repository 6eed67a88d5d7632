/*
 * Event data that gathers the instrument types offered for adding.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    public class SupportInstrumentToShowForAddEventArgs : EventArgs
    {
        public SupportInstrumentToShowForAddEventArgs()
        {
            // The list is created empty here and its setter is private, so every handler appends
            // to one shared list.
            InstrumentsToAdd =
                new List<ISupportedInstrumentTypesToAdd>();
        }

        public IList<ISupportedInstrumentTypesToAdd> InstrumentsToAdd { get; private set; }
    }
}
