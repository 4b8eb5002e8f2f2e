/*
 * Hands out the intercom button, which is the IntercomControlService singleton instance.
 */
using Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom
{
    class IntercomControlProvider
    {
        internal IIntercomButton IntercomButton
        {
            get
            {
                return IntercomControlService.Instance;
            }
        }
    }
}
