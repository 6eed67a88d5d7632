// Stands in for DevExpress.Skins.SkinImage (DevExpress WinForms, not served).

namespace DevExpress.Skins
{
    public class SkinImage
    {
        public System.Drawing.Image Image { get; set; }
    }
}
