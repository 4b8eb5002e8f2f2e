/*
 * Holds the single set of default workstation settings: live stream choice, streaming protocol,
 * gateways for live video, transcoding and a startup script. Each setting is kept in the object's
 * member store keyed by its property, with enum values stored as int. The public factory creates
 * the instance and adds it to the broker, and the constructors apply the default stream and
 * protocol before the display name is set.
 */
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage))]
    [InstanceLimit(1)]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Workstation")]
    public class DefaultWorkstationDataObject : DeviceDataObject
    {
        #region ctor

        private DefaultWorkstationDataObject()
        {
            // Both live stream settings default to stream B, stored as int, and the protocol
            // defaults to RTSP.
            LiveStream = LiveStreamForThreeStreamsCamera = (int)StreamType.StreamB;
            CameraDefaultProtocol = StreamingProtocol.Rtsp;
        }

        public static DefaultWorkstationDataObject CreateDefaultWorkstationDataObject(string displayname, ObjectBroker broker)
        {
            // Adds the new object to the broker and returns it; the class itself declares an
            // instance limit of 1.
            var defaultWorkstation = new DefaultWorkstationDataObject(displayname);
            broker.Add(defaultWorkstation);
            return defaultWorkstation;
        }

        internal DefaultWorkstationDataObject(string displayname)
            : this()
        {
            // The chained private constructor has already set the stream and protocol defaults;
            // the display name is written straight to the base field.
            _DisplayName = displayname;
        }

        #endregion

        #region public members

        /// <summary>
        /// with IpVideo3000 we switched to direct iSCSI replay
        /// connection for workstations.
        /// </summary>
        [DataMember(IsObsolete = true)]
        internal bool EnableForensicSearch
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [AuditTrailMember(DomainType.Configuration, "AuditTrail_Workstation_UseDirectIscsiReplay")]
        [DataMember]
        public bool UseDirectIscsiReplay
        {
            // Like the other settings here, the value is read and written through the member store
            // under this property's own key.
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [AuditTrailMember(DomainType.Configuration, "AuditTrail_Workstation_CameraDefaultProtocol", IncludeMode.Always, ConverterType.StreamingProtocol)]
        [DataMember]
        public StreamingProtocol CameraDefaultProtocol
        {
            // Stored as an int and cast back to StreamingProtocol on read.
            get { return (StreamingProtocol)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [AuditTrailMember(DomainType.Configuration, "AuditTrail_Workstation_StreamingGatewaysUsedForLiveVideo")]
        [DataMember(typeof(StreamingGatewayDataObject), Binding.Aggregate)]
        public ValueCollection<StreamingGatewayDataObject> StreamingGatewaysUsedForLiveVideo
        {
            // Unlike the composite collections in this package, this wrapper is built without
            // passing this object as owner.
            get { return new ValueCollection<StreamingGatewayDataObject>(this[MethodInfo.GetCurrentMethod()]); }
        }

        [AuditTrailMember(DomainType.Configuration, "AuditTrail_Workstation_OverrideStreamConfiguration")]
        [DataMember]
        public bool OverrideStreamConfiguration
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [AuditTrailMember(DomainType.Configuration, "AuditTrail_Workstation_LiveStream", IncludeMode.Always, ConverterType.LiveStreamEnum)]
        [DataMember]
        public int LiveStream
        {
            // Kept as a plain int; the audit trail formats it with the live stream enum converter,
            // and it defaults to the StreamB value.
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [AuditTrailMember(DomainType.Configuration, "AuditTrail_Workstation_LiveStreamForThreeStreamsCamera", IncludeMode.Always, ConverterType.LiveStreamEnum)]
        [DataMember]
        public int LiveStreamForThreeStreamsCamera
        {
            // Same storage and default as LiveStream, but kept as a separate setting that is
            // audited under its own key.
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [AuditTrailMember(DomainType.Configuration, "AuditTrail_Workstation_IsTranscoded")]
        [DataMember]
        public bool IsTranscoded
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public ScriptletObject StartupScript
        {
            // Stored as the object itself rather than as an int, and cast back to ScriptletObject
            // on read.
            get { return (ScriptletObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        #endregion
    }
}
