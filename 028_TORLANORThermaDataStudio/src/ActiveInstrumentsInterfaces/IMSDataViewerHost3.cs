namespace TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces
{
    /// <summary>
    /// Extend the IMSDataViewerHost interface to allow add ins query status of checkbox to enable or disable displayed min/max text
    /// </summary>
    public interface IMSDataViewerHost3 : IMSDataViewerHost2
    {
        /// <summary>
        /// return value of checkbox that allows user to enable min/max diplay
        /// - used to disable showing of min/max
        /// </summary>
        bool ShouldEnableShowingDisplayedMinMax { get; }
    }
}
