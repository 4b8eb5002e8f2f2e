/*
 * A host-application tool that runs a factory-made command for the camera in the currently
 * selected cameo. Two injected predicates, applied to the selected cameo, decide whether the tool
 * is visible and whether it is enabled. Both are false while no cameo is selected. The tool's
 * display name comes from the command factory.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Gui.Tools;
using Ixdalin.Verification;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.OpClient.RefImage.View;
using System;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
	public class CameoTool:Tool,INamedTool
	{
		#region Private fields.

		private readonly IPredicate<ICameo> visibilityPredicate;
		private readonly IPredicate<ICameo> isEnabledPredicate;
		private readonly ISelectedCameoService selectedCameoService;
		private readonly IErrorHandler errorHandler;
		private readonly ICommandFactory commandFactory;

		#endregion

		#region Constructor

		public CameoTool(IPredicate<ICameo> visibilityPredicate, 
                        IPredicate<ICameo> isEnabledPredicate, 
                        ISelectedCameoService selectedCameoService,
						IErrorHandler errorHandler,
						ICommandFactory commandFactory)
		{
			this.visibilityPredicate = visibilityPredicate;
			this.isEnabledPredicate = isEnabledPredicate;
			this.selectedCameoService = selectedCameoService;
			this.errorHandler = errorHandler;
			this.commandFactory = commandFactory;
			// Every content change of the selected cameo triggers OnChanged, so the tool's state
			// follows the selection.
			selectedCameoService.SelectedCameoContentChanged += (sender, args) => OnChanged();
		}

		#endregion

		#region Tool Overrides

		public override void Execute()
		{
			var selectedCameo = selectedCameoService.SelectedCameo;
			// A cameo must be selected and hold content, otherwise the user gets the not-selected
			// message. If the displayable holds no ICamera, nothing runs and no message is shown.
			if(selectedCameo != null && selectedCameo.Content != null)
			{
				var deviceIcamera = selectedCameo.Displayable.Extract<ICamera>();
                if (deviceIcamera != null)
                {
                    commandFactory.DoMake(deviceIcamera).Execute();
                }
            }
			else
			{
				errorHandler.HandleError(null, Resources.CameoIsNotSelectedMessage);
			}          
        }

		public override bool IsEnabled
		{
			get { return IsAllowed(isEnabledPredicate); }
		}

		public override bool IsVisible
		{
			get { return IsAllowed(visibilityPredicate); }
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Returns false for a null selection before calling the predicate, so predicates never
		/// receive null.
		/// </summary>
		private bool IsAllowed(IPredicate<ICameo> predicate)
		{
			var selectedCameo = selectedCameoService.SelectedCameo;
			return selectedCameo != null && predicate.Evaluate(selectedCameo);
		}

		#endregion

		#region Implementation of INamedTool

		public string DisplayName
		{
			get { return commandFactory.Name; }
		}

		#endregion
	}
}
