/*
 * Maps an alarm to its audio file path, empty when it has none.
 */
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    interface IAudioFilePathProvider
    {
        string Path(IAlarmItem alarm);
    }
}
