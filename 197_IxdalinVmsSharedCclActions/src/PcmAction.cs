/*
 * Shows a camera on a decoder for a CCL command. The parameter order is the reverse of LcmAction:
 * the first parameter is the decoder logical number and the second the camera logical number. The
 * decoder is checked before the camera, so when both numbers are unknown the caller sees
 * ArgumentOutOfRangeException rather than InvalidCameraException.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.CclActions
{
    /// <summary>
    /// Cmd Class Implementation for CCL command "X=PCM"
    /// </summary>
    public class PcmAction : ICmdAction
    {
        /// <summary>
        /// Static and filled lazily by the property below, so one resolved manager serves every
        /// instance.
        /// </summary>
        private static ICameraManager cameraManagerVar;
        private static IDecoderManager decoderManagerVar;

        private static ICameraManager CameraManager
        {
            get
            {
                if (cameraManagerVar == null)
                {
                    cameraManagerVar = ServiceProvider.GetObject<ICameraManager>();
                }

                return cameraManagerVar;
            }
        }

        private static IDecoderManager DecoderManager
        {
            get
            {
                if (decoderManagerVar == null)
                {
                    decoderManagerVar = ServiceProvider.GetObject<IDecoderManager>();
                }

                return decoderManagerVar;
            }
        }

        /// <summary>
        /// Execute the CCL Action
        /// </summary>
        /// <param name="cmd">Object of the CCL command that holds it params</param>
        public void Execute(ICclCommand cmd)
        {
            var decoder = DecoderManager.GetDecoderByLogicalNumber(cmd.Params[0]);
            if (decoder.IsNull)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Any camera type resolves here, not only domes.
            var cam = CameraManager.GetCameraByLogicalNumber(cmd.Params[1]);
            if (cam.IsNull)
            {
                throw new InvalidCameraException();
            }

            DecoderManager.DisplayCamera(decoder, cam);
        }
    }
}
