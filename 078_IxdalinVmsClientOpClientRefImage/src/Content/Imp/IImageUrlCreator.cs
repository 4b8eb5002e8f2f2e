using System;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    /// <summary>Finds the URL of a camera's image in the background.</summary>
    internal interface IImageUrlCreator
    {
        void GetImageUrlAsynchronously(ICamera camera);

        event EventHandler<ImageUrlArgs> ImageUrlCreated;
    }
}
