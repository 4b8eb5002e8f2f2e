namespace Ixdalin.Vms.Client.OpClient.Audio.AudioController
{
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

    /// <summary>Switches the sound of a pane's content on and off.</summary>
    public interface IAudioService
    {
        void TurnAudioOn(ICameo cameo);

        void TurnAudioOff(ICameo cameo);

        bool IsAudioEnabled(ICameo cameo);
    }
}
