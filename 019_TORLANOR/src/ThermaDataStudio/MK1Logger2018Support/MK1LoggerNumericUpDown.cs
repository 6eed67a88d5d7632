extern alias ThermaDataLite;

namespace TORLANOR.ThermaDataStudio.MK1Logger2018Support
{
    /// <summary>
    /// The limit entry box of the settings control: 021's MK1LoggerNumericUpDown, under the name
    /// this add-in's designer file uses.
    /// </summary>
    public class MK1LoggerNumericUpDown : ThermaDataLite::TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown
    {
    }
}
