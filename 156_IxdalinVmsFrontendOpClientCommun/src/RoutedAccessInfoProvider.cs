/*
 * Decides whether a device is reached through routed access or an SSH connection, based on which
 * server owns it. Devices with an empty server id are looked up in the unmonitored-site set, while
 * others are judged by the properties of their central server. Either provider may be null, and
 * then the answer is false.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;

using System;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    internal class RoutedAccessInfoProvider : IRoutedAccessInfoProvider
    {
        private readonly ICentralServerManager centralServerManager;
        private readonly IUnmonitoredSiteInfoProvider unmonitoredSiteInfoProvider;

        public RoutedAccessInfoProvider(ICentralServerManager centralServerManager, IUnmonitoredSiteInfoProvider unmonitoredSiteInfoProvider)
        {
            this.centralServerManager = centralServerManager;
            this.unmonitoredSiteInfoProvider = unmonitoredSiteInfoProvider;
        }

        public bool IsRoutedAccessOrSsh(InstanceId deviceInstanceId)
        {
            ArgumentGuard.VerifyNullObject(deviceInstanceId, nameof(deviceInstanceId));

            var routedAccess = false;

            // An empty server id marks an item of the local site, so the answer comes from the
            // unmonitored-site provider rather than from a central server.
            if (deviceInstanceId.ServerId.Equals(Guid.Empty)) // local MS item
            {
                if (this.unmonitoredSiteInfoProvider != null)
                {
                    routedAccess = this.unmonitoredSiteInfoProvider.IsDeviceInRoutedAccessSet(deviceInstanceId.ObjectId);
                }
            }
            else // multisite server
            {
                var server = this.centralServerManager?.TryGetServer(deviceInstanceId.ServerId);
                if (server != null)
                {
                    // A remote server counts as routed access just as an SSH one does, and an
                    // unknown server id leaves the result false.
                    routedAccess = server.Remote || server.IsSshConnection;
                }
            }

            return routedAccess;
        }

        public bool IsConnectedViaSsh(InstanceId deviceInstanceId)
        {
            // Unlike IsRoutedAccessOrSsh, a null id returns false instead of going through the
            // argument guard, and an empty server id is passed to TryGetServer like any other.
            return deviceInstanceId != null && (this.centralServerManager?.TryGetServer(deviceInstanceId.ServerId)?.IsSshConnection ?? false);
        }
    }
}
