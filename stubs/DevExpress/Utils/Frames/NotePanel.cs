// Stands in for DevExpress.Utils.Frames.NotePanel (DevExpress WinForms, not served). The program imports this namespace and calls nothing in it; the class gives the namespace its place in the assembly.

namespace DevExpress.Utils.Frames
{
    public class NotePanel
    {
    }
}
