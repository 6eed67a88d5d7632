// Stand-in for ControlzEx.PackIconBase (not served): 017 only names the type.
using System.Windows.Controls;

namespace ControlzEx
{
    public abstract class PackIconBase : Control
    {
    }
}
