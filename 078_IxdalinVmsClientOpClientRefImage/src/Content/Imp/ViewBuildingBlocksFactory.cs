/*
 * Creates the content accessors for reference-image views, and the presenter that matches each
 * accessor type. The target accessor downloads the device's reference image through a
 * VcsDeviceImageStreamAccessor driven by ReferenceImageUrlCreator. Source and
 * configuration-tunneling choices depend on whether the user's permissions allow live view for the
 * camera. Live view gives a live stream accessor; otherwise the result is an image accessor or,
 * when content is supplied, a tunneling one. The type methods return types that
 * DoMakeCorespondingContentPresenter maps to presenters.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    internal class ViewBuildingBlocksFactory : IViewBuildingBlocksFactory
    {
        private readonly ICameoContentFactory cameoContentFactory;
        private readonly IUserPermissions userPermissions;
        private readonly ICameoDisplayableProxyFactory cameoDisplayableProxyFactory;

        public ViewBuildingBlocksFactory(ICameoContentFactory cameoContentFactory, IUserPermissions userPermissions,
            ICameoDisplayableProxyFactory cameoDisplayableProxyFactory)
        {
            this.cameoContentFactory = cameoContentFactory;
            this.userPermissions = userPermissions;
            this.cameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
        }

        #region IViewBuildingBlocksFactory implementation

        IViewContentAccessor IViewBuildingBlocksFactory.DoMakeTargetAccessor()
        {
            // Reference images come from the device file URL built by ReferenceImageUrlCreator,
            // not from live pictures.
            return DoMakeImageAccessor(new ReferenceImageUrlCreator());
        }

        Type IViewBuildingBlocksFactory.GetTargetAccessorType()
        {
            return typeof(VcsDeviceImageStreamAccessor);
        }

        IViewContentAccessor IViewBuildingBlocksFactory.DoMakeSourceAccessor(ICamera camera)
        {
            // The one-argument form passes null content, so it never yields a tunneling accessor.
            return ((IViewBuildingBlocksFactory) this).DoMakeSourceAccessor(camera, null);
        }

        IViewContentAccessor IViewBuildingBlocksFactory.DoMakeSourceAccessor(ICamera camera, object content)
        {
            // Without live permission, the source is an image from LiveImageUrlCreator, or the
            // tunneled content when it is given. With live permission, a live stream accessor is
            // built and the content is not used.
            if (!IsLiveEnabled(camera))
            {
                return DoMakeImageAccessor(new LiveImageUrlCreator(), content);
            }

            return DoMakeLiveStreamAccessor();
        }

        Type IViewBuildingBlocksFactory.GetSourceAccessorType(ICamera camera)
        {
            if (!IsLiveEnabled(camera))
            {
                return typeof(VcsDeviceImageStreamAccessor);
            }

            return typeof(LiveStreamContentAccessor);
        }
        
        IViewContentAccessor IViewBuildingBlocksFactory.DoMakeConfigAccessor()
        {
            return new VcaConfigContentAccessor();
        }

        IViewContentAccessor IViewBuildingBlocksFactory.DoMakeTunnelingConfigAccessor(object content)
        {
            // Always the image variant, whatever live setting the camera has.
            return new TunnelingConfigImageContentAccessor(content);
        }

        Type IViewBuildingBlocksFactory.GetConfigAccessorType()
        {
            return typeof(VcaConfigContentAccessor);
        }

        /// <summary>
        /// Live cameras pair with the cameo configuration type, and all others with the image
        /// configuration type.
        /// </summary>
        Type IViewBuildingBlocksFactory.GetConfigTunnelingAccessorType(ICamera camera)
        {
            if (!IsLiveEnabled(camera))
            {
                return typeof(TunnelingConfigImageContentAccessor);
            }

            return typeof(TunnelingConfigCameoContentAccessor);
        }

        /// <summary>
        /// The accessor type picks the presenter. Live stream gives a video presenter with a cameo
        /// error handler, and image or tunneled image gives an image presenter. Config and tunneled
        /// image config give the config image presenter in the given mode, and tunneled cameo
        /// config gives the config cameo presenter.
        /// </summary>
        IViewContentPresenter IViewBuildingBlocksFactory.DoMakeCorespondingContentPresenter(Type contentAccessorType,
            ContentPresenterMode mode)
        {
            if (contentAccessorType == typeof(LiveStreamContentAccessor))
            {
                return new LiveVideoStreamPresenter(new CameoErrorHandler());
            }

            if (contentAccessorType == typeof(VcsDeviceImageStreamAccessor) ||
                contentAccessorType == typeof(TunnelingImageContentAccessor))
            {
                return new ImagePresenter(new PictureBoxErrorHandler());
            }

            if (contentAccessorType == typeof(VcaConfigContentAccessor))
            {
                return new VcaConfigContentImagePresenter(new PictureBoxErrorHandler(), mode);
            }

            if (contentAccessorType == typeof(TunnelingConfigImageContentAccessor))
            {
                return new VcaConfigContentImagePresenter(new PictureBoxErrorHandler(), mode);
            }

            if (contentAccessorType == typeof(TunnelingConfigCameoContentAccessor))
            {
                return new VcaConfigContentCameoPresenter(new CameoErrorHandler(), mode);
            }

            // Any other type, including null, is rejected.
            throw new InvalidOperationException("Internal error by creating of the content presenter object (reference image).");
        }

        #endregion

        /// <summary>
        /// Creates accessor which retrieves reference image
        /// </summary>
        /// <param name="imageUrlCreator">URL creator object</param>
        /// <param name="content"></param>
        private static IViewContentAccessor DoMakeImageAccessor(IImageUrlCreator imageUrlCreator, object content)
        {
            // Null content means nothing was tunneled, so the image is fetched from the device.
            // Otherwise the given content is wrapped and returned as it is.
            if (content == null)
            {
                return DoMakeImageAccessor(imageUrlCreator);
            }
            IViewContentAccessor accessor = new TunnelingImageContentAccessor(content);
            return accessor;
        }

        /// <summary>
        /// Creates accessor which retrieves reference image
        /// </summary>
        /// <param name="imageUrlCreator">URL creator object</param>
        private static IViewContentAccessor DoMakeImageAccessor(IImageUrlCreator imageUrlCreator)
        {
            return new VcsDeviceImageStreamAccessor(imageUrlCreator);
        }

        /// <summary>
        /// Creates accessor which retrieves live stream
        /// </summary>
        private IViewContentAccessor DoMakeLiveStreamAccessor()
        {
            return new LiveStreamContentAccessor(cameoContentFactory, cameoDisplayableProxyFactory);
        }

        /// <summary>
        /// Defines if camera is configured to show live picture
        /// </summary>
        /// <param name="camera">ICamera object</param>
        /// <returns>True is camera is configured to show live picture</returns>
        private bool IsLiveEnabled(ICamera camera)
        {
            // Live permission is checked against device data built from the camera, not against
            // the camera object itself.
            return userPermissions.Live(Ixdalin.Cctv.DeviceApi.DeviceData.CameraDeviceData.FromCamera(camera));
        }
    }
}
