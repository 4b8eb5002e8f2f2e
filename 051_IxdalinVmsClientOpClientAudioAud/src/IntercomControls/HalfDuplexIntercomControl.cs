/*
 * Half-duplex intercom mode: while the microphone talks to the speaker, the selected cameo's audio
 * is off, so only one direction runs. Enable remembers whether that audio was on, turns it off and
 * starts the microphone control; Disable stops the microphone control and turns the audio back on
 * only if it had been on before.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.IntercomControls
{
	internal class HalfDuplexIntercomControl : IntercomControlBase
	{
		private bool audioServiceHasBeenEnabledBefore;
		private readonly IIntercomControl micToSpeakerIntercomControl;

		private readonly AudioController.IAudioService audioService;

		public HalfDuplexIntercomControl(IIntercomControl micToSpeakerIntercomControl, AudioController.IAudioService audioService)
		{
			this.micToSpeakerIntercomControl = micToSpeakerIntercomControl;
			this.audioService = audioService;
		}

		protected override void Enable()
		{
			audioServiceHasBeenEnabledBefore = audioService.IsAudioEnabled(CameoService.SelectedCameo);
			audioService.TurnAudioOff(CameoService.SelectedCameo);
			micToSpeakerIntercomControl.Enabled = true;
		}

		protected override void Disable()
		{
			micToSpeakerIntercomControl.Enabled = false;
			if (audioServiceHasBeenEnabledBefore)
			{
				audioService.TurnAudioOn(CameoService.SelectedCameo);
			}
		}
	}

}
