/*
 * Builds controllers for the reference image views. Source and target both get a plain
 * VideoDataController, configuration gets a VcaConfigController, and update gets a
 * ReferenceImageUpdateController with the wait time given at construction. Every call creates a
 * new controller.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.View;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
	internal class VideoDataControllerFactory : IVideoDataControllerFactory
	{
		#region Fields

		/// <summary>
		/// Seconds the update controller waits after a successful set before reporting success;
		/// passed unchanged to each update controller.
		/// </summary>
		private readonly int refImageLoadingWaitTimeInSec;

		#endregion

		#region Constructor

		public VideoDataControllerFactory(int refImageLoadingWaitTimeInSec)
		{
			this.refImageLoadingWaitTimeInSec = refImageLoadingWaitTimeInSec;
		}

		#endregion

		#region Implementation of IVideoDataControllerFactory

		IVideoDataController IVideoDataControllerFactory.DoMakeSourceController(ICamera content, IViewContentAccessor accessor, IBasicView basicView, IViewContentPresenter contentPresenter, IControllerListener listener)
		{
			return new VideoDataController(content, accessor, basicView, contentPresenter, listener);
		}

		/// <summary>
		/// Same type as the source controller; only the accessor, view and presenter passed in make
		/// the two differ.
		/// </summary>
		IVideoDataController IVideoDataControllerFactory.DoMakeTargetController(ICamera content, IViewContentAccessor accessor, IBasicView basicView, IViewContentPresenter contentPresenter, IControllerListener listener)
		{
			return new VideoDataController(content, accessor, basicView, contentPresenter, listener);
		}

		IVideoDataController IVideoDataControllerFactory.DoMakeConfigController(ICamera content, IViewContentAccessor accessor, IBasicView basicView, IViewContentPresenter contentPresenter, IControllerListener listener)
		{
			return new VcaConfigController(content, accessor, basicView, contentPresenter, listener);
		}

		/// <summary>
		/// The view passed as mainView must be an IMainView, because the update controller casts
		/// it.
		/// </summary>
		IVideoDataController IVideoDataControllerFactory.DoMakeUpdateController(ICamera content, IDeviceDataSetter imageSetter, IBasicView mainView, IControllerListener listener, ICameraActionCallupMessagingService callupMessagingService)
		{
			return new ReferenceImageUpdateController(content, mainView, imageSetter, listener, callupMessagingService, refImageLoadingWaitTimeInSec);
		}

		#endregion
	}
}
