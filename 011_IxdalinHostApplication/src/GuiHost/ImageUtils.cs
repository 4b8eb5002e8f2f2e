using System.Drawing;

using Ixdalin.Infrastructure.ArgumentGuard;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// Utility supportive class for <see cref="System.Drawing.Image"/>
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// Merge the given image as a background together with another image as the overlay.
        /// </summary>
        /// <remarks>
        /// This is an extension method to the Image class. The size of resulting image is determined by the background image passed
        /// as the parameter to this method.
        /// </remarks>
        public static Image MergeWith(this Image background, Image overlay)
        {
            ArgumentGuard.VerifyNullObject(background, nameof(background));

            if (overlay == null)
            {
                // A null overlay returns the background instance itself rather than a copy, so
                // callers must not dispose the result separately from the input.
                return background;
            }

            // The result always has the background's size; both images are stretched to fill it,
            // so an overlay of another size is scaled rather than cropped.
            var result = new Bitmap(background.Width, background.Height);
            using (var gfx = Graphics.FromImage(result))
            {
                gfx.DrawImage(background, 0, 0, background.Width, background.Height);
                gfx.DrawImage(overlay, 0, 0, background.Width, background.Height);
            }

            return result;
        }

        /// <summary>
        /// Adds the margin to a given image.
        /// </summary>
        public static Image AddMargin(this Image image, int left, int top, int right, int bottom)
        {
            if (image == null)
            {
                return null;
            }

            // Negative margins shrink the canvas and crop the image; a total width or height of
            // zero or less makes the Bitmap constructor throw.
            Bitmap result = new Bitmap(image.Width + left + right, image.Height + top + bottom);
            // Keeping the source DPI makes DrawImage place the image at its own pixel size instead
            // of rescaling it by the resolution ratio.
            result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (Graphics gfx = Graphics.FromImage(result))
            {
                gfx.DrawImage(image, left, top);
            }

            return result;
        }
    }
}
