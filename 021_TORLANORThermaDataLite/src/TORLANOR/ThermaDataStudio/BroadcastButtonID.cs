/*
 * Fixed Guid identifiers for two broadcast events; each getter builds an equal Guid from a
 * constant string on every read.
 */
namespace TORLANOR.ThermaDataStudio
{
    using System;

    public static class BroadcastButtonID
    {
        public static Guid OptionsOKButton { get { return new Guid("{5D708FE1-9C3D-43c5-A623-963D644A02DD}"); } }
        public static Guid NewDocumentCreated { get { return new Guid("{d3ae2742-cb80-45e2-8f7b-d44ed515d10d}"); } }
    }
}
