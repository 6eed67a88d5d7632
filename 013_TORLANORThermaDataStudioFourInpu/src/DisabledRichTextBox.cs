/*
 * A RichTextBox that drops focus, enable and set-cursor window messages before the base handler
 * sees them, while every other message is processed as usual.
 */
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// WINFixes BUGS-63.
    /// https://stackoverflow.com/a/6994368
    /// </summary>
    public class DisabledRichTextBox : RichTextBox
    {
        const int WM_SETFOCUS = 0x0007;
        const int WM_ENABLE = 0x000A;
        const int WM_SETCURSOR = 0x0020; 

        protected override void WndProc(ref Message m)
        {
            if (m.Msg != WM_SETFOCUS && m.Msg != WM_ENABLE && 
                m.Msg != WM_SETCURSOR) 
                base.WndProc(ref m);
        }
    }
}
