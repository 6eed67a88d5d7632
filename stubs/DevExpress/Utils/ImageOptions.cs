// Stands in for the image options of DevExpress controls and items (DevExpress WinForms, not served);
// on a button the image is the button's own.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class ImageOptions
    {
        private readonly ButtonBase owner;
        private Image image;

        public ImageOptions()
        {
        }

        public ImageOptions(ButtonBase owner)
        {
            this.owner = owner;
        }

        public Image Image
        {
            get => owner != null ? owner.Image : image;
            set
            {
                image = value;
                if (owner != null)
                {
                    owner.Image = value;
                    owner.TextImageRelation = TextImageRelation.ImageBeforeText;
                }
            }
        }

        public int ImageToTextIndent { get; set; }

        public DevExpress.Utils.Svg.SvgImage SvgImage { get; set; }

        public Size SvgImageSize { get; set; }
    }
}
