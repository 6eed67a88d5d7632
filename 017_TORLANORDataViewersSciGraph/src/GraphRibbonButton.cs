/*
 * Ribbon button whose identifier is the Guid passed to its constructor, not a fixed value.
 */
using TORLANOR.ThermaDataStudio.Extension.Gui;
using System;

namespace TORLANOR.DataViewers.SciGraph
{
    class GraphRibbonButton : RibbonButton
    {
        Guid _id;
        public GraphRibbonButton(Guid buttonID)
        {
            _id = buttonID;
        }
        public override Guid Id => _id;
    }
}
