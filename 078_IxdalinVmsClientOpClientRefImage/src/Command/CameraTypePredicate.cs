/*
 * Passes a camera only when it is non-null and its type reports reference-image capability.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Verification;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
    internal class CameraTypePredicate : IPredicate<ICamera>
    {
        public bool Evaluate(ICamera context)
        {
            if (context == null)
            {
                return false;
            }
            return context.Type.IsReferenceImageCapable;
        }
    }
}
