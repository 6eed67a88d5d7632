using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;

namespace TORLANOR.DataViewers.SciGraph
{
  internal partial class SciChartViewModel
  {
    /// <summary>
    /// The tooltip information of a sensor's series; the instrument's type and name are asked of
    /// the host only when the tooltip shows.
    /// </summary>
    private ViewModelTagAdditionalInformation MakeTagForHover(SerialKey key, ISensorSettings value)
    {
      return new ViewModelTagAdditionalInformation(key, value, host.GetInstrumentType, host.GetInstrumentName);
    }
  }
}
