/*
 * Maps a device category to a ready-made scan wizard view model, building the matching repository
 * adapter from the services given to the constructor. The factory is also the
 * IHelperObjectsProvider that every wizard it creates receives, so wizards reach the shared device
 * state pingers, assigned-device factory and checkers through it. All state is set in the
 * constructor and only read afterwards. A category without a case raises an ArgumentException.
 */
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.Others;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy;
using Ixdalin.Vms.Client.ConfigClient.Scan.WizardDefinitions;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.DeviceStatePinger.Imp;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository;
using ObjectRepository.Packages;
using System;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.StreamingGateway.Scan;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    internal class ViewModelFactory : IHelperObjectsProvider
    {
        private readonly IObjectBroker broker;
        private readonly IDefaultUserNameProvider userNameProvider;
        private readonly IAssignedDeviceFactory assignedDeviceFactory;
        private readonly ICallbackDeviceStatePinger deviceStatePinger;
        private readonly VsdkCallbackDeviceStatePinger vsdkDeviceStatePinger;
        private readonly IDeviceInvestigatorFactory deviceInvestigatorFactory;
        private readonly IVrmInitializer vrmInitializer;
        private readonly IFailoverVrmManager failoverVrmManager;
        private readonly IVrmOptionModifierFactory vrmOptionModifierFactory;
        private readonly IStreamingGatewayScannerFactory streamingGatewayScannerFactory;
        private readonly INetworkAddressValidatorFactory networkAddressValidatorFactory;
        private readonly IMirroredVrmManager mirroredVrmManager;
        private readonly IDisablePasswordEnforcement passwordEnforcement;
        private readonly ICheckSoftwareVersion vsgSoftwareVersionChecker;

        /// <summary>
        /// Stores the services. configSizeChecker and the first ICheckSoftwareVersion become the
        /// public ConfigSizeChecker and SoftwareVersionChecker properties, while
        /// vsgSoftwareVersionChecker stays private and reaches only the streaming gateway wizard.
        /// Both checkers have the same type, so a call site that swaps them still compiles but
        /// routes the wrong checker to each wizard.
        /// </summary>
        public ViewModelFactory(IObjectBroker broker,
            IDefaultUserNameProvider userNameProvider,
            ICallbackDeviceStatePinger deviceStatePinger,
            VsdkCallbackDeviceStatePinger vsdkDeviceStatePinger,
            IDeviceInvestigatorFactory deviceInvestigatorFactory,
            IVrmInitializer vrmInitializer,
            IFailoverVrmManager failoverVrmManager,
            IMirroredVrmManager mirroredVrmManager,
            IVrmOptionModifierFactory vrmOptionModifierFactory,
            IStreamingGatewayScannerFactory streamingGatewayScannerFactory,
            INetworkAddressValidatorFactory networkAddressValidatorFactory,
            Client.ConfigClient.ConfigSizeChecker configSizeChecker,
            ICheckSoftwareVersion softwareVersionChecker,
            IDisablePasswordEnforcement passwordEnforcement,
            ICheckSoftwareVersion vsgSoftwareVersionChecker)
        {
            this.broker = broker;
            this.userNameProvider = userNameProvider;
            // The assigned-device factory is built here from the user name provider, not passed
            // in. Every wizard from this factory therefore shares this one instance through
            // AssignedDeviceFactory.
            assignedDeviceFactory = new AssignedDeviceFactory(userNameProvider);
            this.deviceStatePinger = deviceStatePinger;
            this.vsdkDeviceStatePinger = vsdkDeviceStatePinger;
            this.deviceInvestigatorFactory = deviceInvestigatorFactory;
            this.vrmInitializer = vrmInitializer;
            this.failoverVrmManager = failoverVrmManager;
            this.mirroredVrmManager = mirroredVrmManager;
            this.vrmOptionModifierFactory = vrmOptionModifierFactory;
            this.streamingGatewayScannerFactory = streamingGatewayScannerFactory;
            this.networkAddressValidatorFactory = networkAddressValidatorFactory;
            ConfigSizeChecker = configSizeChecker;
            SoftwareVersionChecker = softwareVersionChecker;
            this.passwordEnforcement = passwordEnforcement;
            this.vsgSoftwareVersionChecker = vsgSoftwareVersionChecker;
        }

        /// <summary>
        /// Only the encoder wizards and the live-only ONVIF wizard copy this checker. The DVR,
        /// decoder, Vidos NVR, streaming gateway and VSG-attached ONVIF wizards are not given it
        /// here.
        /// </summary>
        public Client.ConfigClient.ConfigSizeChecker ConfigSizeChecker { get; private set; }
        public ICheckSoftwareVersion SoftwareVersionChecker { get; private set; }
        public IAssignedDeviceFactory AssignedDeviceFactory => assignedDeviceFactory;
        public ICallbackDeviceStatePinger DeviceStatePinger => deviceStatePinger;
        public VsdkCallbackDeviceStatePinger VsdkDeviceStatePinger => vsdkDeviceStatePinger;

        /// <summary>
        /// Builds a new adapter and wizard on each call. Only the streaming gateway, encoder and
        /// ONVIF encoder cases read target; the VRM, Vidos NVR, DVR and decoder cases ignore it.
        /// </summary>
        public ScanWizardViewModelBase CreateWizardViewModel(DeviceCategory deviceCategory, DataObject target)
        {
            switch (deviceCategory)
            {
                case DeviceCategory.Vrm:
                    // The VRM wizard gets a flag that PowerViewerInformationProvider computes from
                    // the broker at this moment. It is passed as a plain bool, so later changes to
                    // the configuration do not update it.
                    return new VrmScanWizard(
                        new VrmRepositoryAdapter(broker,
                        vrmInitializer,
                        failoverVrmManager,
                        mirroredVrmManager,
                        vrmOptionModifierFactory,
                        networkAddressValidatorFactory),
                        this,
                        PowerViewerInformationProvider.IsPowerViewerConfiguration(broker));

                case DeviceCategory.StreamingGateway:
                    var srach = new StreamingGatewayRepositoryAdapter(
                        target,
                        broker,
                        streamingGatewayScannerFactory,
                        networkAddressValidatorFactory,
                        userNameProvider);
                    // Only this case hands the private vsgSoftwareVersionChecker to a wizard. It
                    // is set through an object initializer, which runs after the wizard's
                    // constructor. The false argument sits where the encoder case passes true.
                    return new VrmSubdeviceScanWizard(
                        DeviceCategory.StreamingGateway,
                        Resource.AssignStreamingGateways,
                        Resource.AssignDevicesDescription,
                        false,
                        srach,
                        this)
                   {
                       SoftwareVersionChecker = vsgSoftwareVersionChecker
                   };

                // Vidos NVR, DVR and decoder all use DeviceScanWizard with the shared
                // SelectDevicesDescription text. Only the adapter and title differ, and only the
                // NVR adapter needs the device investigator factory.
                case DeviceCategory.VidosNVR:
                    var rach = new VidosNvrRepositoryAdapter(broker, deviceInvestigatorFactory, networkAddressValidatorFactory);
                    return new DeviceScanWizard(DeviceCategory.VidosNVR,
                        rach, Resource.SelectVidosNvrs, Resource.SelectDevicesDescription, this);

                case DeviceCategory.DVR:
                    var datrach = new DvrRepositoryAdapter(broker, networkAddressValidatorFactory);
                    return new DeviceScanWizard(DeviceCategory.DVR,
                         datrach,
                         Resource.SelectDvrs,
                         Resource.SelectDevicesDescription,
                         this);

                case DeviceCategory.Decoder:
                    var derach = new DecoderRepositoryAdapter(broker, networkAddressValidatorFactory);
                    return new DeviceScanWizard(DeviceCategory.Decoder,
                        derach, Resource.SelectDecoders, Resource.SelectDevicesDescription, this);

                case DeviceCategory.Encoder:
                    // If the target was a concrete encoder type, create line scan, otherwise VRM scan
                    var encoderRach = EncoderRepositoryAdapter.CreateForTarget(target, broker, passwordEnforcement, networkAddressValidatorFactory);
                    // A non-null adapter leads to the plain-list DeviceScanWizard. A null result
                    // falls through to the VRM hierarchy path below.
                    if (encoderRach != null) //Case Line Scan: assigned devices
                    {
                        return new DeviceScanWizard(DeviceCategory.Encoder,
                            encoderRach, Resource.SelectEncoders, Resource.SelectDevicesDescription, this)
                        {
                            ConfigSizeChecker = this.ConfigSizeChecker
                        };
                    }

                    // Case Normal Scan: assigned devices or unassigned devices
                    var vrmRach = new VrmEncoderRepositoryAdapter(target, broker, deviceCategory, userNameProvider, false, passwordEnforcement, networkAddressValidatorFactory);
                    // On this path the encoder wizard gets both ConfigSizeChecker and the general
                    // SoftwareVersionChecker, assigned in the initializer after construction.
                    return new VrmSubdeviceScanWizard(DeviceCategory.Encoder,
                        Resource.AssignEncoders,
                        Resource.AssignDevicesDescription,
                        true, // share configuration allowed
                        vrmRach,
                        this)
                   {
                       ConfigSizeChecker = this.ConfigSizeChecker,
                       SoftwareVersionChecker = SoftwareVersionChecker
                   };

                case DeviceCategory.OnvifEncoder:
                    // This uses the same two-way dispatch as the encoder case, with two
                    // differences. Null is passed instead of passwordEnforcement, both here and in
                    // the VRM fallback below. The fallback adapter also gets true where the
                    // encoder case passes false.
                    var onvifRepresentationAdapter = EncoderRepositoryAdapter.CreateForTarget(target, broker, null, networkAddressValidatorFactory);
                    if (onvifRepresentationAdapter != null)
                    {
                        return new LiveOnlyOnvifEncoderScanWizard(onvifRepresentationAdapter, this)
                        {
                            ConfigSizeChecker = ConfigSizeChecker,
                        };
                    }

                    // Without a plain-list adapter, the ONVIF encoder goes through the
                    // VRM-attached wizard. Neither ConfigSizeChecker nor a software version
                    // checker is assigned to it here.
                    return new VsgAttachedOnvifEncoderScanWizard(
                        new VrmEncoderRepositoryAdapter(target, broker, deviceCategory, userNameProvider, true, null, networkAddressValidatorFactory),
                        this);

                default:
                    // deviceCategory.ToString() gives the enum member name, or the number for an
                    // undefined value, so the message always shows which category was rejected.
                    throw new ArgumentException("unsupported device category: " + deviceCategory.ToString());
            }
        }
    }
}
