// Stand-in for MahApps.Metro.IconPacks.IPackIconExtension (not served): 017 only names the type.
namespace MahApps.Metro.IconPacks
{
    public interface IPackIconExtension
    {
    }
}
