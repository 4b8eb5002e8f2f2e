/*
 * Builds tree-node images for logical tree tags by resolving each tag to its object, taking one
 * base image per object type from the wrapped provider, and drawing a bypass overlay on a copy
 * when the device is bypassed. Image runs GetImage, GetOverlay and GetCombinedImage in that order,
 * and the type cache is the only state shared between calls.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Ixdalin.Vms.Config.Structure
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Controls.Toolkit;
    using Ixdalin.Vms.Config.SharedMenuProviders;
    using ObjectRepository.Toolkit;

    public class LogicalTreeStatedImageProvider : ImageProvider
    {
        private readonly DataObjectProvider objProvider;
        /// <summary>
        /// Keyed by runtime type, so every object of a type reuses the first non-null image; null
        /// results are not stored and are asked for again next time.
        /// </summary>
        private readonly Dictionary<System.Type, Image> imageCache = new Dictionary<System.Type, Image>();
        private readonly ImageProvider imgProv;
        private static readonly Image DeactivatedOverlay = Resources.IMG_BYPASSED;

        public LogicalTreeStatedImageProvider(ImageProvider imageProvider)
        {
            this.imgProv = imageProvider;
            this.objProvider = new DefaultObjectProvider();
        }

        public Image Image(object tag)
        {
            Image image = this.GetImage(tag);
            Image overlay = this.GetOverlay(tag);
            return this.GetCombinedImage(image, overlay);
        }

        private Image GetCombinedImage(Image main, Image overlay)
        {
            if (overlay == null || main == null)
            {
                return main;
            }
            // Drawing goes onto a clone so the cached base image stays unmarked; drawing on main
            // directly would leave the overlay on every later node of that type.
            Image image = (Image)main.Clone();

            Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);

            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.DrawImage(overlay, rect, rect, GraphicsUnit.Pixel);
            }
            return image;
        }

        private Image GetImage(object tag)
        {
            if (tag == null)
            {
                return null;
            }
            object obj = this.objProvider.Object(tag);
            if (obj == null)
            {
                return null;
            }
            var camera = obj as ICamera;

            // A camera with a proxy-attached camera is shown with the attached camera's image and
            // cache entry.
            if (camera?.ProxyAttachedCamera != null)
            {
                obj = camera.ProxyAttachedCamera;
            }

            var type = obj.GetType();
            if (this.imageCache.ContainsKey(type))
            {
                return this.imageCache[type];
            }
            Image image = this.imgProv.Image(obj);

            if (image != null)
            {
                this.imageCache[type] = image;
            }
            return image;
        }

        private Image GetOverlay(object tag)
        {
            var deviceDataObject = ChangeBypassStateMenuProvider.GetDataObjectFromTag(tag);
            // A null data object or a null IsBypassed value gives no overlay.
            if (deviceDataObject?.IsBypassed == true)
            {
                return DeactivatedOverlay;
            }

            return null;
        }
    }
}
