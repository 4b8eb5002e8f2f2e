/*
 * Turns a tag into its underlying object with a DataObjectProvider and asks an inner ImageProvider
 * for that object's image, caching the result per runtime type. A camera that has a proxy-attached
 * camera is looked up under the proxy instead.
 */
using Ixdalin.Controls.Toolkit;

namespace ObjectRepository.Toolkit {
  using System;
  using System.Collections.Generic;
  using System.Drawing;

  using Ixdalin.Cctv.DeviceApi;

  public class LogicalTreeImageProviderAdaper : ImageProvider {
    readonly DataObjectProvider    objProvider;
    readonly ImageProvider         imgProv;
    /// <summary>
    /// Only non-null images are cached, so a type whose inner lookup returned null is asked for
    /// again next time.
    /// </summary>
    readonly Dictionary<Type,Image> imageCache = new Dictionary<Type, Image>();

    /// <summary> CTOR </summary>
    public LogicalTreeImageProviderAdaper(ImageProvider imgProv) 
      : this(imgProv, new DefaultObjectProvider()) {
    }

    /// <summary> CTOR </summary>
    public LogicalTreeImageProviderAdaper(ImageProvider imgProv, DataObjectProvider objProvider) {  
      this.imgProv     = imgProv;
      this.objProvider = objProvider;
    }

    /// <summary> Provides the Image for the underlying tag.
    /// Object is provided via objProvider.</summary>
    Image ImageProvider.Image(object tag) {
      if (tag == null) return null;

      object tagObject = objProvider.Object(tag);
      if (tagObject == null) return null;

      ICamera camera = tagObject as ICamera;

      if (camera != null) {
        Ixdalin.Cctv.DeviceApi.IProxyAttachedCamera proxyDevice = camera.ProxyAttachedCamera;
        if (proxyDevice != null) {
          tagObject = proxyDevice;
        }
      }

      Type cachekey = tagObject.GetType();
      // On a hit, this returns the image found for the first object of that type, whatever this
      // tag is.
      if (imageCache.ContainsKey(cachekey))
        return imageCache[cachekey];

      Image image = imgProv.Image(tagObject);

      if (image != null)
        imageCache[cachekey] = image;

      return image;
    }
  }
}
