namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;

    /// <summary>
    ///     Methods to change (add or remove devices) the set of network devices that are located on remote sites
    ///     that have not been monitored by the <see cref="VmsNetworkDeviceConnectionMonitorSso" /> instance.
    /// </summary>
    /// <remarks>This interface prevents a circular dependency between the <see cref="VmsNetworkDeviceConnectionMonitorSso"/> and the <see cref="VmsDeviceApi"/>.</remarks>
    public interface IUnmonitoredSiteInfoRegistry : IUnmonitoredSiteInfoProvider
    {
        /// <summary>
        ///     Adds the identification of the device that is located on a remote site that is NOT monitored by this connection
        ///     monitor.
        /// </summary>
        /// <param name="deviceId">Identifies the network device (video encoder or decoder).</param>
        void AddDeviceToRoutedAccessSet(Guid deviceId);

        /// <summary>
        ///     Removes the identification of the device that is located on a remote site that is NOT monitored by this connection
        ///     monitor.
        /// </summary>
        /// <param name="deviceId">Identifies the network device (video encoder or decoder).</param>
        /// <returns><c>true</c> if the item is successfully removed (or <c>false</c> if not)</returns>
        bool RemoveDeviceFromRoutedAccessSet(Guid deviceId);
    }
}
