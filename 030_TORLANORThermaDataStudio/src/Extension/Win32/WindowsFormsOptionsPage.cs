/*
 * Binds the generic options page to a Windows Forms UserControl; the constructor passes its id,
 * caption, control and point unchanged to the base.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TORLANOR.ThermaDataStudio.Extension.Gui;

namespace TORLANOR.ThermaDataStudio.Extension.Win32
{
    public class WindowsFormsOptionsPage : OptionsPage<UserControl>
    {
        public WindowsFormsOptionsPage
            (Guid id, string caption, UserControl page, System.Drawing.Point minimumWidth)
            : base(id, caption, page, minimumWidth)
        {
        }
    }
}
