// Stands in for PSTaskDialog.eTaskDialogButtons (PSTaskDialog, not served): the button sets of cTaskDialog.MessageBox.
namespace PSTaskDialog
{
    public enum eTaskDialogButtons
    {
        YesNo,
        YesNoCancel,
        OKCancel,
        OK,
        Close,
        Cancel,
        None
    }
}
