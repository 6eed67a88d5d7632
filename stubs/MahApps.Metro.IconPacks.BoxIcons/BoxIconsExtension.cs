// Stand-in for MahApps.Metro.IconPacks.BoxIconsExtension (not served): 017 only names the type.
namespace MahApps.Metro.IconPacks
{
    public class BoxIconsExtension : IPackIconExtension
    {
    }
}
