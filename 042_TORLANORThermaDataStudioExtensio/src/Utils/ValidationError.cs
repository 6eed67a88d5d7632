namespace TORLANOR.ThermaDataStudio.Extension.Utils
{
    /// <summary>
    /// What ValidateName returns when a name is not valid; null means the name passed.
    /// </summary>
    public class ValidationError
    {
    }
}
