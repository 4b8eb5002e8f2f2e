/*
 * Builds and commits the edit dialogs for encoders that sit behind a streaming gateway, both when
 * adding a new encoder and when editing an existing one. Each dialog view model is created through
 * CreateViewModel, which fills the device type list and per-type default configurations from the
 * VCS device factory. Property changes on the view model drive the rest: a successful ping starts
 * an asynchronous capabilities read, and picking a device type swaps in that type's default or
 * retrieved capabilities. On commit, the view model's capabilities are turned into an encoder data
 * object, its cameras get gateway channels and free gateway line numbers, and the encoder gets a
 * gateway encoder number if it has none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Net;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using VsgDeviceFactory = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.VsgDeviceFactory;
using Ixdalin.Vms.Frontend.ConfigClient.UiStrings;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RepositoryAdapter
{
    /// <summary>
    /// Adapter between the object repository's gateway encoder objects and the dialog view model
    /// used to add or edit them.
    /// </summary>
    public class VcsEncoderRepositoryAdapter : EncoderRepositoryAdapter
    {
        /// <summary>
        /// Shared by all instances; logs each commit, capabilities retrieval and device type
        /// decision.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VcsEncoderRepositoryAdapter));

        /// <summary>
        /// Reads device capabilities asynchronously once the ping succeeds; when it is non-null,
        /// the device type list also gets the AutoDetect entry at its top.
        /// </summary>
        private readonly ICapabilitiesReader capabilitiesReader;
        /// <summary>
        /// This Factory is needed by the password qualifier
        /// </summary>
        private readonly IRcppClientConnectorFactory emptyPasswordCheckerFactory;
        /// <summary>
        /// Kept here as well as passed to the base so that view models and the device type list can
        /// use it.
        /// </summary>
        private readonly VideoApiWrapper videoApi;
        /// <summary>
        /// Passed to EncoderCapabilities.CopyFrom when an edited encoder's capabilities are
        /// rebuilt.
        /// </summary>
        private readonly ICapabilitiesDefaultDataProvider capabilitiesDefaultDataProvider;

        public VcsEncoderRepositoryAdapter(IObjectBroker broker, INetworkAddressValidator addressValidator, ICallbackDeviceStatePinger statePinger, ICapabilitiesReader capabilitiesReader,
            IRcppClientConnectorFactory emptyPasswordCheckerFactory, VideoApiWrapper videoApi, ICapabilitiesDefaultDataProvider capabilitiesDefaultDataProvider)
            :
                base(broker, addressValidator, statePinger, videoApi)
        {
            this.capabilitiesReader = capabilitiesReader;
            this.emptyPasswordCheckerFactory = emptyPasswordCheckerFactory;
            this.videoApi = videoApi;
            this.capabilitiesDefaultDataProvider = capabilitiesDefaultDataProvider;
        }

        /// <summary>
        /// Builds a view model for adding a new encoder to the given gateway; the encoder itself is
        /// only created when the dialog commits.
        /// </summary>
        public override IViewModel CreateViewModelForAddToStreamingGateway(StreamingGatewayDataObject streamingGatewayDataObject, LiveConnectModeEnum vsgProtocol)
        {
            if (streamingGatewayDataObject == null)
            {
                throw new ArgumentNullException("streamingGatewayDataObject");
            }
            
            bool hasPasswordUIRestrictions;
            // The default user name is looked up for the BVIP prog id; the out flag says whether
            // password UI restrictions apply, and when they do the user name is not made editable.
            string userName = DefaultUserNameProvider.GetDefaultUserName(string.Empty, VideoApiWrapper.ProgIdBvip, out hasPasswordUIRestrictions);

            // Add mode passes no existing encoder, so the device type starts at AutoDetect and no
            // stored capabilities are loaded.
            var viewModel = CreateViewModel(EditMode.Add, true, AddressValidator, StatePinger, videoApi, !hasPasswordUIRestrictions, streamingGatewayDataObject, null);
            viewModel.UserName = userName;
            // New encoders start on the RCP+ port with the standard HTTPS port and RTSP streaming;
            // the user can change these before committing.
            viewModel.Port = PortConstants.RcpPlusPort;
            viewModel.HttpsPort = PortConstants.HttpsPort;
            viewModel.StreamingProtocol = StreamingProtocol.Rtsp;
            // The lambdas capture this view model and gateway, so each dialog keeps its own
            // handlers and commits into the gateway it was opened for.
            viewModel.PropertyChanged += (sender, eventArgs) => OnViewModelPropertyChanged(viewModel, eventArgs);
            viewModel.OnCommit += () => DoGuarded(() => OnCommitForAdd(viewModel, streamingGatewayDataObject), viewModel);

            return viewModel;
        }

        /// <summary>
        /// Creates the encoder from the dialog's values and adds it to the gateway after its
        /// cameras and the encoder are numbered.
        /// </summary>
        private static void OnCommitForAdd(EditVcsEncoderViewModel viewModel, StreamingGatewayDataObject streamingGatewayDataObject)
        {
            Logger.InfoFormat("OnCommit for Add BvipEncoder {0}", viewModel.NetworkAddress);
            var deviceUrl = new DeviceUrl { NetworkAddress = viewModel.FullNetworkAddress, UserName = viewModel.UserName, Password = viewModel.Password };
            string name = viewModel.DisplayName;
            GenericCapabilities genericCapabilities;
            // Capabilities read from the device are used only when the chosen type is Unknown or
            // AutoDetect and a read has actually succeeded; otherwise the view model's
            // capabilities are stamped with the chosen type's hardware and variant ids.
            if ((UnknownDevice.Descriptor == (DeviceDescriptor) viewModel.DeviceType || DeviceTypeListItem.AutoDetect.Value.Equals(viewModel.DeviceType)) && viewModel.BvipCapabilitiesRetrieved != null)
            {
                genericCapabilities = viewModel.BvipCapabilitiesRetrieved;
            }
            else
            {
                var vcsDeviceDescriptor = (DeviceDescriptor) viewModel.DeviceType;
                genericCapabilities = viewModel.GetBvipCapabilities;
                genericCapabilities.HardwareId = vcsDeviceDescriptor.HardwareType;
                genericCapabilities.VariantId = vcsDeviceDescriptor.VariantId;
                // Set only on this branch; capabilities taken from the device keep whatever codec
                // data they carry.
                genericCapabilities.DoNotNeedCodecs = true;

                bool hasAudio = vcsDeviceDescriptor.HasAudio;
                // A descriptor that says the device has audio wins over a configuration with no
                // audio inputs: for example a "with audio" type whose config lists 0 inputs is
                // committed with 1.
                if (genericCapabilities.NumberOfAudioInputs == 0 && hasAudio)
                {
                    Logger.InfoFormat("Ambiguous VcsDeviceConfiguration and DeviceDescriptor for HardwareId: {0}. Assuming 'WithAudio'.",
                        genericCapabilities.HardwareId);
                    genericCapabilities.NumberOfAudioInputs = 1;
                }
            }

            // Only the video inputs the user selected become cameras on the new encoder; a null
            // result means no encoder could be built from these capabilities and is only logged.
            var bvipEncoder = VsgDeviceFactory.CreateBvipEncoderByVideoInputs(genericCapabilities, name, deviceUrl, viewModel.StreamingProtocol, viewModel.UsedVideoInputs);
            
            if (bvipEncoder != null)
            {
                var vcsEncoder = bvipEncoder as VcsEncoderDeviceDataObject;
                if (vcsEncoder != null)
                {
                    // The connection security choices live on the VCS-specific data object, so
                    // they are copied only when the created encoder is of that type.
                    vcsEncoder.SecureConnection = viewModel.SecureConnection;
                    vcsEncoder.CheckAuthenticity = viewModel.CheckAuthenticity;
                }

                // Numbering happens before AddEncoder, so a VsgLineNumberException thrown for a
                // full gateway leaves the gateway without the new encoder.
                UpdateVsgLineNumbers(streamingGatewayDataObject, vcsEncoder, vcsEncoder.Cameras);
                streamingGatewayDataObject.AddEncoder(bvipEncoder);
            }
            else
            {
                Logger.ErrorFormat("cannot create encoder for {0} audio {1} variantid {2}", viewModel.NetworkAddress, genericCapabilities.NumberOfAudioInputs > 0,
                    genericCapabilities.VariantId);
            }
        }

        /// <summary>
        /// Gives each passed camera that has a gateway channel the next free gateway line number,
        /// then gives the encoder a gateway encoder number if it has none yet; throws
        /// VsgLineNumberException when the gateway cannot supply enough numbers.
        /// </summary>
        private static void UpdateVsgLineNumbers(StreamingGatewayDataObject streamingGatewayDataObject, EncoderDeviceDataObject encoderDevice, IEnumerable<CameraDataObject> cameraWithoutChannel)
        {
            IList<int> lineNumbers;
            // Free numbers are requested for every passed camera, including any without a channel,
            // so the request can fail even when fewer numbers would be used.
            if (streamingGatewayDataObject.TryGetGatewayLineNumbers(cameraWithoutChannel.Count(), out lineNumbers))
            {
                foreach (var camera in cameraWithoutChannel)
                {
                    var cameraChannel = camera.StreamingGatewayChannel;
                    if (cameraChannel != null)
                    {
                        // Numbers are used in list order: with free numbers 4, 6, 9 and three
                        // channelled cameras, the cameras get 4, 6 and 9 in enumeration order.
                        cameraChannel.GatewayLineNumber = lineNumbers[0];
                        lineNumbers.RemoveAt(0); // line number is not used anymore .. use the next one
                    }
                }
            }
            else
            {
                // no free line number ..
                throw new VsgLineNumberException(streamingGatewayDataObject.NumberOfLines, "Cameras");
            }

            // A non-zero id means the encoder was already numbered on this gateway, so it keeps
            // that id.
            if (encoderDevice.VsgEncoderId != 0)
                return;

            int encoderNumber;
            if (streamingGatewayDataObject.TryGetGatewayEncoderNumber(out encoderNumber))
                encoderDevice.VsgEncoderId = encoderNumber;
            else // no free line number ..
                throw new VsgLineNumberException(streamingGatewayDataObject.NumberOfLines, "Encoders");
        }

        /// <summary>
        /// Builds a view model pre-filled from an existing gateway encoder; the object must be a
        /// VcsEncoderDeviceDataObject whose parent is a StreamingGatewayDataObject, or the casts
        /// throw.
        /// </summary>
        public IViewModel CreateViewModelForEdit(EncoderDeviceDataObject encoderDeviceDataObject)
        {
            if (encoderDeviceDataObject == null)
            {
                throw new ArgumentNullException("encoderDeviceDataObject");
            }
            var streamingGateway = (StreamingGatewayDataObject) encoderDeviceDataObject.Parent;
            var vcsEncoder = (VcsEncoderDeviceDataObject) encoderDeviceDataObject;
            // The composite validator gets the gateway so the encoder's address is checked in the
            // gateway's context; the user name is not editable when editing.
            var viewModel = CreateViewModel(EditMode.Edit, true, new NetworkAddressValidatorForComposite(AddressValidator, streamingGateway), StatePinger, videoApi, false, streamingGateway, vcsEncoder);
            
            // The default port for parsing the stored address depends on the connection type:
            // HTTPS for secure connections, RCP+ otherwise.
            int defaultPort = vcsEncoder.SecureConnection ? PortConstants.HttpsPort : PortConstants.RcpPlusPort;
            FullNetworkAddress fullNetworkAddress = FullNetworkAddress.Parse(vcsEncoder.NetworkAddress, defaultPort);

			//init fields
            viewModel.DisplayName = vcsEncoder.DisplayName;
            viewModel.NetworkAddress = fullNetworkAddress.Host;
            viewModel.Port = fullNetworkAddress.Port;
            // With a secure connection the parsed port is the HTTPS port; otherwise the HTTPS
            // field falls back to the standard HTTPS port.
            viewModel.HttpsPort = vcsEncoder.SecureConnection ? fullNetworkAddress.Port : PortConstants.HttpsPort;
            viewModel.UserName = vcsEncoder.UserName;
            viewModel.Password = vcsEncoder.Password;
            // PasswordOrg keeps the stored password next to the editable one in the view model.
            viewModel.PasswordOrg = vcsEncoder.Password;
            viewModel.SecureConnection = vcsEncoder.SecureConnection;
            viewModel.CheckAuthenticity = vcsEncoder.CheckAuthenticity;
            viewModel.SupportsHttps = !vcsEncoder.OnlySupportsRcpp;
            // The port can only be edited when the encoder uses a secure connection and is not
            // limited to RCP+.
            viewModel.PortEditable = vcsEncoder.SecureConnection && !vcsEncoder.OnlySupportsRcpp;
            viewModel.InitializeUsedGatewayChannelsInfoProperty(streamingGateway, encoderDeviceDataObject);
            viewModel.InitializeUseVideoInputProperties(streamingGateway, encoderDeviceDataObject, true);

            // Only the first gateway channel is read for the streaming protocol; with no channel
            // the view model keeps its own default.
            var channel = vcsEncoder.EncoderStreamingGatewayChannels().FirstOrDefault();
            if (channel != null)
            {
                viewModel.StreamingProtocol = channel.StreamingProtocol;
            }

            viewModel.PropertyChanged += (sender, eventArgs) => OnViewModelPropertyChanged(viewModel, eventArgs);
            viewModel.OnCommit += () => DoGuarded(() => OnCommitForEdit(viewModel, vcsEncoder, streamingGateway), viewModel);

            return viewModel;
        }

        /// <summary>
        /// Writes the edited values back into the existing encoder, updates its channels and
        /// numbers cameras that gained a channel.
        /// </summary>
        private void OnCommitForEdit(EditVcsEncoderViewModel viewModel, VcsEncoderDeviceDataObject vcsEncoder, StreamingGatewayDataObject streamingGatewayDataObject)
        {
            Logger.InfoFormat("OnCommit for Edit BvipEncoder {0}", viewModel.NetworkAddress);
            // The type's hardware id is set on the view model's capabilities; unlike the add path,
            // the variant id is left unchanged here.
            GenericCapabilities genericCapabilities = viewModel.GetBvipCapabilities;
            var vcsDeviceDescriptor = (DeviceDescriptor)viewModel.DeviceType;
            genericCapabilities.HardwareId = vcsDeviceDescriptor.HardwareType;

            bool hasAudio = vcsDeviceDescriptor.HasAudio;
            if (genericCapabilities.NumberOfAudioInputs == 0 && hasAudio)
            {
                Logger.InfoFormat("Ambiguous VcsDeviceConfiguration and DeviceDescriptor for HardwareId: {0}. Assuming 'WithAudio'.",
                    genericCapabilities.HardwareId);
                genericCapabilities.NumberOfAudioInputs = 1;
            }
            // Family and CTN come from the stored encoder, not from the dialog.
            genericCapabilities.DeviceFamily = EncoderFamilyNameProvider.GetEncoderFamily(vcsEncoder.EncoderFamily);
            genericCapabilities.Ctn = vcsEncoder.FriendlyName;
            // Capabilities built from the encoder's current state are overlaid with the edited
            // generic capabilities and the selected inputs before being applied.
            var vcsEncoderCapabilities = CreateEncoderCapabilities(vcsEncoder);
            vcsEncoderCapabilities.CopyFrom(genericCapabilities, capabilitiesDefaultDataProvider);
            vcsEncoderCapabilities.VideoInputNumbers = viewModel.UsedVideoInputs.ToArray<int>();

            VsgDeviceFactory.ChangeBvipEncoder(vcsEncoder, viewModel.DisplayName, viewModel.FullNetworkAddress, viewModel.UserName,
                viewModel.Password, vcsEncoderCapabilities);

            vcsEncoder.SecureConnection = viewModel.SecureConnection;
            vcsEncoder.CheckAuthenticity = viewModel.CheckAuthenticity;

            // The last ping result becomes the encoder's authentication state; any state other
            // than Ok, Locked or NeedsInitialPassword becomes NotChecked.
            switch (viewModel.PingState)
            {
                case PingState.Ok:
                    vcsEncoder.CanAuthenticate = AuthenticationState.Success;
                    break;
                case PingState.Locked:
                    vcsEncoder.CanAuthenticate = AuthenticationState.Locked;
                    break;
                case PingState.NeedsInitialPassword:
                    vcsEncoder.CanAuthenticate = AuthenticationState.NeedsInitialPassword;
                    break;
                default:
                    vcsEncoder.CanAuthenticate = AuthenticationState.NotChecked;
                    break;
            }

            // Channels kept for the selected inputs take the newly chosen streaming protocol.
            var channelsForUpdate = GetChannelsForUpdate(viewModel.UsedVideoInputs, vcsEncoder);
            foreach (StreamingGatewayChannelDataObject channel in channelsForUpdate)
            {
                channel.StreamingProtocol = viewModel.StreamingProtocol;
            }
            // Cameras on newly selected inputs get channels in gateway mode with the protocol's
            // multicast default, and then line numbers from UpdateVsgLineNumbers.
            var cameraWithoutChannel = GetCamerasWithoutChannel(viewModel.UsedVideoInputs, vcsEncoder);
            VsgDeviceFactory.CreateChannelsAndAssignCameras(LiveConnectModeEnum.Vsg, cameraWithoutChannel, viewModel.StreamingProtocol, StreamingProtocolDefaults.GetMulticastDefaultForProtocol(viewModel.StreamingProtocol), 0, null);

            UpdateVsgLineNumbers(streamingGatewayDataObject, vcsEncoder, cameraWithoutChannel);
        }

        /// <summary>
        /// Builds the view model shared by add and edit, with the device type list, the selected
        /// device type and, when editing, the encoder's stored capabilities.
        /// </summary>
        private EditVcsEncoderViewModel CreateViewModel(EditMode editMode, bool showPort, INetworkAddressValidator networkAddressValidator,
            ICallbackDeviceStatePinger statePinger, VideoApiWrapper videoApiWrapper, bool userNameEditable, StreamingGatewayDataObject streamingGateway, VcsEncoderDeviceDataObject vcsEncoder)
        {
            DeviceDescriptor currentDeviceDescriptor;
            bool isKnown;
            Dictionary<DeviceDescriptor, VcsDeviceConfiguration> vcsDeviceConfigDict;
            IEnumerable<DeviceTypeListItem> deviceTypeList = CreateEncoderTypeList(videoApiWrapper, capabilitiesReader, vcsEncoder, out isKnown, out currentDeviceDescriptor, out vcsDeviceConfigDict);
            // Counts the cameras that already hold a gateway channel; a new encoder has none.
            int numberOfVideoConnections = vcsEncoder != null ? vcsEncoder.Cameras.Count(cam => cam.StreamingGatewayChannel != null) : 0;
            // The negated isKnown is passed along, so an encoder whose stored type is not an
            // accepted listed type is flagged to the view model.
            var editVcsEncoderViewModel = new EditVcsEncoderViewModel(editMode, DeviceCategory.Encoder, DeviceSubCategory.BvipEncoder, showPort, networkAddressValidator, statePinger, deviceTypeList, !isKnown, userNameEditable, streamingGateway.VacantGatewayLineNumbers, numberOfVideoConnections, emptyPasswordCheckerFactory);
            editVcsEncoderViewModel.DeviceType = currentDeviceDescriptor;
            
            if (vcsEncoder != null)
            {
                var existingCapabilities = CreateEncoderCapabilities(vcsEncoder);
                var genericCapabilities = CreateGenericCapabilities(vcsEncoder, existingCapabilities, VideoApiWrapper.ProgIdBvip);
                // The last argument tells the view model whether the stored type was replaced by
                // the Unknown descriptor.
                editVcsEncoderViewModel.SetBvipCapabilitiesForEdit(existingCapabilities, genericCapabilities, false, currentDeviceDescriptor == UnknownDevice.Descriptor);
            }

            // The per-type default configurations are stored on the view model so a device type
            // change can look them up later.
            editVcsEncoderViewModel.VcsDeviceConfigurations = vcsDeviceConfigDict;
            
            return editVcsEncoderViewModel;
        }

        /// <summary>
        /// Builds generic capabilities from a device type's default configuration, for use when the
        /// user picks a type from the list.
        /// </summary>
        private static GenericCapabilities CreateGenericCapabilities(VcsDeviceConfiguration vcsDeviceConfiguration, DeviceDescriptor deviceDescriptor, string progIdBvip)
        {
            var genericCapabilities = new GenericCapabilities
                                          {
                                              HasEncoderCapabilities = true,
                                              HardwareId = deviceDescriptor.HardwareType,
                                              NumberOfStreams = vcsDeviceConfiguration.NumberOfStreams,
                                              IsDome = vcsDeviceConfiguration.IsDome,
                                              NumberOfVideoInputs = vcsDeviceConfiguration.NumberOfVideoInputs,
                                              NumberOfAlarmInputs = vcsDeviceConfiguration.NumberOfAlarmInputs,
                                              NumberOfRelays = vcsDeviceConfiguration.NumberOfRelays,
                                              NumberOfSerialPorts = vcsDeviceConfiguration.NumberOfSerialPorts,
                                              NumberOfAudioInputs = vcsDeviceConfiguration.NumberOfAudioInputs,
                                              ProgId = progIdBvip
                                          };

            // Same rule as on commit: a descriptor with audio over a configuration with 0 audio
            // inputs yields 1 audio input.
            if (deviceDescriptor.HasAudio && vcsDeviceConfiguration.NumberOfAudioInputs == 0)
            {
                Logger.InfoFormat("Ambiguous default-VcsDeviceConfiguration and DeviceDescriptor for HardwareId: {0}. Assuming 'WithAudio'.",
                    genericCapabilities.HardwareId);
                genericCapabilities.NumberOfAudioInputs = 1;
            }

            return genericCapabilities;
        }

        /// <summary>
        /// Builds generic capabilities from an existing encoder for the edit dialog; the stream
        /// count is taken from the encoder object, the other counts from its capabilities.
        /// </summary>
        private static GenericCapabilities CreateGenericCapabilities(EncoderDeviceDataObject encoder, EncoderCapabilities encoderCapabilities, string progIdBvip)
        {
            var genericCapabilities = new GenericCapabilities
            {
                HasEncoderCapabilities = true,
                NumberOfStreams = encoder.NumEncoderStreams,
                HardwareId = encoderCapabilities.HardwareId,
                VariantId = encoderCapabilities.VariantId,
                IsDome = encoderCapabilities.IsDome,
                NumberOfVideoInputs = encoderCapabilities.NumberOfVideoInputs,
                NumberOfAlarmInputs = encoderCapabilities.NumberOfAlarmInputs,
                NumberOfRelays = encoderCapabilities.NumberOfRelays,
                NumberOfSerialPorts = encoderCapabilities.NumberOfSerialPorts,
                NumberOfAudioInputs = encoderCapabilities.NumberOfAudioInputs,
                ProgId = progIdBvip,
                VideoJetConnectIpAddress = encoderCapabilities.VideoJetConnectIpAddress
            };
            return genericCapabilities;
        }

        /// <summary>
        /// Gathers an encoder's current cameras, inputs, relays, audio devices, serial ports and
        /// platform data into an EncoderCapabilities object.
        /// </summary>
        private static EncoderCapabilities CreateEncoderCapabilities(VcsEncoderDeviceDataObject vcsEncoder)
        {
            // Input numbers are taken from the encoder's cameras, so they reflect the inputs
            // currently in use.
            IEnumerable<int> cameraNumbers = vcsEncoder.Cameras.Cast<ICamera>().Select(camera => camera.InputNumber);
            // The encoder is looked up again by id in the current repository; its VrmDeviceId is
            // passed next to the one on the object given here, and Guid.Empty is used when the
            // lookup finds nothing.
            VcsEncoderDeviceDataObject realVcsEncoder = ObjectRepositoryAccess.Current.GetObjectById<VcsEncoderDeviceDataObject>(vcsEncoder.DataObjectId);

            // The audio flag is true whenever at least one audio device exists; the last argument
            // records whether the encoder sits under a streaming gateway.
            return new EncoderCapabilities(vcsEncoder.DeviceType, vcsEncoder.FriendlyName, cameraNumbers, vcsEncoder.Inputs.Count, vcsEncoder.Relays.Count,
                                           vcsEncoder.AudioDevices.Count, vcsEncoder.SerialPorts.Count, vcsEncoder.AudioDevices.Count > 0, vcsEncoder.IsDomeCamera, EncoderFamilyNameProvider.GetEncoderFamily(vcsEncoder.EncoderFamily),
                                           vcsEncoder.Platform, vcsEncoder.EncoderPlatform, genericDevicePlatform => EncoderPlatformNameProvider.PlatformName(genericDevicePlatform), vcsEncoder.SupportedCodecs.Any(b => (decimal) b.Codec2 == (decimal)CodecType.JpegIfIncapsulatedInMotionJpeg),
                                           vcsEncoder.PanoramicMode, vcsEncoder.DualRecordingCapability, vcsEncoder.ProductId, vcsEncoder.VariantId, vcsEncoder.BicomId, vcsEncoder.UsesH265,
                                           vcsEncoder.SpeakerAddress, realVcsEncoder == null ? Guid.Empty : realVcsEncoder.VrmDeviceId, vcsEncoder.VrmDeviceId, vcsEncoder.Parent is OperatingVrmDataObject, vcsEncoder.SupportsUDPEncryption, vcsEncoder.Parent is StreamingGatewayDataObject);
        }

        /// <summary>
        /// Reacts to view model changes: a successful ping starts a capabilities read, and a new
        /// device type replaces the shown capabilities; every other property is only logged.
        /// </summary>
        private void OnViewModelPropertyChanged(EditVcsEncoderViewModel viewModel, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PingState" && viewModel.PingState == Model.PingState.Ok)
            {
                Logger.InfoFormat("PingState.Ok => Retrieving DeviceCapabilities for {0} (BvipDevice)", viewModel.NetworkAddress);
                // The read runs asynchronously with an empty third connection argument; its result
                // comes back through OnRetrievedCapabilites.
                capabilitiesReader.RetrieveDeviceDataAsynchronously(new ConnectionArg(viewModel.GetConnectionData().Protocol, viewModel.GetConnectionData().IpAddress, string.Empty), (result, capabilities) => OnRetrievedCapabilites(viewModel, result, capabilities));
            }
            else if (e.PropertyName == "DeviceType")
            {
                var vcsDeviceDescriptor = (DeviceDescriptor) viewModel.DeviceType;
                bool deviceTypeEditable = viewModel.DeviceTypeEditable;
                Logger.InfoFormat("Current DeviceDescriptor: HardwareType: {0}/HasAudio: {1}", vcsDeviceDescriptor.HardwareType, vcsDeviceDescriptor.HasAudio);
                // When the type is not editable, the type change is only logged and the
                // capabilities stay as set.
                if (deviceTypeEditable)
                {
                    VcsDeviceConfiguration deviceConfiguration;
                    // A listed type with a stored default configuration gets its factory type name
                    // and that configuration's capabilities.
                    if (viewModel.VcsDeviceConfigurations.TryGetValue(vcsDeviceDescriptor, out deviceConfiguration))
                    {
                        bool isKnown;
                        string deviceTypeName = VcsDeviceFactory.Instance.GetDeviceType(vcsDeviceDescriptor.HardwareType, vcsDeviceDescriptor.HasAudio, vcsDeviceDescriptor.VariantId, out isKnown);
                        viewModel.DeviceTypeProperty.Value = deviceTypeName;
                        var currentCapabilities = CreateGenericCapabilities(deviceConfiguration, vcsDeviceDescriptor, VideoApiWrapper.ProgIdBvip);
                        viewModel.SetBvipCapabilities(currentCapabilities, false, false);
                    }
                    else if ((vcsDeviceDescriptor == (DeviceDescriptor) DeviceTypeListItem.AutoDetect.Value) || (vcsDeviceDescriptor == UnknownDevice.Descriptor))
                    {
                        // For AutoDetect or Unknown, capabilities read from the device are used if
                        // present; otherwise the name is cleared and default capabilities are set.
                        if (viewModel.BvipCapabilitiesRetrieved != null)
                        {
                            viewModel.DeviceTypeProperty.Value = viewModel.BvipCapabilitiesRetrieved.Ctn ?? string.Empty;
                            viewModel.SetBvipCapabilities(viewModel.BvipCapabilitiesRetrieved, true, true);
                        }
                        else
                        {
                            viewModel.DeviceTypeProperty.Value = string.Empty;
                            viewModel.SetBvipCapabilities(EditVcsEncoderViewModel.CreateDefaultCapabilities(), false, false);
                        }
                    }
                }
            }
            else
            {
                Logger.DebugFormat("PropName: {0} (ignored)", e.PropertyName);
            }
        }

        /// <summary>
        /// Handles a finished capabilities read on the UI thread: on success it picks the matching
        /// type entry, sets the discovered name and capabilities, and in every case posts a status
        /// message.
        /// </summary>
        private static void OnRetrievedCapabilites(EditVcsEncoderViewModel viewModel, RetrieveResult result, GenericCapabilities retrievedCapabilities)
        {
            viewModel.InvokeUiAction(() =>
            {
                Logger.InfoFormat("NetworkAddress: {0} - RetrieveResult: {1}", viewModel.NetworkAddress, result);
                Message message = null;
                if (result == RetrieveResult.Success)
                {
                    Logger.InfoFormat("{0}", retrievedCapabilities.DebugInfo());
                    DeviceDescriptor discoveredDeviceDescriptor = DeviceDescriptor.FromCapabilities(retrievedCapabilities);
                    bool isKnown;
                    string discoveredDeviceType = VcsDeviceFactory.Instance.GetDeviceType(discoveredDeviceDescriptor.HardwareType, discoveredDeviceDescriptor.HasAudio, discoveredDeviceDescriptor.VariantId, out isKnown);
                    Logger.InfoFormat("isKnown={0}/ctn={1}", isKnown, discoveredDeviceType);
                    // A hardware type the factory does not know is mapped to the Unknown
                    // descriptor before searching the type list.
                    DeviceDescriptor deviceType = isKnown ? discoveredDeviceDescriptor : UnknownDevice.Descriptor;
                    DeviceTypeListItem item = viewModel.DeviceTypeList.Cast<DeviceTypeListItem>().FirstOrDefault(listItem => listItem.Value.Equals(deviceType));
                    // The type stays editable when the device is unknown or its type has no entry
                    // in the list; then the selection falls back to AutoDetect.
                    bool deviceTypeEditable = item == null || !isKnown;
                    viewModel.DeviceTypeEditable = deviceTypeEditable;
                    viewModel.DeviceType = item != null ? item.Value : DeviceTypeListItem.AutoDetect.Value;
                    // Shown name: the device's CTN when present, else the factory type name for a
                    // known type, else that name plus the hardware id, for example "Name (42)" for
                    // hardware id 42.
                    viewModel.DeviceTypeProperty.SetDiscoveredValue(!string.IsNullOrEmpty(retrievedCapabilities.Ctn) ? retrievedCapabilities.Ctn : isKnown ? discoveredDeviceType : (discoveredDeviceType + " (" + retrievedCapabilities.HardwareId.ToString(CultureInfo.InvariantCulture) + ")"));
                    viewModel.BvipCapabilitiesRetrieved = retrievedCapabilities;
                    // The capabilities stay editable if the type is editable or the device only
                    // reported its hardware id.
                    viewModel.SetBvipCapabilities(retrievedCapabilities, true, deviceTypeEditable || retrievedCapabilities.OnlyHardwareIdAvailable);
                    viewModel.SupportsHttps = retrievedCapabilities.SupportsHttps;
                    // A type that is known but missing from the list means it was filtered out as
                    // unaccepted, which is reported as a warning.
                    if (isKnown && item == null)
                    {
                        message = new Message(string.Format(Resource.MessageErrorWrongDeviceTypeRetrieved, discoveredDeviceType), MessageLevel.Warning);
                    }
                    else if (retrievedCapabilities.OnlyHardwareIdAvailable)
                    {
                        message = new Message(Resource.MessagePartlyRetrievedDeviceCapabilities, MessageLevel.Attention);
                    }
                    else
                    {
                        message = new Message(Resource.MessageSuccessfullyRetrievedDeviceCapabilities, MessageLevel.Info);
                    }
                }
                else if (result == RetrieveResult.NotSupported)
                {
                    message = new Message(Resource.MessageErrorRetrievingDeviceCapabilitiesNotSupported, MessageLevel.Info);
                }
                else
                {
                    message = new Message(Resource.MessageErrorRetrievingDeviceCapabilities, MessageLevel.Info);
                }

                viewModel.UpdateMessage(message);
            });
        }

        /// <summary>
        /// Builds the sorted device type list and the default configuration for each listed type,
        /// and chooses the descriptor the dialog starts with.
        /// </summary>
        private static IEnumerable<DeviceTypeListItem> CreateEncoderTypeList(VideoApiWrapper videoApi, ICapabilitiesReader capabilitiesReader, VcsEncoderDeviceDataObject vcsEncoder, out bool isKnown, out DeviceDescriptor currentDeviceDescriptor, out Dictionary<DeviceDescriptor, VcsDeviceConfiguration> defaultVcsDeviceConfigDict)
        {
            isKnown = false;

            var itemList = new List<DeviceTypeListItem>();
            var onlyAcceptedBackends = new List<DeviceDescriptor>();
            defaultVcsDeviceConfigDict = new Dictionary<DeviceDescriptor, VcsDeviceConfiguration>();
            var listedDeviceTypes = VcsDeviceFactory.Instance.ListedEncoderTypesList.ToList();
            foreach (DeviceDescriptor vcsDeviceDescriptor in listedDeviceTypes)
            {
                // Every listed type gets a default configuration, including Unknown and types the
                // video API does not accept, even though those are not shown in the list.
                defaultVcsDeviceConfigDict[vcsDeviceDescriptor] = VcsDeviceFactory.Instance.GetDefaultVcsEncoderConfiguration(vcsDeviceDescriptor);
                var typeListItem = DeviceTypeListItem.CreateFrom(vcsDeviceDescriptor);
                bool accepted = videoApi.AcceptHardwareId(vcsDeviceDescriptor.HardwareType);
                if ((vcsDeviceDescriptor != UnknownDevice.Descriptor) && accepted)
                {
                    onlyAcceptedBackends.Add(vcsDeviceDescriptor);
                    itemList.Add(typeListItem);
                }
            }
            // Sorting is by display text, ignoring case; AutoDetect is inserted afterwards so it
            // stays first.
            itemList = itemList.OrderBy(deviceTypeListItem => deviceTypeListItem.DisplayText, StringComparer.OrdinalIgnoreCase).ToList();
            if (capabilitiesReader != null)
            {
                itemList.Insert(0, DeviceTypeListItem.AutoDetect);
            }

            if (vcsEncoder != null)
            {
                // The stored type is rebuilt from the encoder's hardware type, audio flag and
                // variant id; only an accepted listed type counts as known.
                currentDeviceDescriptor = new DeviceDescriptor(vcsEncoder.DeviceType, vcsEncoder.HasAudio, vcsEncoder.VariantId);
                if (!onlyAcceptedBackends.Contains(currentDeviceDescriptor))
                {
                    // if not in list then mimic the newly discovered device
                    if (!listedDeviceTypes.Contains(currentDeviceDescriptor))
                    {
                        Logger.InfoFormat("Completely unknown, but existing Encoder Type: {0} (will be treated as Unknown)", currentDeviceDescriptor.HardwareType);
                    }
                    else
                    {
                        Logger.InfoFormat("Unaccepted, but existing Encoder Type: {0} (will be treated as Unknown)", currentDeviceDescriptor.HardwareType);
                    }
                    // An unaccepted or unlisted stored type is shown as Unknown, and the Unknown
                    // entry is added at the end of the sorted list.
                    currentDeviceDescriptor = UnknownDevice.Descriptor;
                    itemList.Add(DeviceTypeListItem.CreateFrom(currentDeviceDescriptor));
                }
                else
                {
                    isKnown = true;
                }
            }
            else // add encoder
            {
                // A new encoder starts at AutoDetect and isKnown stays false.
                currentDeviceDescriptor = (DeviceDescriptor) DeviceTypeListItem.AutoDetect.Value;
            }
            Logger.InfoFormat("Current Device Descriptor: {0} (HardwareType={1}/HasAudio={2}) isKnown={3}", currentDeviceDescriptor, currentDeviceDescriptor.HardwareType, currentDeviceDescriptor.HasAudio, isKnown);
            
            return itemList;
        }
    }
}
