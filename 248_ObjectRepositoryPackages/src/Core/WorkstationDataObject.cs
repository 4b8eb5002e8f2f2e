/*
 * Persisted workstation device holding its network address, live-stream and protocol preferences,
 * allowed streaming gateways, keyboard and startup script, all in the DataObject value store. New
 * instances start with stream value 2 for both live-stream members and HTTPS as the camera
 * protocol. IsLocal compares the stored address with the local addresses read once at type load.
 * ToString falls back from the display name to the address. CorePackage upgrades 6, 10, 11 and 12
 * rewrite several of these members on existing workstations.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Net;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Video;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Net;

namespace ObjectRepository.Packages.Core
{
    [AuditTrailClass(DomainCategory.System, "DeviceType_Workstation")]
    [DataClass(typeof(CorePackage))]
    public class WorkstationDataObject : DeviceDataObject, INetworkDevice, IKeyboardAssignable
    {
        public const int AutomaticStreamSwitching = 1000;

        /// <summary>
        /// Filled once when the type is initialised, so addresses added to the machine later are
        /// not seen by IsLocal.
        /// </summary>
        private static string[] network_names = Network.GetLocalNetworkAdressList();


        private WorkstationDataObject()
        {
            // Both live-stream members start at 2 and the default protocol at HTTPS.
            LiveStream = LiveStreamForThreeStreamsCamera = 2;
            CameraDefaultProtocol = StreamingProtocol.HTTPS;
        }



        public WorkstationDataObject(string displayname)
            : this()
        {
            // Chains to the private constructor first, so the stream and protocol defaults are in
            // place before the name is set.
            _DisplayName = displayname;
        }


        public bool IsLocal
        {
            get
            {
                // Only the stored address is lowercased. List entries are compared as returned,
                // with case-sensitive equality, so an entry must already be lowercase to match.
                var netAdress = NetworkAddress.ToLowerInvariant();
                foreach (var addr in network_names)
                {
                    if (netAdress == addr)
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// true if the recordings should be used
        /// </summary>
        [DataMember]
        public bool UseRecordingForLive
        {
            // Upgrade 6 read this to choose LiveStream: true gave stream 1 with the override on,
            // and false gave stream 2 with the override off.
            get { return (bool)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        [DataMember(IsObsolete = true)]
        internal bool EnableForensicSearch
        {
            get { return (bool)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        [AuditTrailMember(DomainType.Application, "AuditTrail_Workstation_UseDirectIscsiReplay", IncludeMode.Always)]
        [DataMember]
        public bool UseDirectIscsiReplay
        {
            get { return (bool)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        [AuditTrailMember(DomainType.Application, "AuditTrail_Workstation_CameraDefaultProtocol", IncludeMode.Always, ConverterType.StreamingProtocol)]
        [DataMember]
        public StreamingProtocol CameraDefaultProtocol
        {
            // Stored as an int and cast back to the enum on read. Upgrade 11 sets it to HTTPS on
            // every existing workstation.
            get { return (StreamingProtocol)(int)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = (int)value; }
        }

        /// <summary>
        /// List of streaming gateway data objects that can be used for live video by this workstation.
        /// If this list is empty, all streaming gateways can be used.
        /// </summary>
        [AuditTrailMember(DomainType.Application, "AuditTrail_Workstation_StreamingGatewaysUsedForLiveVideo", IncludeMode.Always)]
        [DataMember(typeof(StreamingGatewayDataObject), Binding.Aggregate)]
        public ValueCollection<StreamingGatewayDataObject> StreamingGatewaysUsedForLiveVideo
        {
            // Each read builds a new ValueCollection wrapper around the stored value.
            get { return new ValueCollection<StreamingGatewayDataObject>(base[ValueAccessor.CurrentMethodInfo]); }
        }

        /// <summary>
        /// Enables the Stream configuration overwrite for a workstation.
        /// </summary>
        [AuditTrailMember(DomainType.Application, "AuditTrail_Workstation_OverrideStreamConfiguration", IncludeMode.Always)]
        [DataMember]
        public bool OverrideStreamConfiguration
        {
            get { return (bool)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        /// <summary>
        /// The stream that should be used for live video in FN
        /// </summary>
        [AuditTrailMember(DomainType.Application, "AuditTrail_Workstation_LiveStream", IncludeMode.Always, ConverterType.LiveStreamEnum)]
        [DataMember]
        public int LiveStream
        {
            // Upgrade 6 set this to 1 or 2 from UseRecordingForLive, and upgrade 12 copies it into
            // LiveStreamForThreeStreamsCamera.
            get { return (int)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        /// <summary>
        /// The stream that should be used for live video in FN for three streams forwarding cameras,
        /// </summary>
        [AuditTrailMember(DomainType.Application, "AuditTrail_Workstation_LiveStreamForThreeStreamsCamera", IncludeMode.Always, ConverterType.LiveStreamEnum)]
        [DataMember]
        public int LiveStreamForThreeStreamsCamera
        {
            // For objects stored before upgrade 12 this starts as a copy of LiveStream, so a
            // LiveStream of 1 gives 1 here.
            get { return (int)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        /// <summary>
        /// Use forwarding and transcoding gateway as data source if true.
        /// </summary>
        [AuditTrailMember(DomainType.Application, "AuditTrail_Workstation_IsTranscoded", IncludeMode.Always)]
        [DataMember]
        public bool IsTranscoded
        {
            get { return (bool)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        /// <summary>
        /// The keyboard that is used by the workstation. Null if no keyboard is used.
        /// </summary>
        [DataMember(Binding.None)]
        public KeyboardDataObject Keyboard
        {
            // Binding.None reference. HasKeyboard tests it for null, and upgrade 10 fills it from
            // the old KeyboardConnection.
            get { return (KeyboardDataObject)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        [DataMember(Binding.None, IsObsolete = true)]
        internal SerialPortDataObject KeyboardConnection
        {
            // Superseded by Keyboard. Upgrade 10 turns a non-null value into a new
            // IntuiKeyDataObject assigned to Keyboard, then sets this to null. Upgrade 5 changed
            // its stored type to a DataObject reference.
            get { return (SerialPortDataObject)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        /// <summary>
        /// Startup script
        /// </summary>
        [DataMember]
        public EventsAndAlarms.ScriptletObject StartupScript
        {
            get { return (EventsAndAlarms.ScriptletObject)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        public bool HasKeyboard
        {
            get { return Keyboard != null; }
        }

        public bool SupportsUsb
        {
            // Every workstation reports USB support unconditionally.
            get { return true; }
        }

        /// <summary>
        /// Audited only in hashed form and required to be non-empty; IsLocal and ToString both
        /// depend on this value.
        /// </summary>
        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.AlwaysHashed)]
        [NotNull(TriggerStringEmpty = true)]
        [DataMember]
        public string NetworkAddress
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        public NetworkCredential Credentials
        {
            get
            {
                // Returns a new empty credential on every read; nothing is taken from the value
                // store.
                return new NetworkCredential();
            }
        }


        public override string ToString()
        {
            // A null or empty display name falls back to NetworkAddress, so an unnamed workstation
            // is printed by its address.
            if (DisplayName == null || DisplayName.Length == 0)
            {
                return NetworkAddress;
            }
            else
            {
                return DisplayName;
            }
        }
    }
}
