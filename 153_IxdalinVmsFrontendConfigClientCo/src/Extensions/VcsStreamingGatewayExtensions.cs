/*
 * Builds StreamingGatewayCapabilities from a VCS streaming gateway. It records the channel count,
 * both the repository-stored and in-memory VRM device ids, whether the gateway sits under an
 * operating VRM, and UDP encryption support.
 */
using System;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions
{
	public static class VcsStreamingGatewayExtensions
    {
        public static StreamingGatewayCapabilities CreateCapabilities(this VcsStreamingGatewayDataObject vcsStreamingGateway)
        {
            if (vcsStreamingGateway == null)
            {
                throw new ArgumentNullException("vcsStreamingGateway", "VcsStreamingGatewayDataObject vcsStreamingGateway must not be null.");
            }

            // Reloaded only to read the stored VRM device id. A gateway missing from the
            // repository yields Guid.Empty.
            var vcsObjForVrmDeviceId = ObjectRepositoryAccess.Current.GetObjectById<VcsStreamingGatewayDataObject>(vcsStreamingGateway.DataObjectId);

            var channelCount = vcsStreamingGateway.StreamingGatewayChannels.Count();
            var vrmDeviceId = vcsObjForVrmDeviceId == null ? Guid.Empty : vcsObjForVrmDeviceId.VrmDeviceId;
            var savedVrmDeviceId = vcsStreamingGateway.VrmDeviceId;


            // True only when the direct parent is an OperatingVrmDataObject.
            var isVrmDevice = vcsStreamingGateway.Parent is OperatingVrmDataObject;

            return new StreamingGatewayCapabilities(channelCount, vrmDeviceId, savedVrmDeviceId, isVrmDevice, vcsStreamingGateway.SupportsUDPEncryption);
        }
    }
}
