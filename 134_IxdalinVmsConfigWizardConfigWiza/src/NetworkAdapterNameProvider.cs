namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    #region Usings

    using System;

    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

    #endregion

    /// <summary>
    /// Provides interface for system's network adapters information.
    /// </summary>
    public static class NetworkAdapterNameProvider
    {
        #region Public Methods and Operators

        /// <summary>
        /// Gets network adapter name.
        /// </summary>
        /// <param name="networkAdapter">Network adapter model.</param>
        /// <returns>Network adapter name string.</returns>
        public static string GetNetworkAdapterName(NetworkAdapterModel networkAdapter)
        {
            if (networkAdapter == null)
            {
                throw new ArgumentNullException("networkAdapter");
            }

            // The pattern takes three arguments: adapter name, adapter type, and either the IPv4
            // address or a text saying no valid unicast IPv4 address exists.
            return string.Format(
                UiStrings.ResConfigWizardAppTasks.NetworkAdapterDisplayNamePattern, 
                networkAdapter.NetworkAdapterName, 
                networkAdapter.NetworkAdapterType,
                networkAdapter.IsIpAddressValid ? networkAdapter.IpAddress : UiStrings.ResConfigWizardAppTasks.DoesNotHaveAnyValidUnicastIPv4Address);
        }

        #endregion
    }
}
