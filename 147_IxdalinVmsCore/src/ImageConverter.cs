using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Used to convert a System.Drawing.Image into a BitmapSource
    /// </summary>
    public class ImageConverter
    {
        /// <summary>
        /// Converts an image into a BitmapSource
        /// </summary>
        /// <param name="image">image to convert</param>
        /// <returns>converted image</returns>
        public static ImageSource Convert(Image image)
        {
            // Saving to PNG and decoding again makes a WPF image that does not depend on the GDI+
            // object, which can be disposed afterwards.
            BitmapImage result = new BitmapImage();

            result.BeginInit();

            MemoryStream memoryStream = new MemoryStream();
            image.Save(memoryStream, ImageFormat.Png);

            // The stream must be rewound, or EndInit would read from its end and find no image
            // data.
            memoryStream.Position = 0;
            result.StreamSource = memoryStream;

            result.EndInit();

            return result;
        }
    }
}
