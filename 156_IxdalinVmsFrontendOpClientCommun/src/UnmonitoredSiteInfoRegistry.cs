namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps the ids of devices on remote sites that this connection monitor does not watch. Every
    /// access to the set goes through one lock, so callers on any thread see a consistent set.
    /// </summary>
    internal class UnmonitoredSiteInfoRegistry : IUnmonitoredSiteInfoRegistry
    {
        /// <summary>
        ///     Set of the device addresses associated with the network encoders (on remote sites) for which the routed access
        ///     (device.routedAccess attribute) is not set to 'off'. It is the responsibility of the connection monitor
        ///     <see cref="VmsNetworkDeviceConnectionMonitorSso" /> to update this status whenever such a device is added to the remote site.
        /// </summary>
        private readonly HashSet<Guid> routedAccessDeviceSet = new HashSet<Guid>();

        /// <summary>
        ///     Synchronization object to guard access to <see cref="routedAccessDeviceSet" />.
        /// </summary>
        private readonly object synchObject = new object();

        /// <summary>
        ///     Determines whether the device is known to be part of a remote site that is NOT monitored by this
        ///     connection monitor or whether the network device has neither the routed access nor the ssh tunnel
        ///     connection set.
        /// </summary>
        /// <param name="deviceId">Identifies the network device (video encoder or decoder).</param>
        /// <returns><c>true</c> if the device is known to be in the set or <c>false</c> if not.</returns>
        public bool IsDeviceInRoutedAccessSet(Guid deviceId)
        {
            // HashSet is not thread-safe, so reads take the same lock as writes; a Contains that
            // races a resize could give a wrong answer without it.
            lock (this.synchObject)
            {
                // An unknown id, including Guid.Empty if it was never added, gives false.
                return this.routedAccessDeviceSet.Contains(deviceId);
            }
        }

        /// <summary>
        ///     Adds the identification of the device that is located on a remote site that is NOT monitored by this connection
        ///     monitor.
        /// </summary>
        /// <param name="deviceId">Identifies the network device (video encoder or decoder).</param>
        public void AddDeviceToRoutedAccessSet(Guid deviceId)
        {
            // Adding an id that is already present leaves the set unchanged, so repeated adds are
            // harmless and one remove clears it.
            lock (this.synchObject)
            {
                // The bool result of HashSet.Add is dropped, so callers cannot tell a new add from
                // a duplicate.
                this.routedAccessDeviceSet.Add(deviceId);
            }
        }

        /// <summary>
        ///     Removes the identification of the device that is located on a remote site that is NOT monitored by this connection
        ///     monitor.
        /// </summary>
        /// <param name="deviceId">Identifies the network device (video encoder or decoder).</param>
        /// <returns><c>true</c> if the item is successfully removed (or <c>false</c> if not)</returns>
        public bool RemoveDeviceFromRoutedAccessSet(Guid deviceId)
        {
            // Returns false when the id was never added or was already removed, so a caller can
            // tell whether it changed anything.
            lock (this.synchObject)
            {
                return this.routedAccessDeviceSet.Remove(deviceId);
            }
        }
    }
}
