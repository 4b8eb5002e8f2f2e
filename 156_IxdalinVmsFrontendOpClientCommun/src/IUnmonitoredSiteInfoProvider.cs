namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;

    /// <summary>
    /// The "namespace" interface used to corral the methods that allow determination
    /// of "is routable or SSH".
    /// </summary>
    /// <remarks>This interface prevents a circular dependency between the <see cref="VmsNetworkDeviceConnectionMonitorSso"/> and the <see cref="VmsDeviceApi"/>.</remarks>
    public interface IUnmonitoredSiteInfoProvider
    {
        /// <summary>
        /// Determines whether the device is known to be part of a remote site that is NOT monitored by this
        /// connection monitor or whether the network device has neither the routed access nor the ssh tunnel
        /// connection set.
        /// </summary>
        /// <param name="deviceId">Identifies the network device (video encoder or decoder).</param>
        /// <returns><c>true</c> if the device is known to be in the set or <c>false</c> if not.</returns>
        bool IsDeviceInRoutedAccessSet(Guid deviceId);
    }
}
