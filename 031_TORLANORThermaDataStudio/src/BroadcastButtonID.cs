/*
 * Provides two fixed GUIDs as broadcast identifiers, parsed anew from their strings on every
 * property read.
 */
using System;

namespace TORLANOR.ThermaDataStudio
{
    public static class BroadcastButtonID
    {
        public static Guid OptionsOKButton => new Guid("{5D708FE1-9C3D-43c5-A623-963D644A02DD}");
        public static Guid NewDocumentCreated => new Guid("{d3ae2742-cb80-45e2-8f7b-d44ed515d10d}");
    }
}
