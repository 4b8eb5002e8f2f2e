/*
 * Converts a WPF BitmapSource to a System.Drawing image by encoding it as PNG in memory and
 * reading it back.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace Ixdalin.Frontend.Framework.Support.Wpf
{
    /// <summary>
    /// Hands a WPF bitmap to Windows Forms / System.Drawing code.
    /// </summary>
    public static class BitmapSourceExtensions
    {
        public static System.Drawing.Image ToSystemDrawingImage(this BitmapSource source)
        {
            using (var stream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(source));
                encoder.Save(stream);
                using (var image = System.Drawing.Image.FromStream(stream))
                {
                    // Copying into a new Bitmap detaches the result from the stream, which GDI+
                    // needs to stay open for an image loaded from it. That is why the stream and
                    // the first image can be disposed once this method returns.
                    return new System.Drawing.Bitmap(image);
                }
            }
        }
    }
}
