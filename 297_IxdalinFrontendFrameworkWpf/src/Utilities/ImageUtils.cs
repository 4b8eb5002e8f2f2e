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
        /// Decodes an encoded image (PNG, JPEG, ...) into a frozen bitmap that any thread may use; data that is no image
        /// gives an ImageUtilsException.
        /// </summary>
        public static BitmapImage CreateBitmapImage(byte[] data)
        {
            var image = new BitmapImage();
            try
            {
                using (var stream = new MemoryStream(data))
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                }
            }
            catch (System.Exception e) when (e is System.NotSupportedException || e is System.IO.IOException || e is System.FormatException || e is System.ArgumentException)
            {
                throw new ImageUtilsException("The data is no image that can be decoded.", e);
            }
            image.Freeze();
            return image;
        }
    }
}
