/*
 * Base data for encoders reached through the video SDK. The persisted address is
 * LocalNetworkAddress. The NetworkAddress that callers see is either a transient override held in
 * memory or the stored address passed through TranslateAddress. Login, type names and friendly
 * name live in the member store, and ConnectionString and Type are derived from them on each read.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Reflection;

namespace ObjectRepository.Packages.VideoSDK
{
    [DataClass(typeof(VideoSDKPackage))]
    public abstract class VideoSDKEncoderDataObject : EncoderDeviceDataObject, VideoSDKConnectable,
                                                      INetworkDevice, IMappableNetworkDevice
    {
        /// <summary>
        /// This field stays null until TransientNetworkAddress is first set. It holds a
        /// TransientData wrapper tied to this object, and because it is a plain field and not a
        /// DataMember it is not part of the member store.
        /// </summary>
        private TransientData<string> transientNetworkAddress;

        /// <summary>
        /// Gets the streaming protocol.
        /// </summary>
        /// <value>The streaming protocol.</value>
        public abstract StreamingProtocol StreamingProtocol { get; }

        [DataMember]
        public abstract string ProgId { get; set; }

        /// <summary>
        /// The member is stored under the key "NetworkAddress", which differs from the property
        /// name LocalNetworkAddress.
        /// </summary>
        [DataMember(TypeKey = "NetworkAddress"), AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.HashedValue)]
        public string LocalNetworkAddress
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMemberReference]
        public override string NetworkAddress
        {
            // A transient value wins whenever one is set; otherwise the stored address is
            // translated. The setter writes LocalNetworkAddress, so reading NetworkAddress right
            // after setting it can return the transient or the translated value rather than the
            // value that was set.
            get { return TransientNetworkAddress ?? TranslateAddress(LocalNetworkAddress); }
            set { LocalNetworkAddress = value; }
        }

        public string TransientNetworkAddress
        {
            // Returns null when no transient value was ever assigned, which lets NetworkAddress
            // fall back to the translated stored address.
            get { return transientNetworkAddress == null ? null : transientNetworkAddress.GetValue(); }
            set { transientNetworkAddress = new TransientData<string>(value, this); }
        }

        [DataMember]
        public override string Protocol { get; set; }
        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <returns>The connection string.</returns>
        public string ConnectionString
        {
            // Uses NetworkAddress, which is the transient or translated address, not
            // LocalNetworkAddress. The form is
            // {Protocol}://{UserName}:{Password}@{NetworkAddress}.
            get { return string.Format("{0}://{1}:{2}@{3}", Protocol, UserName, Password, NetworkAddress); }
        }

        [DataMember]
        public override int DeviceType
        {
            get { return (int) this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public override string VsdkDeviceTypeName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public override string VrmDeviceType
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public override string FriendlyName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }


        /// <summary>
        /// A global login for that device.
        /// </summary>
        [DataMember, AuditTrailMember(DomainType.Configuration, "UserName")]
        public override string UserName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The password for the global login.
        /// </summary>
        [DataMember]
        public override string Password
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        protected override IEncoderType Type
        {
            // A new EncoderType is built from VrmDeviceType on every read, so it always reflects
            // the current stored type.
            get { return new EncoderType(VrmDeviceType); }
        }
    }
}
