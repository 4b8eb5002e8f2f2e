/*
 * Immutable implementation of IVrmDescription: the address and playback mode given to the
 * constructor are returned unchanged through read-only properties.
 */
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Shared.BvipArchiveAccess.Imp
{
    public class VrmDescription : IVrmDescription
    {
        private readonly string ip;
        private readonly BvipPlaybackMode type;

        public VrmDescription(string ip, BvipPlaybackMode type)
        {
            this.ip = ip;
            this.type = type;
        }

        public string Ip => ip;

        public BvipPlaybackMode Type => type;
    }
}
