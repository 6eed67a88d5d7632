/*
 * Event data for an add-instrument request. It carries the data source id, the instrument type id
 * and the parent window, which match the parameters of IMSDataViewerHost2.RequestAddInstrument.
 */
using System;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    public class AddInstrumentRequestEventArgs : EventArgs
    {
        public Guid dataSourceId { get; set; }
        public Guid InstrumentTypeID { get; set; }
        public IWin32Window ParentWindow { get; set; }
    }
}
