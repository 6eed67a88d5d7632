/*
 * A per-probe menu entry that Host10_RequestMenuItems adds to the host's list. Id is what
 * Host10_ActionMenuItem matches, Description is the text shown, and every instance carries the
 * same fixed dataSourceId.
 */
using System;

using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;

namespace TORLANOR.DishTempBlue
{
    internal class DishTempBlueMenuItem : IMenuItems
    {
        #region Constructors
        public DishTempBlueMenuItem(Guid guid, string v)
        {
            Id = guid;
            Description = v;
            dataSourceId = new Guid("844899b7-18df-49e7-a91b-004f2d92189a");
        }
        #endregion
        #region Properties
        public Guid Id { get; set; }
        public Guid dataSourceId { get; set; }
        public string Description { get; set; }
        #endregion
    }
}
