/*
 * Finds the microphone for a displayed cameo content. It extracts the camera from the content and
 * asks the device configuration service for it, passing the content's streaming protocol. A
 * recorder for that microphone comes from the same service.
 */
using System.Diagnostics.CodeAnalysis;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.Audio
{
    internal class MicrophoneProvider
    {
        private readonly IDeviceConfigurationService deviceConfigurationService;

        public MicrophoneProvider(IDeviceConfigurationService deviceConfigurationService)
        {
            this.deviceConfigurationService = deviceConfigurationService;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "no analysis yet")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "no analysis yet")]
        [SuppressMessage("ReSharper", "RedundantTypeArgumentsOfMethod")]
        internal IMicrophone GetMicrophone(ICameoContent content)
        {
            // Null content, or content whose displayable gives no camera, yields null rather than
            // an exception, so callers must check the result.
            if (content == null)
            {
                return null;
            }

            ICamera camera = content.CameoDisplayable.Extract<ICamera>();
            if (camera == null)
            {
                return null;
            }
            return this.deviceConfigurationService.GetMicrophone(camera, content.CameoDisplayable.StreamingProtocol);
        }

        internal IRecorder GetRecorder(IMicrophone microphone)
        {
            return this.deviceConfigurationService.GetRecorder(microphone);
        }
    }
}
