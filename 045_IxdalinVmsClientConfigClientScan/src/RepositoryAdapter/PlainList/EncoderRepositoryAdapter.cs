/*
 * Creates encoder and headless camera objects from assigned devices and adds each one under a
 * live-only devices structure through a callback, not through the broker. CreateForTarget is the
 * only way to build an instance, and it yields null unless the target is that structure. During
 * commit, the base loop first runs PerformAdditionalDeviceActionsAsync for every device and only
 * then creates or updates its object. For cameras that action reads ONVIF information, and for
 * other devices it sets an initial password. GetAllObjects hides ONVIF encoders that sit under a
 * streaming gateway, so commit never matches incoming devices to those by address.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList
{
    using log4net;
    using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
    using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.Creators;
    using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;
    using ObjectRepository;
    using ObjectRepository.Packages.Nrv;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Onvif;
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.Vms.Events;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using AuthenticationState = Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices.AuthenticationState;

    /// <summary>
    ///  Adapter which creates encoder devices and headless cameras
    /// </summary>
    internal class EncoderRepositoryAdapter : GenericPlainListRepositoryAdapter<EncoderDeviceDataObject>
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EncoderRepositoryAdapter));

        /// <summary>
        /// Used only by the initial-password step, which runs for every device that is not a camera
        /// in PerformAdditionalDeviceActionsAsync.
        /// </summary>
        private readonly Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.IDisablePasswordEnforcement passwordEnforcement;

        /// <summary>
        /// Receives each newly created encoder in AddObject; CreateForTarget sets it to add the
        /// encoder under the live-only structure.
        /// </summary>
        private readonly Action<EncoderDeviceDataObject> addEncoderFunc;

        /// <summary>
        /// Determines whether the creation of encoders has to be handled with a progress indicator
        /// </summary>
        /// <param name="devices">The devices</param>
        /// <returns><c>True</c> if a progress indicator is needed</returns>
        public override bool RequiresProgressIndication(ICollection<IAssignedDevice> devices)
        {
            // disable password enforcement for so many devices takes too much time
            if (devices == null)
            {
                return false;
            }
            // A device with no stored authentication state counts as Pending, so only a camera or
            // a device waiting for an initial password forces the indicator here; three Pending
            // encoders, for example, fall through to the count check and get none.
            if (devices.Any(device =>
            {
                var algorithmState = device.ExtraData.Get(DeviceProperty.AuthenticationState, AuthenticationState.Pending);
                return device.DeviceType.Category == DeviceCategory.Camera
                       || (algorithmState == AuthenticationState.NeedsInitialPassword);
            }))
            {
                return true;
            }

            // Otherwise the base threshold applies: 11 or more devices need an indicator.
            return devices.Count > 10;
        }

        /// <summary>
        /// Private, so instances come only from CreateForTarget; both encoder and camera categories
        /// are committed by this adapter.
        /// </summary>
        private EncoderRepositoryAdapter(
            IObjectBroker broker,
            Action<EncoderDeviceDataObject> addEncoderFunc,
            Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.IDisablePasswordEnforcement passwordEnforcement,
            Config.ConfigClient.Infrastructure.NetworkAddressValidator.INetworkAddressValidatorFactory networkAddressValidatorFactory)
            : base(broker, new[] { DeviceCategory.Encoder, DeviceCategory.Camera }, networkAddressValidatorFactory)
        {
            this.addEncoderFunc = addEncoderFunc;
            this.passwordEnforcement = passwordEnforcement;
        }

        /// <summary>
        /// The line-scan adapter for a target that holds encoders directly (the live-only devices' structure: each new
        /// encoder is added under it); null for any other target, which takes the VRM scan.
        /// </summary>
        public static EncoderRepositoryAdapter CreateForTarget(
            DataObject target,
            IObjectBroker broker,
            Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.IDisablePasswordEnforcement passwordEnforcement,
            Config.ConfigClient.Infrastructure.NetworkAddressValidator.INetworkAddressValidatorFactory networkAddressValidatorFactory)
        {
            // Any other target type, and null, gets no adapter.
            var liveOnly = target as LiveOnlyStructureDataObject;
            if (liveOnly == null)
            {
                return null;
            }

            return new EncoderRepositoryAdapter(broker, encoder => liveOnly.AddLiveOnlyDevice(encoder), passwordEnforcement, networkAddressValidatorFactory);
        }

        protected override EncoderDeviceDataObject CreateDataObjectRaw(IAssignedDevice device, IProgressIndicator progress)
        {
            // The creator's result is cast, so a result that is not an EncoderDeviceDataObject
            // throws InvalidCastException here.
            return (EncoderDeviceDataObject)DataObjectCreator.CreateEncoderDataObject(this.Broker, device);
        }

        protected override void AddObject(EncoderDeviceDataObject device)
        {
            // Replaces the base broker add, so the object lands under the target structure.
            this.addEncoderFunc(device);
        }

        /// <summary>
        /// The base commit loop indexes existing objects through this method, so an incoming device
        /// whose address belongs to a hidden ONVIF encoder goes down the create path instead of the
        /// update path.
        /// </summary>
        protected override IEnumerable<EncoderDeviceDataObject> GetAllObjects()
        {
            //do not interpret local onvif encoders as normal onvif encoder and pass them
            return base.GetAllObjects().Where(encoderDo => !(encoderDo is OnvifEncoderDataObject) || !(encoderDo.Parent is StreamingGatewayDataObject));
        }

        protected override async Task<DeviceActionResult> PerformAdditionalDeviceActionsAsync(IAssignedDevice device, CancellationToken cancellationToken)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            // Starts as the input device; the camera branch assigns the same device again after
            // the ONVIF read.
            var updatedDevice = device;
            var errorMessage = string.Empty;
            try
            {
                if (device.DeviceType.Category == DeviceCategory.Camera)
                {
                    // Onvif IP camera => reading Onvif data is not mandatory, so ignoring fail in ContinueWith
                    updatedDevice = await Vms.Frontend.Shared.ConfigurationApi.Capabilities.RetrieveOnvifInformation
                        .ReadOnvifInformationAsync(
                            device.NetworkAddress,
                            device.UserName,
                            device.Password,
                            cancellationToken,
                            "http")
                        .ContinueWith<IAssignedDevice>(readOnvifInfoTask =>
                                {
                                    // The continuation runs whether the read succeeded, failed or
                                    // was cancelled, and it hands the finished task to
                                    // ReadOnvifInformation. The read's own failure is therefore
                                    // not thrown from the await, and the original device is
                                    // returned.
                                    ReadOnvifInformation(device, readOnvifInfoTask);
                                    return device;
                                }).ConfigureAwait(continueOnCapturedContext: false);
                }
                else
                {
                    // Checked before the password step so that an already cancelled commit skips
                    // it; the exception is caught below.
                    cancellationToken.ThrowIfCancellationRequested();

                    // Sets initial password for BVIP devices if needed
                    errorMessage = await PasswordEnforcementUtility.SetInitialPasswordAsync(device, this.passwordEnforcement).ConfigureAwait(continueOnCapturedContext: false);
                }
            }
            catch (OperationCanceledException)
            {
                // After cancellation errorMessage is still empty, so the result built below counts
                // as a success for this device.
                if (Logger.IsErrorEnabled)
                {
                    Logger.ErrorFormat(string.Format("Disable password enforcement cancelled. NetworkAddress='{0}', DeviceType='{1}'", device.NetworkAddress, device.DeviceType));
                }
            }

            // An empty or null message from the password step means success; any other text marks
            // the device as failed and becomes its error message.
            return new DeviceActionResult(updatedDevice, string.IsNullOrEmpty(errorMessage), errorMessage);
        }
    }
}
