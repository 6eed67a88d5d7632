using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Item class used for populating the image grid
    /// </summary>
    public class CacheItem : IDisposable
    {
        /// <summary>
        /// unique key of the item
        /// </summary>
        private int _imageID;

        /// <summary>
        /// Text to display on the item
        /// </summary>
        private string _value;

        /// <summary>
        /// Image associated with the item
        /// </summary>
        private Image _normalImage;

        /// <summary>
        /// WashoutImage associated with the item
        /// </summary>
        private Image _washoutImage;

        private string _filename;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheItem"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="value">The value.</param>
        /// <param name="normalImage">The normal image.</param>
        /// <param name="washoutImage">The washout image.</param>
        /// <param name="fileName">The file name.</param>
        public CacheItem(int id, string value, Image normalImage, Image washoutImage, string fileName)
        {
            _imageID = id;
            _value = value;
            // Only the resized copies are kept, so disposing this item never disposes the images
            // the caller passed in.
            _normalImage = resizeImage(normalImage);
            _washoutImage = resizeImage(washoutImage);
            _filename = fileName;
        }

        public string FileName
        {
            get { return _filename; }
        }

        /// <summary>
        /// The width is fixed at 180 pixels and the height scales to keep the aspect ratio; for
        /// example, a 640x480 source gives 180x135. A null source or a zero width throws, and a
        /// very wide source can give a zero height, which Bitmap rejects.
        /// </summary>
        public Image resizeImage(System.Drawing.Image source)
        {
            int drawSize = 180;
            double ratio = (double)drawSize / source.Width;
            int newHeight = (int)(ratio * source.Height);

            var bmp = new Bitmap(drawSize, newHeight);
            using (Graphics drawingGraphics = Graphics.FromImage(bmp))
            {
                drawingGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                drawingGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                drawingGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                drawingGraphics.DrawImage(source, new Rectangle(0, 0, drawSize, newHeight));
            }
            // The caller owns the returned bitmap and must dispose it.
            return bmp;
        }

        /// <summary>
        /// Gets the image id.
        /// </summary>
        /// <value>The image id.</value>
        public int ImageID
        {
            get { return _imageID; }
        }

        /// <summary>
        /// Gets the normal image.
        /// </summary>
        /// <value>The image.</value>
        public Image NormalImage
        {
            get { return _normalImage; }
        }

        /// <summary>
        /// Gets the washout image.
        /// </summary>
        /// <value>The image.</value>
        public Image WashoutImage
        {
            get { return _washoutImage; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Description
        {
            get { return _value; }
        }


        /// <summary>
        /// This disposes the resized copies, so NormalImage and WashoutImage must not be used after
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            if (_normalImage != null)
            {
                _normalImage.Dispose();
            }

            if (_washoutImage != null)
            {
                _washoutImage.Dispose();
            }
        }
    }
}
