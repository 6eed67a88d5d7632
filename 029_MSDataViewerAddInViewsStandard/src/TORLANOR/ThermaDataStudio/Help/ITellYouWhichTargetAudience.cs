namespace TORLANOR.ThermaDataStudio.Help
{
    /// <summary>
    /// Implemented by hosts so add-ins can pick the brand's images, help and paper size.
    /// </summary>
    public interface ITellYouWhichTargetAudience
    {
        TargetAudience GetTargetAudience();
    }
}
