/*
 * Moves a dome camera to a preset and then shows it on a decoder for a CCL command. Parameters are
 * read out of order: the first is the camera number, the third the preset and the second the
 * decoder. Both managers are fetched lazily into static fields.
 */
using Ixdalin.Vms.SDK;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.Vms.Shared.CclActions
{
    public class LcmpAction : ICmdAction
    {
        private static IDomeCameraManager domeCameraManagerVar;

        private static IDecoderManager decoderManagerVar;

        private static IDomeCameraManager DomeCameraManager
        {
            get
            {
                if (domeCameraManagerVar == null)
                {
                    domeCameraManagerVar = ServiceProvider.GetObject<IDomeCameraManager>();
                }

                return domeCameraManagerVar;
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
            var dome = DomeCameraManager.GetDomeCameraByLogicalNumber(cmd.Params[0]);
            // An unknown camera throws InvalidCameraException before anything moves.
            if (dome.IsNull)
            {
                throw new InvalidCameraException();
            }

            // The move happens before the decoder is checked, so an unknown decoder number throws
            // ArgumentOutOfRangeException only after the camera has already gone to the preset.
            DomeCameraManager.MoveToPredefinedPosition(dome, cmd.Params[2]);

            var decoder = DecoderManager.GetDecoderByLogicalNumber(cmd.Params[1]);
            if (decoder.IsNull)
            {
                throw new ArgumentOutOfRangeException();
            }

            DecoderManager.DisplayCamera(decoder, dome);
        }
    }
}
