/*
 * Adds an extension that turns an Image into a byte array via ImageConverter.
 */
using System.Drawing;


namespace TORLANOR.ThermaDataLite
{
    public static class ImageUtil
    {
        public static byte[] ToBytes(this Image img)
        {
            var converter = new ImageConverter();
            return (byte[])converter.ConvertTo(img, typeof(byte[]));
        }
    }
}
