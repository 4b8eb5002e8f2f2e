/*
 * Builds a camera's live snapshot URL and reports it through an event instead of a return value.
 * Although the method is named asynchronous, it raises ImageUrlCreated before it returns, so
 * subscribers must be attached before the call. ImageUrlArgs pairs the camera with its URL so
 * handlers can tell which request a result belongs to.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
  internal class LiveImageUrlCreator : IImageUrlCreator
  {
    event EventHandler<ImageUrlArgs> IImageUrlCreator.ImageUrlCreated
    {
      add { ImageUrlCreated += value; }
      remove { ImageUrlCreated -= value; }
    }

    void IImageUrlCreator.GetImageUrlAsynchronously(ICamera camera)
    {
      // The camera's network address fills {0} and its input number fills {1} of the template.
      EventRaiser.TryRaiseEvent(ImageUrlCreated, this,
          new ImageUrlArgs(camera, string.Format(LiveImageStreamUrlTemplate, camera.NetworkAddress, camera.InputNumber)));
    }

    private event EventHandler<ImageUrlArgs> ImageUrlCreated;
    private const string LiveImageStreamUrlTemplate = "http://{0}/snap.jpg?JpegSize=M&JpegCam={1}";
  }
}

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content
{
  internal class ImageUrlArgs : EventArgs
  {
    public ImageUrlArgs(ICamera camera, string imageUrl)
    {
      _camera = camera;
      _imageUrl = imageUrl;
    }

    public ICamera Camera
    {
      get { return _camera; }
    }

    public string ImageUrl
    {
      get { return _imageUrl; }
    }

    private readonly ICamera _camera;
    private readonly string _imageUrl;
  }
}
