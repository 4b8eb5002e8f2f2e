namespace Ixdalin.Vms.Client.OpClient.Audio.AudioMgr
{
    /// <summary>
    /// Hands out the audio decoder of a played archive and releases it.
    /// </summary>
    public interface IAudioDecoderProvider
    {
        object AudioDecoder { get; }

        void ReleaseControl();
    }
}
