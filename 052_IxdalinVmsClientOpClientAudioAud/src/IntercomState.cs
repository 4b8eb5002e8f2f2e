/*
 * Lists the two intercom states; On comes first, so it is the default value.
 */
namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI
{
    public enum IntercomState
    {
        On,
        Off
    }
}
