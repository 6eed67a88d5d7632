using System.Drawing;

namespace MSDataSource.AddInViews
{
    /// <summary>
    /// An add-in the user can switch on or off in the host's device list.
    /// </summary>
    public interface ISupportTurningOnOff
    {
        string STOODescription { get; }

        /// <summary>
        /// Image shown while the add-in is switched on.
        /// </summary>
        Image STOOImage { get; }

        /// <summary>
        /// Image shown while the add-in is switched off.
        /// </summary>
        Image STOOWashoutImage { get; }
    }
}
