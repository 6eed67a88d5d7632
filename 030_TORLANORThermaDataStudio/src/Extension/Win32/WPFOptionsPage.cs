/*
 * Binds the generic options page to a WPF UserControl, handing the id, caption, control and point
 * straight to the base constructor.
 */
using System;
using System.Drawing;
using System.Windows.Controls;

using TORLANOR.ThermaDataStudio.Extension.Gui;

namespace TORLANOR.ThermaDataStudio.Extension.Win32
{
    public class WPFOptionsPage : OptionsPage<UserControl>
    {
        public WPFOptionsPage
            (Guid id, string caption, UserControl page, Point minimumWidth)
            : base(id, caption, page, minimumWidth)
        {
        }
    }
}
