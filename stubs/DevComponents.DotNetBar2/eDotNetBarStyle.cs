// Stands in for DevComponents.DotNetBar.eDotNetBarStyle (DotNetBar, not served): the visual style a control takes.
namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle
    {
        StyleManagerControlled
    }
}
