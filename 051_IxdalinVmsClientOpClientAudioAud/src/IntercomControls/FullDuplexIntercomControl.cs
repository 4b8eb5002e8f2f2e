/*
 * Full-duplex intercom mode: enabling switches on the microphone-to-speaker control and also turns
 * on audio for the selected cameo, so both directions run at once. Disabling switches only the
 * microphone control off and leaves the cameo's audio as it is.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.IntercomControls
{
    class FullDuplexIntercomControl : IntercomControlBase
    {
        private readonly IIntercomControl micToSpeakerIntercomControl;
        private readonly AudioController.IAudioService audioService;

        private FullDuplexIntercomControl(IIntercomControl micToSpeakerIntercomControl, AudioController.IAudioService audioService)
        {
            this.micToSpeakerIntercomControl = micToSpeakerIntercomControl;
            this.audioService = audioService;
        }

        protected override void Enable()
        {
            micToSpeakerIntercomControl.Enabled = true;
            audioService.TurnAudioOn(CameoService.SelectedCameo);
        }

        protected override void Disable()
        {
            micToSpeakerIntercomControl.Enabled = false;
        }
    }
}
