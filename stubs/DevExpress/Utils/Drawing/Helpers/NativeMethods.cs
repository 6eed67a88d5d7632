// Stands in for DevExpress.Utils.Drawing.Helpers.NativeMethods (DevExpress WinForms, not served). The program imports this namespace and calls nothing in it; the class gives the namespace its place in the assembly.

namespace DevExpress.Utils.Drawing.Helpers
{
    public static class NativeMethods
    {
    }
}
