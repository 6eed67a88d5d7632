/*
 * Supplies two fixed GUIDs that identify broadcast events, an OK-button press and a newly created
 * document, and declares two interfaces that each require only a parameterless Save method.
 */
using TORLANOR.ThermaDataStudio;

namespace TORLANOR.ThermaDataStudio
{
    public static class BroadcastButtonID
    {
        public static System.Guid OptionsOKButton
        {
            get
            {
                return new System.Guid("{5D708FE1-9C3D-43c5-A623-963D644A02DD}");
            }
        }

        public static System.Guid NewDocumentCreated
        {
            get
            {
                return new System.Guid("{d3ae2742-cb80-45e2-8f7b-d44ed515d10d}");
            }

        }
    }
}

namespace LowCostUSBProbe
{
    interface INotifiableThatOKButtonIsPressed
    {
        void Save();
    }

    interface ISaveable
    {
        void Save();
    }
}
