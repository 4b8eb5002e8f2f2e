/*
 * Creates the controllers that a reference image view uses. The source, target and configuration
 * controllers fetch content through an accessor and show it through a presenter. The update
 * controller writes to the camera through a data setter. Each controller reports completion to the
 * given listener.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.View;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
	public interface IVideoDataControllerFactory
	{
		IVideoDataController DoMakeSourceController(ICamera content, IViewContentAccessor accessor, IBasicView basicView, IViewContentPresenter contentPresenter, IControllerListener listener);

		IVideoDataController DoMakeTargetController(ICamera content, IViewContentAccessor accessor, IBasicView basicView, IViewContentPresenter contentPresenter, IControllerListener listener);

		IVideoDataController DoMakeConfigController(ICamera content, IViewContentAccessor accessor, IBasicView basicView, IViewContentPresenter contentPresenter, IControllerListener listener);

		IVideoDataController DoMakeUpdateController(ICamera content, IDeviceDataSetter imageSetter, IBasicView basicView, IControllerListener listener, ICameraActionCallupMessagingService callupMessagingService);
	}
}
