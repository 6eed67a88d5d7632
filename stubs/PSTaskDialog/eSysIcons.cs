// Stands in for PSTaskDialog.eSysIcons (PSTaskDialog, not served).
namespace PSTaskDialog
{
    public enum eSysIcons
    {
        Information,
        Question,
        Warning,
        Error
    }
}
