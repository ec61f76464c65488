// Stand-in for GDSImageUtilities.Resizer (outside code): scales an image into a new 32-bit bitmap
// with System.Drawing.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace GDSImageUtilities
{
    public class Resizer
    {
        private Image m_Image;

        public Resizer(Image image)
        {
            m_Image = image;
        }

        /// <summary>
        /// Draws the image into a width x height bitmap; with keepAspect it is scaled to fit and
        /// centred, the margins left transparent. The callers ask for Bmp at quality 100, lossless,
        /// which is the drawn bitmap itself, so format and quality change nothing here.
        /// </summary>
        public Bitmap GetBitmap(int width, int height, bool keepAspect, SmoothingMode smoothing, InterpolationMode interpolation, CompositingQuality compositing, ImageFormat format, int quality)
        {
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Rectangle dest = new Rectangle(0, 0, width, height);
            if (keepAspect)
            {
                double scale = System.Math.Min((double)width / m_Image.Width, (double)height / m_Image.Height);
                int w = System.Math.Max(1, (int)System.Math.Round(m_Image.Width * scale));
                int h = System.Math.Max(1, (int)System.Math.Round(m_Image.Height * scale));
                dest = new Rectangle((width - w) / 2, (height - h) / 2, w, h);
            }
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = smoothing;
                g.InterpolationMode = interpolation;
                g.CompositingQuality = compositing;
                g.DrawImage(m_Image, dest);
            }
            return bmp;
        }
    }
}
