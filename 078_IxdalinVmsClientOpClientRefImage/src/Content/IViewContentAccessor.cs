using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.OpClient.RefImage.View;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content
{
    /// <summary>Fetches a content (an image, a stream, a configuration) of a camera in the background.</summary>
    public interface IViewContentAccessor
    {
        /// <summary>Starts fetching for the context (the camera); the client data comes back in the events.</summary>
        void GetContentAsynchronously(object context, object clientData);

        event EventHandler<ContentAccessEventArgs> ContentAccessSucceeded;

        event EventHandler<ErrorEventArgs> ContentAccessFailed;
    }

    /// <summary>Makes the accessors of the source (camera), target (reference image) and configuration contents and their presenters.</summary>
    public interface IViewBuildingBlocksFactory
    {
        IViewContentAccessor DoMakeTargetAccessor();

        Type GetTargetAccessorType();

        IViewContentAccessor DoMakeSourceAccessor(ICamera camera);

        IViewContentAccessor DoMakeSourceAccessor(ICamera camera, object content);

        Type GetSourceAccessorType(ICamera camera);

        IViewContentAccessor DoMakeConfigAccessor();

        IViewContentAccessor DoMakeTunnelingConfigAccessor(object content);

        Type GetConfigAccessorType();

        Type GetConfigTunnelingAccessorType(ICamera camera);

        IViewContentPresenter DoMakeCorespondingContentPresenter(Type contentAccessorType, ContentPresenterMode mode);
    }
}
