// Stands in for System.Windows.Interop.HwndHost (WPF) under mono: a WPF element hosting another window; disposable.
namespace System.Windows.Interop
{
    public abstract class HwndHost : FrameworkElement, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
