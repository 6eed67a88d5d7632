// Stands in for DevExpress.XtraEditors.LabelControlImageOptions (DevExpress WinForms, not served): the members the program calls.
using System.Drawing;

namespace DevExpress.XtraEditors
{
    public class LabelControlImageOptions
    {
        public ContentAlignment Alignment { get; set; }

        public Image Image { get; set; }

        public DevExpress.Utils.Svg.SvgImage SvgImage { get; set; }

        public Size SvgImageSize { get; set; }
    }
}
