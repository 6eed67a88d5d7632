// Stands in for System.Windows.Interop.HwndSource (WPF) under mono: only so that code naming it loads.
namespace System.Windows.Interop
{
    public class HwndSource
    {
        public IntPtr Handle { get; }
    }
}
