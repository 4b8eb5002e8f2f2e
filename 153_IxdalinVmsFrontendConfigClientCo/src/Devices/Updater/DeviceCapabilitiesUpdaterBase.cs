/*
 * Turns a callback-based capabilities reader into a Task for derived updaters.
 * CheckCapabilitiesAsync starts a retrieval with the device's protocol, address and password. The
 * reader's callback builds a CapabilitiesCheckResult and completes the returned task with it. An
 * update is allowed only when retrieval succeeded, the retrieved capabilities belong to the same
 * device category as the current ones, and the current ones report they can copy from them.
 * Derived classes supply the current capabilities and apply the result.
 */
using System.Threading.Tasks;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using log4net;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater
{
    /// <summary>
    /// Base class for the device capabilities update.
    /// </summary>
    public abstract class DeviceCapabilitiesUpdaterBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DeviceCapabilitiesUpdaterBase));
        private readonly ICapabilitiesReader deviceCapabilitiesReader;
        
        /// <summary>
        /// Gets the VCS device factory. 
        /// </summary>
        protected VcsDeviceFactory VcsDeviceFactory { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCapabilitiesUpdaterBase"/> class.
        /// </summary>
        /// <param name="vcsDeviceFactory">The VCS device factory.</param>
        /// <param name="capabilitiesReader">The capabilities reader.</param>
        protected DeviceCapabilitiesUpdaterBase(VcsDeviceFactory vcsDeviceFactory, ICapabilitiesReader capabilitiesReader)
        {
            VcsDeviceFactory = vcsDeviceFactory;
            deviceCapabilitiesReader = capabilitiesReader;
        }

        /// <summary>
        /// Retrieve device capabilities and check if the device capabilities can be updated.
        /// </summary>
        /// <param name="dataObject">The device data object.</param>
        /// <param name="currentCapabilities">The current device capabilities.</param>
        /// <returns>The capabilities check result task.</returns>
        protected Task<CapabilitiesCheckResult> CheckCapabilitiesAsync(CompositeDeviceDataObject dataObject, IDeviceCapabilities currentCapabilities)
        {
            // The returned task completes only when the reader invokes the callback below.
            var completionSource = new TaskCompletionSource<CapabilitiesCheckResult>();
            var connectable = dataObject as VideoSDKConnectable;
            Logger.DebugFormat(
                "Start retrieving capabilities for {0} ({1}).",
                dataObject.DisplayName,
                connectable?.NetworkAddress);
            deviceCapabilitiesReader.RetrieveDeviceDataAsynchronously(
                GetConnectionArgs(dataObject as VideoSDKConnectable),
                (result, capabilities) =>
                {
                    // Starts as "no update" with no capabilities, which the two failure branches
                    // keep.
                    var checkResult = new CapabilitiesCheckResult
                    {
                        CanUpdateCapabilities = false
                    };

                    // Missing capabilities, failed authentication or no match end here.
                    if (capabilities == null || result == RetrieveResult.DeviceAuthenticationFailed || result == RetrieveResult.NoMatch)
                    {
                        Logger.InfoFormat(
                            "Retrieving capabilities failed for {0} ({1}). Result: {2}",
                            dataObject.DisplayName,
                            connectable?.NetworkAddress,
                            result);
                    }
                    else if (result == RetrieveResult.NotSupported ||
                             !currentCapabilities.BelongsToSameDeviceCategory(capabilities))
                    {
                        // A device that does not support the query, or returns capabilities of
                        // another category, also gives no update.
                        Logger.InfoFormat(
                            "Device {0} ({1}) does not support capabilities query. Result: {2}",
                            dataObject.DisplayName,
                            connectable?.NetworkAddress,
                            result);
                    }
                    else
                    {
                        // Capabilities are kept even when an update is refused. For example, a
                        // result other than Success, or a CanCopyFrom answer other than Yes,
                        // yields CanUpdateCapabilities false with the capabilities still set.
                        var canCopyCapabilityFrom =
                            result == RetrieveResult.Success &&
                            currentCapabilities.CanCopyFrom(capabilities, VcsDeviceFactory) == CanCopyFromResult.Yes;

                        checkResult.CanUpdateCapabilities = canCopyCapabilityFrom;
                        checkResult.Capabilities = capabilities;
                    }

                    Logger.DebugFormat(
                        "Retrieving capabilities for {0} ({1}) completed.",
                        dataObject.DisplayName,
                        connectable?.NetworkAddress);

                    // Completing the task here lets the awaiting CapabilitiesUpdater continue with
                    // the result.
                    completionSource.SetResult(checkResult);
                });

            return completionSource.Task;
        }

        private static ConnectionArg GetConnectionArgs(VideoSDKConnectable device)
        {
            // The connection uses the device's protocol and network address plus the password from
            // its credentials.
            return new ConnectionArg(device.Protocol, device.NetworkAddress, device.Credentials.Password);
        }
    }
}
