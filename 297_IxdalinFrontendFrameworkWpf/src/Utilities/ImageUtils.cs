using System.IO;
using System.Windows.Media.Imaging;

namespace Ixdalin.Frontend.Framework.Wpf.Utilities
{
    /// <summary>
    /// Helpers for WPF images.
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// Decodes an encoded image (PNG, JPEG, ...) into a frozen bitmap that any thread may use.
        /// </summary>
        public static BitmapImage CreateBitmapImage(byte[] data)
        {
            var image = new BitmapImage();
            using (var stream = new MemoryStream(data))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }
    }
}
