// Stands in for DevExpress.Skins.SkinColor (DevExpress WinForms, not served).

namespace DevExpress.Skins
{
    public class SkinColor
    {
        public System.Drawing.Color BackColor { get; set; }

        public System.Drawing.Color BackColor2 { get; set; }
    }
}
