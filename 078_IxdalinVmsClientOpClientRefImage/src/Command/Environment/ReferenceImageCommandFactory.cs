/*
 * Builds a reference image command for a camera and hands it every collaborator the factory
 * received at construction. The factory keeps no per-command state. Each DoMake call yields a new
 * command that shares the same verifier, setter, view factories, providers, controller factory,
 * sensitive-area command factory and logbook writer. Name is the command's static name, which
 * CameoTool shows as its display name.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.View;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.LogbookWriter;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
	internal class ReferenceImageCommandFactory : ICommandFactory
	{
		#region Fields

		private readonly IReferenceImageStateVerifier imageStateVerifier;
		private readonly IDeviceDataSetter imageSetter;
		private readonly IReferenceImageViewFactory viewFactory;
		private readonly IViewBuildingBlocksFactory buildingBlocksFactory;
		private readonly IDisplayNameProviderService displayNameProvider;
		private readonly IAreaSelectionPropertyProvider areaSelectionPropertyProvider;
		private readonly IVideoDataControllerFactory dataControllerFactory;
		private readonly ISensitiveAreaCommandFactory sensitiveAreaCommandFactory;
		private readonly ILogbookWriter logbookWriter;

		#endregion

		#region Constructors

		public ReferenceImageCommandFactory(IReferenceImageStateVerifier imageStateVerifier,
			IDeviceDataSetter imageSetter, 
			IReferenceImageViewFactory viewFactory, 
			IViewBuildingBlocksFactory buildingBlocksFactory, 
		    IDisplayNameProviderService displayNameProvider,
		    IAreaSelectionPropertyProvider areaSelectionPropertyProvider,
		    IVideoDataControllerFactory dataControllerFactory,
		    ISensitiveAreaCommandFactory sensitiveAreaCommandFactory,
		    ILogbookWriter logbookWriter)
		{
			this.imageStateVerifier = imageStateVerifier;
			this.imageSetter = imageSetter;
			this.viewFactory = viewFactory;
			this.buildingBlocksFactory = buildingBlocksFactory;
		    this.displayNameProvider = displayNameProvider;
		    this.areaSelectionPropertyProvider = areaSelectionPropertyProvider;
		    this.dataControllerFactory = dataControllerFactory;
		    this.sensitiveAreaCommandFactory = sensitiveAreaCommandFactory;
		    this.logbookWriter = logbookWriter;
		}

		#endregion

		#region Implementation of ICommandFactory

		ICommand ICommandFactory.DoMake(object context)
		{
			// The context is checked against null and against the ICamera type before the cast
			// below. Callers pass the camera taken from a selected cameo or a tree node.
			ArgumentGuard.VerifyNullAndType(context, nameof(context), typeof(ICamera));
			return new ReferenceImageCommand((ICamera) context, 
				displayNameProvider,
				buildingBlocksFactory, 
				viewFactory, 
				areaSelectionPropertyProvider, 
				imageStateVerifier, 
				imageSetter, 
				dataControllerFactory,
				sensitiveAreaCommandFactory,
				logbookWriter);
		}

		string ICommandFactory.Name
		{
			// The name is read from the command type, not from an instance, so it is available
			// before any camera is known.
			get { return ReferenceImageCommand.Name; }
		}

		#endregion
	}
}
