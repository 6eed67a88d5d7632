// Stands in for System.Windows.Forms.Integration.WindowsFormsHost (WPF) under mono: the WinForms child sits in
// an adapter control (as in WPF, the child's parent, knowing its host in a field _host) that WinForms code can
// place in a form; the host raises Unloaded when the adapter leaves its parent.
namespace System.Windows.Forms.Integration
{
    public class WindowsFormsHost : System.Windows.Interop.HwndHost
    {
        private Control child;

        public WindowsFormsHost()
        {
            Adapter = new WinFormsAdapter(this);
        }

        /// <summary>
        /// The WinForms control that shows the child.
        /// </summary>
        public Control Adapter { get; }

        public Control Child
        {
            get { return child; }
            set
            {
                if (child != null)
                    Adapter.Controls.Remove(child);
                child = value;
                if (child != null)
                {
                    child.Dock = DockStyle.Fill;
                    Adapter.Controls.Add(child);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Adapter.Dispose();
        }

        private class WinFormsAdapter : ContainerControl
        {
            private readonly WindowsFormsHost _host;

            public WinFormsAdapter(WindowsFormsHost host)
            {
                _host = host;
                Dock = DockStyle.Fill;
            }

            protected override void OnParentChanged(EventArgs e)
            {
                base.OnParentChanged(e);
                if (Parent == null)
                    _host.RaiseUnloaded();
            }
        }
    }
}
