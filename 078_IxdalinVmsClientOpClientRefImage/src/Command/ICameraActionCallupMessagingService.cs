/*
 * Sends a text message about a modified reference image for a camera.
 */
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
    public interface ICameraActionCallupMessagingService
    {
        void SendRefImageModifiedMessage(ICamera forCamera, string text);
    }
}
