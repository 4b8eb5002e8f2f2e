/*
 * Presents a camera reached through a streaming gateway channel as a complete camera. The
 * constructor copies dome, aux-command, preset and audio values from the channel's camera once.
 * Identity, number and display name are read live from that camera. Address, credentials, protocol
 * and connection data come from the channel's gateway, and line number, dual recording and storage
 * limits come from the channel. Dome settings are built only at construction and only for dome
 * cameras, so later dome changes on the source camera are not reflected here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Collections.Generic;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Nvr
{
    internal class StreamingGatewayProxyCamera : VideoSDKCameraDataObject, INamedObject, VideoSDKDomeCamera, IDomeCamera, IConnectionStringProvider, ICamera, INetworkDevice, IStorageSettings, IMappableCamera, ISwitchableStreamingProtocol, ICredentialProperties, IDeviceAuxCommandsProvider, IDeviceWithPredefinedPositions, IDeviceWithAuxCommands
    {
        private readonly StreamingGatewayChannelDataObject vsgChannel;
        private readonly CameraDataObject camera;
        private readonly IDomeSettings domeSettings;

        public StreamingGatewayProxyCamera(StreamingGatewayChannelDataObject vsgChannel)
        {
            this.vsgChannel = vsgChannel;
            this.camera = this.vsgChannel.Camera;

            // The channel's camera must implement both VideoSDKDomeCamera and
            // VideoSDKCameraDataObject, or these casts throw.
            var domeCamera = (VideoSDKDomeCamera)this.camera;
            var videoSdkDataObject = (VideoSDKCameraDataObject)this.camera;

            IsDomeCamera = domeCamera.IsDomeCamera;
            DomePort = domeCamera.DomePort;
            DomeProtocol = domeCamera.DomeProtocol;
            DomeAddress = domeCamera.DomeAddress;
            DomeLeaseTime = domeCamera.DomeLeaseTime;
            AuxCommands = domeCamera.AuxCommands;
            MaxAuxCommands = domeCamera.MaxAuxCommands;
            PredefinedPositions = domeCamera.PredefinedPositions;
            MaxPredefinedPositions = domeCamera.MaxPredefinedPositions;
            AudioDevice = videoSdkDataObject.AudioDevice;

            // For non-dome cameras domeSettings stays null, so DomeSettings returns null. For dome
            // cameras the port is shifted by one, as in the gateway camera: port 4 becomes 5.
            if ( IsDomeCamera )
            {
                this.domeSettings = new DomeSettings(DomePort + 1, DomeAddress, DomeLeaseTime, DomeProtocol, AuxCommands.Covariant<AuxCommandDataObject, IAuxCommand>());
            }
        }

        public bool IsDomeCamera { get; private set; }

        public int DomePort { get; private set; }

        public string DomeProtocol { get; private set; }

        public int DomeAddress { get; private set; }

        public int DomeLeaseTime { get; private set; }

        public ValueCollection<AuxCommandDataObject> AuxCommands { get; private set; }

        /// <summary>
        /// Unlike the other copied values, MaxAuxCommands and MaxPredefinedPositions can be changed
        /// after construction.
        /// </summary>
        public int MaxAuxCommands { get; set; }

        public ValueCollection<PredefinedPositionDataObject> PredefinedPositions { get; private set; }

        public int MaxPredefinedPositions { get; set; }

        public int VideoInputNumber => InputNumber;

        /// <summary>
        /// The gateway must be a VideoSDKConnectable, or this cast throws. ProgId, Type and
        /// ConnectionString all depend on it.
        /// </summary>
        public VideoSDKConnectable ParentDevice => (VideoSDKConnectable)vsgChannel.Gateway;


        public AudioDeviceDataObject AudioDevice { get; private set; }

        public StreamingProtocol DisplayedStreamingProtocol { get; set; }

        #region INetworkDevice implementation

        public string NetworkAddress => vsgChannel.Gateway.NetworkAddress;

        public NetworkCredential Credentials => vsgChannel.Gateway.Credentials;

        /// <summary>
        /// Uses the channel's gateway line number, not the camera's own line, so VideoInputNumber
        /// reports the input on the gateway.
        /// </summary>
        public int InputNumber => vsgChannel.GatewayLineNumber;

        #endregion

        #region ICamera implementation

        public System.Guid ID => camera.Id;

        /// <summary>
        /// Pairs the camera's id with its server id, so the same camera id on two servers gives two
        /// different instance ids.
        /// </summary>
        public InstanceId InstanceId => new InstanceId(camera.Id, camera.ServerId);

        public int Number => camera.Number;

        /// <summary>
        /// Built anew on each read. The first two flags are fixed to true, and the protocol, device
        /// type name, reference-image support and streaming protocol come from the gateway.
        /// </summary>
        public ICameraType Type => new CameraType(true, true, ParentDevice.Protocol, vsgChannel.Gateway.VsdkDeviceTypeName, string.Empty, vsgChannel.Gateway.IsReferenceImageCapable, ParentDevice.StreamingProtocol);

        public bool IsDomeEnabled => IsDomeCamera;

        public bool IsRoiEnabled => false;

        public PanoramicMode PanoramicMode => PanoramicMode.NONE;

        public IDomeSettings DomeSettings => domeSettings;

        public MountingPosition MountingPosition { get; set; }

        public string ProgId => ParentDevice.ProgId;

        public virtual bool IsInstantPlaybackCompatible => true;

        public Ixdalin.Cctv.DeviceApi.DualRecordingEnum EnabledDualRecording => vsgChannel.EnabledDualRecording;

        #endregion

        #region IProxyAttachedCamera implementation

        /// <summary>
        /// Always null: a proxy camera has no proxy-attached camera of its own.
        /// </summary>
        public IProxyAttachedCamera ProxyAttachedCamera => null;

        #endregion

        #region INamedObject implementation

        public string DisplayName
        {
            get { return ((INamedObject)camera).DisplayName; }
            // Setting the name renames the underlying camera, because nothing is stored on the
            // proxy.
            set { ((INamedObject)camera).DisplayName = value; }
        }

        #endregion


        #region IStorageSettings implementation

        public int MinStorageTime => vsgChannel.MinStorageTime;

        public int MaxStorageTime => vsgChannel.MaxStorageTime;

        #endregion

        public string LocalNetworkAddress => vsgChannel.Gateway.LocalNetworkAddress;

        public string LocalProtocol => vsgChannel.Gateway.LocalProtocol;

        public string GetUserName(CredentialRoleEnum role)
        {
            return vsgChannel.Gateway.GetUserName(role);
        }

        public string GetPassword(CredentialRoleEnum role)
        {
            return vsgChannel.Gateway.GetPassword(role);
        }

        public string GetConnectionString(CredentialRoleEnum role)
        {
            return vsgChannel.Gateway.GetConnectionString(role);
        }

        public int NumberOfLiveStreams => 1;

        public string Protocol => vsgChannel.Gateway.Protocol;

        public bool IsITrackingSupported => false;

        public bool IsThermalCamera => false;

        public IEnumerable<ICamera> ThermalOpticalSwitchableCameras => new ICamera[0];

        public bool IsBypassed => false;

        public bool SupportsUDPEncryption => vsgChannel.Gateway.SupportsUDPEncryption;

        public IEnumerable<string> GetDeviceAuxCommandsCollection()
        {
            // An empty sequence is returned when the camera is not an IDeviceAuxCommandsProvider
            // or when it returns null.
            return (camera as IDeviceAuxCommandsProvider)?.GetDeviceAuxCommandsCollection() ?? Enumerable.Empty<string>();
        }

        public IEnumerable<IPredefinedPosition> PredefinedPositionsEnumerable
        {
            get
            {
                // PanoramicMode is always NONE here, so in practice IsDomeCamera alone decides
                // whether presets are listed. A non-dome camera gets a new empty list.
                if ( IsDomeCamera || PanoramicMode != PanoramicMode.NONE )
                {
                    var predefinedPositionListModel = new PredefinedPositionListModel(this);
                    return predefinedPositionListModel.PredefinedPositions;
                }
                return new List<IPredefinedPosition>();
            }
        }

        public Dictionary<int, string> PredefinedPositionsDictionary
        {
            get
            {
                var dictionary = new Dictionary<int, string>();
                IDomeCamera device = this;

                if ( device != null )
                {
                    // Unlike PredefinedPositionsEnumerable, this list model is built for dome and
                    // non-dome cameras alike.
                    var predefinedPositionListModel = new PredefinedPositionListModel(device);

                    foreach ( var predefinedPosition in predefinedPositionListModel.PredefinedPositions )
                    {
                        // Dictionary.Add throws ArgumentException if two presets share a PosNr.
                        dictionary.Add(key: predefinedPosition.PosNr, value: predefinedPosition.PosName);
                    }
                }
                return dictionary;
            }
        }

        public IEnumerable<IAuxCommand> AuxCommandsCollection
        {
            get
            {
                IDomeCamera device = this;
                if ( device != null )
                {
                    // The aux command list model is built from this proxy, so it sees the
                    // AuxCommands copied in the constructor.
                    var auxCommandListModel = new AuxCommandListModel(device);
                    return auxCommandListModel.AuxCommands;
                }
                return Enumerable.Empty<IAuxCommand>();
            }
        }

        public Dictionary<int, string> AuxCommandsDictionary
        {
            get
            {
                var dictionary = new Dictionary<int, string>();
                foreach ( var item in AuxCommandsCollection )
                {
                    // Two commands with the same Number make Dictionary.Add throw
                    // ArgumentException.
                    dictionary.Add(key: item.Number, value: item.Name);
                }
                return dictionary;
            }
        }

        /// <summary>
        /// Comes from the gateway through ParentDevice, so every channel on one gateway shares the
        /// same connection string.
        /// </summary>
        public string ConnectionString => ParentDevice.ConnectionString;
    }
}
