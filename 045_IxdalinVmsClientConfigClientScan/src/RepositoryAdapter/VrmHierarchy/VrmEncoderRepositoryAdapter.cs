/*
 * Specializes the VRM subdevice adapter for encoder data objects. It builds encoder data objects,
 * picks a container adapter according to whether the parent is a VRM pool or a streaming gateway,
 * and supplies the per-device asynchronous step that the base commit runs before it changes the
 * repository. In that step, an ONVIF device whose owner is not of the Vcs category has its ONVIF
 * information read, and every other device goes through initial password setting via the password
 * enforcement service. The returned DeviceActionResult tells the commit whether to report an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.Creators;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy.Adapters;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using log4net;
using AuthenticationState = Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices.AuthenticationState;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy
{
    internal class VrmEncoderRepositoryAdapter : VrmSubdeviceRepositoryAdapter<EncoderDeviceDataObject>
    {
        /// <summary>
        /// Used only in the non-ONVIF branch of PerformAdditionalDeviceActionsAsync, as the service
        /// passed to SetInitialPasswordAsync.
        /// </summary>
        private readonly IDisablePasswordEnforcement passwordEnforcement;

        public VrmEncoderRepositoryAdapter(DataObject target, IObjectBroker broker, DeviceCategory deviceCategory, IDefaultUserNameProvider userNameProvider, bool includeVsgChildren, IDisablePasswordEnforcement passwordEnforcement, INetworkAddressValidatorFactory networkAddressValidatorFactory) :
            base(target, broker, deviceCategory, userNameProvider, includeVsgChildren, networkAddressValidatorFactory)
        {
            this.passwordEnforcement = passwordEnforcement;
        }

        /// <summary>
        /// Extends the base rule: any ONVIF device, or any device whose Authentication state is
        /// NeedsInitialPassword, forces progress indication whatever the count. For example, three
        /// non-ONVIF devices in Pending state give false, while a single ONVIF device gives true.
        /// </summary>
        public override bool RequiresProgressIndication(ICollection<IAssignedDevice> devices)
        {
            if (devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            if (devices.Any(device =>
            {
                // A device with no Authentication entry is treated as Pending, which does not by
                // itself require progress.
                AuthenticationState authenticationState = device.ExtraData.Get(DeviceProperty.Authentication, AuthenticationState.Pending);
                return device.DeviceType.Category == DeviceCategory.Onvif || authenticationState == AuthenticationState.NeedsInitialPassword;
            }))
            {
                return true;
            }

            return devices.Count > 10;
        }

        protected override EncoderDeviceDataObject CreateDataObjectRaw(IAssignedDevice device, IProgressIndicator progress)
        {
            // The explicit cast throws InvalidCastException if the creator returns a data object
            // of another type.
            return (EncoderDeviceDataObject)DataObjectCreator.CreateEncoderDataObject(Broker, device);
        }

        /// <summary>
        /// The argument is the owner's Tag. VRM pools and streaming gateways are the only parents
        /// handled, and any other type throws NotSupportedException out of Create, Update or Move
        /// during commit.
        /// </summary>
        protected override IDeviceContainerAdapter<EncoderDeviceDataObject> CreateDeviceContainerAdapter(object containerDO)
        {
            if (containerDO == null)
            {
                throw new ArgumentNullException("containerDO");
            }

            VrmPoolDataObject vrmPool = containerDO as VrmPoolDataObject;

            if (vrmPool != null)
            {
                return new VrmPoolEncoderAdapter(vrmPool);
            }

            StreamingGatewayDataObject streamingGateway = containerDO as StreamingGatewayDataObject;

            if (streamingGateway != null)
            {
                return new StreamingGatewayEncoderAdapter(streamingGateway);
            }

            throw new NotSupportedException("unsupported container type: " + containerDO.GetType());
        }

        protected override async Task<DeviceActionResult> PerformAdditionalDeviceActionsAsync(IAssignedDevice device, CancellationToken cancellationToken)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            IAssignedDevice updatedDevice = device;
            string errorMessage = string.Empty;

            try
            {
                // Because of the null-conditional operators, a device with no owner, or an owner
                // with no device type, counts as not Vcs and takes the ONVIF path.
                if (device.DeviceType.Category == DeviceCategory.Onvif && device.Owner?.DeviceType?.Category != DeviceCategory.Vcs)
                {
                    updatedDevice = await Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities.RetrieveOnvifInformation
                        .ReadOnvifInformationAsync(
                            device.NetworkAddress,
                            device.UserName,
                            device.Password,
                            cancellationToken,
                            "http")
                        .ContinueWith(readOnvifInfoTask =>
                        {
                            //read optional information which is not relevant for the encoder adding process and will not prebreak it (if the 2 Tuple data is retrieved too early, during the Encoder adding process)
                            ReadOnvifInformation(device, readOnvifInfoTask);
                            // The continuation runs whether the read completed, faulted or was
                            // cancelled, passes the finished task to ReadOnvifInformation, and
                            // returns the original device, so updatedDevice is the same instance
                            // that was passed in.
                            return device;
                        }).ConfigureAwait(false);
                }
                else
                {
                    //check initial password setting
                    cancellationToken.ThrowIfCancellationRequested();

                    // A null or empty string from this call means success, and any other text
                    // becomes the error message of the result.
                    errorMessage = await PasswordEnforcementUtility.SetInitialPasswordAsync(
                        device,
                        passwordEnforcement).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged and swallowed rather than rethrown. If it happens before
                // SetInitialPasswordAsync returns, errorMessage is still empty and the result
                // reports success.
                if (Logger.IsErrorEnabled)
                {
                    Logger.ErrorFormat(string.Format(
                        "Disable password enforcement cancelled. NetworkAddress='{0}', DeviceType='{1}'",
                        device.NetworkAddress,
                        device.DeviceType));
                }
            }

            // Success is derived purely from the message: empty means success, and that includes
            // the ONVIF branch, which never sets a message.
            return new DeviceActionResult(updatedDevice, string.IsNullOrEmpty(errorMessage), errorMessage);
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(VrmEncoderRepositoryAdapter));
    }
}
