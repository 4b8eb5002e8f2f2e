/*
 * Links the intercom button to the intercom control. After application start it listens for output
 * changes and, only if the user has the permission, for button switches; a switch to On enables
 * the intercom control and any other state disables it. The button itself is enabled only when a
 * local microphone is available, the user has permission and an audio output is selected.
 */
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.IntercomControls;
using Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI;
using System;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom
{
	internal class IntercomToolController
	{
		private readonly IntercomControlProvider intercomControlProvider;

		private readonly IIntercomControl intercomControl;

		private readonly IntercomPermissionProvider intercomPermissionProvider;

		private readonly LocalAudioSourceProvider localAudioSourceProvider;

		private readonly IAudioOutputService outputService;

		private IntercomToolController(IApplication application, IAudioOutputService outputService, IntercomControlProvider intercomControlProvider, IIntercomControl intercomControl, IntercomPermissionProvider intercomPermissionProvider, LocalAudioSourceProvider localAudioSourceProvider)
		{
			this.intercomControlProvider = intercomControlProvider;
			this.intercomControl = intercomControl;
			this.intercomPermissionProvider = intercomPermissionProvider;
			this.localAudioSourceProvider = localAudioSourceProvider;
			this.outputService = outputService;
			application.Started += application_Started;
		}

		private void application_Started(object sender, EventArgs e)
		{
			outputService.SelectedOutputChanged += outputService_SelectedOutputChanged;
			if (intercomPermissionProvider.UserHasPermission())
			{
				intercomControlProvider.IntercomButton.Switched += IntercomButton_Switched;
			}
			EnableDisableIntercomControl();
		}

		private void IntercomButton_Switched(object sender, IntercomEventArgs e)
		{
			intercomControl.Enabled = e.State == IntercomState.On;
		}

		private void outputService_SelectedOutputChanged(object sender, EventArgs e)
		{
			EnableDisableIntercomControl();
			// Any change of output also stops a running intercom, so the next switch to On builds
			// a stream to the new output; when the intercom is already off this does nothing.
			intercomControl.Enabled = false;
		}

		private void EnableDisableIntercomControl()
		{
			bool isEnabled = localAudioSourceProvider.Available && intercomPermissionProvider.UserHasPermission() && this.outputService.SelectedAudioOutput != null;
			// The condition is evaluated on the calling thread, and only the button update is
			// passed to GuiHost.Invoke.
			GuiHost.Invoke(delegate
			{
				intercomControlProvider.IntercomButton.Enabled = isEnabled;
			});
		}
	}
}
