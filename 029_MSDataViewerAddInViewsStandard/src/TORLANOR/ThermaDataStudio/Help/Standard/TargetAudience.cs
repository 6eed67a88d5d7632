namespace TORLANOR.ThermaDataStudio.Help.Standard
{
    /// <summary>
    /// Which build of the studio is running; the values match TORLANOR.ThermaDataStudio.Help.TargetAudience.
    /// </summary>
    public enum TargetAudience
    {
        User = 0, OEM = 1,
        Textpad = OEM, SingleThermaDataScientist = OEM
    }
}
