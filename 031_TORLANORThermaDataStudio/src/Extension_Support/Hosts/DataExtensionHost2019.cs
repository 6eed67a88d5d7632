using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Standard;

namespace TORLANOR.ThermaDataStudio.Extension_Support.Hosts
{
    /// <inheritdoc />
    public class DataExtensionHost2019 : ExtensionHost2019, IDataExtensionHost
    {
        /// <inheritdoc />
        public DataExtensionHost2019(Controller controller)
            : base(controller)
        {
        }
    }
}
