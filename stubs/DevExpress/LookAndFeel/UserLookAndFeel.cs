// Stands in for DevExpress.LookAndFeel.UserLookAndFeel (DevExpress WinForms, not served). The program imports this namespace and calls nothing in it; the class gives the namespace its place in the assembly.

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
    }
}
