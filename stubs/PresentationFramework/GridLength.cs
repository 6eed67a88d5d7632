// Stands in for System.Windows.GridLength (WPF, a struct) under mono: only so that types declaring fields of it load (010's EmailServer).
namespace System.Windows
{
    public struct GridLength
    {
    }
}
