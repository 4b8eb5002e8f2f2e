namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using Ixdalin.Utilities;

    /// <summary>
    ///     The routed access info provider used by connection monitors such as
    ///     <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.IMultisiteConnectionMonitor" />
    ///     or <see cref="DeviceConnectionMonitor" />.
    ///     It provides up-to-date information whether an encoder is connected via routed access
    ///     or ssh tunnel.
    /// </summary>
    public interface IRoutedAccessInfoProvider
    {
        /// <summary>
        ///     Determines whether the network device (indicated by its instance id) is connected via
        ///     routed access over a network server.
        /// </summary>
        /// <param name="deviceInstanceId">The instance id of the device.</param>
        /// <returns>True if the device is connected via routed access over a network server and false if not.</returns>
        bool IsRoutedAccessOrSsh(InstanceId deviceInstanceId);

        /// <summary>
        ///     Determines whether the network device (indicated by its instance id) is connected via
        ///     ssh tunnel.
        /// </summary>
        /// <param name="deviceInstanceId">The instance id of the device.</param>
        /// <returns>True if the device is connected via routed access over a network server and false if not.</returns>
        bool IsConnectedViaSsh(InstanceId deviceInstanceId);
    }
}
