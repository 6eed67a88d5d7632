// Stands in for DevExpress.Utils.Svg.SvgImage (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.Utils.Svg
{
    public class SvgImage
    {
    }
}
