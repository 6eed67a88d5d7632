using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    public partial class InstrumentTypesEventArgs
    {
        /// <summary>
        /// Handlers add the instrument types they support; the host reads the list after raising
        /// the event.
        /// </summary>
        public IList<ILoggerType> Instruments { get; private set; }
    }
}
