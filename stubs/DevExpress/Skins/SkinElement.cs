// Stands in for DevExpress.Skins.SkinElement (DevExpress WinForms, not served): an element's image and colours.

namespace DevExpress.Skins
{
    public class SkinElement
    {
        public SkinImage Image { get; } = new SkinImage();

        public SkinColor Color { get; } = new SkinColor();
    }
}
