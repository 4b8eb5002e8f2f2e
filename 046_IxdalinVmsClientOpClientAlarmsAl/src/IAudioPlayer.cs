/*
 * The contract that the controller's queued commands use to start, stop and resume alarm sound.
 */
namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    internal interface IAudioPlayer
    {
        void Play(string audioFilePath);
        void Stop();
        void Resume();
    }
}
