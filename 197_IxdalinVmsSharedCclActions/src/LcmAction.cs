/*
 * Shows a camera on a decoder for a CCL command. The first parameter is a camera logical number
 * and the second a decoder logical number, and both must resolve before DisplayCamera is called.
 * Each manager is resolved once from the service provider and cached in a static field shared by
 * all instances.
 */
using Ixdalin.Vms.SDK;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.Vms.Shared.CclActions
{
    public class LcmAction : ICmdAction
    {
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

        public void Execute(ICclCommand cmd)
        {
            // This uses the general camera manager, so the camera does not have to be a dome
            // despite the variable name.
            var dome = CameraManager.GetCameraByLogicalNumber(cmd.Params[0]);
            if (dome.IsNull)
            {
                throw new InvalidCameraException();
            }

            var decoder = DecoderManager.GetDecoderByLogicalNumber(cmd.Params[1]);
            if (decoder.IsNull)
            {
                throw new ArgumentOutOfRangeException();
            }

            DecoderManager.DisplayCamera(decoder, dome);
        }
    }
}
