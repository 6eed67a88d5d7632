using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;
using System;

namespace TORLANOR.BluetoothLE
{
    /// <summary>
    /// This class is used to hold a menu item offered by this data source.
    /// </summary>
    internal class BluetoothLEMenuItem : IMenuItems
    {
        public BluetoothLEMenuItem(System.Guid guid, String v)
        {
            Id = guid;
            Description = v;
            // Every menu item gets this same fixed data source id. Only Id and Description come
            // from the caller.
            dataSourceId = new System.Guid("97A99F4C-8DA0-462D-A571-E51CFA424BE2");
        }

        public Guid Id { get; set; }

        public Guid dataSourceId { get; set; }

        public string Description { get; set; }
    }
}
