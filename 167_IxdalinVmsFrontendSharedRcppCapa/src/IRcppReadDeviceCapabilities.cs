using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    /// <summary>
    /// Provides a method that executes various RCPP services in order to collect capability data from a device.
    /// </summary>
    public interface IRcppReadDeviceCapabilities
    {
        /// <summary>
        /// Gets the default timeout.
        /// </summary>
        TimeSpan DefaultTimeout { get; }

        /// <summary>
        /// Connect to the device and retrieve the capability data.
        /// </summary>
        /// <param name="connectionArg">The connection data.</param>
        /// <returns>Retrieved capability data for the device.</returns>
        List<RcppDeviceCapabilities> RetrieveData(ConnectionArg connectionArg);

        /// <summary>
        /// Retrieve the data of a device.
        /// </summary>
        /// <param name="connectionArg">The connection data.</param>
        /// <param name="timeout">The timeout.</param>
        List<RcppDeviceCapabilities> RetrieveData(ConnectionArg connectionArg, TimeSpan timeout);

        /// <summary>
        /// Retrieves the data of several devices.
        /// </summary>
        /// <param name="ipAddresses">The connection data for the devices.</param>
        /// <returns>The data for the reachable devices.</returns>
        List<RcppDeviceCapabilities> RetrieveData(ConnectionArg[] ipAddresses);

        /// <summary>
        /// Retrieves the data of several devices.
        /// </summary>
        /// <param name="ipAddresses">The connection data for the devices.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>The data for the reachable device.</returns>
        List<RcppDeviceCapabilities> RetrieveData(ConnectionArg[] ipAddresses, TimeSpan timeout);

        /// <summary>
        /// Indicates if asynchronously data retrieval of several device is supported.
        /// </summary>
        bool IsAsyncRetrieveData();

        /// <summary>
        /// Connect to the device and retrieve the capability data.
        /// </summary>
        /// <param name="connectionArg">The connection data.</param>
        /// <param name="callback">The callback that shall be updated.</param>
        void RetrieveDataAsynchronously(ConnectionArg connectionArg, Action<List<RcppDeviceCapabilities>> callback);

        /// <summary>
        /// Retrieve the capability data of multiple devices.
        /// </summary>
        /// <param name="ipAddresses">The connection data for the devices.</param>
        /// <param name="callback">The callback that shall be updated.</param>
        void RetrieveDataAsynchronously(ConnectionArg[] ipAddresses, Action<List<RcppDeviceCapabilities>> callback);
    }
}
