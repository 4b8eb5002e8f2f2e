/*
 * Describes an encoder device in the Vcs package that sits under a primary VRM, its Parent, and
 * optionally under a secondary VRM. Most settings persist through the base class's value store,
 * keyed by each accessor's MethodInfo. User name and protocol can be overridden at runtime through
 * TransientData wrappers that are not DataMembers. Without an override they fall back to "service"
 * and to an rcpp or https choice driven by SecureConnection. Role-based helpers return service or
 * user credentials and connection strings, and throw NotImplementedException for any other role.
 * Pool lookups search a VRM's pools for this encoder's Id and throw when a VRM exists but no pool
 * holds it.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System;
using System.Linq;

namespace ObjectRepository.Packages.Vcs
{
    [DataClass(typeof(VcsPackage))]
    public class VcsEncoderDeviceDataObject : VideoSDKEncoderDataObject, IVcsPasswordDevice, IVcsLivePasswordDevice, ISecondaryVrmChild
    {
        /// <summary>
        /// Fixed at 8 for this device type and never stored, overriding whatever the base class
        /// reports.
        /// </summary>
        public override int MaxRecordingQualities
        {
            get { return 8; }
        }

        /// <summary>
        /// Stored reference to the secondary VRM. It is null when the encoder has none, and
        /// HasSecondaryRecordingParent and SecondaryParentPool both test for that null.
        /// </summary>
        [DataMember(Binding.Aggregate)]
        public SecondaryVrmDataObject SecondaryParent
        {
            get { return (SecondaryVrmDataObject)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }

        }

        /// <summary>
        /// Typed view over Parent. A null Parent reads as null, but a Parent of another type makes
        /// this getter throw InvalidCastException, while ParentPool uses an as-cast and yields null
        /// instead.
        /// </summary>
        public VrmDataObject PrimaryParent
        {
            get { return (VrmDataObject)this.Parent; }
            set { this.Parent = value; }
        }

        public override bool HasSecondaryRecordingParent
        {
            get { return this.SecondaryParent != null; }
        }

        [DataMember(typeof(ushort))]
        public override DualRecordingCapabilityEnum DualRecordingCapability
        {
            // The store holds a ushort, as the attribute declares, so the getter unboxes to ushort
            // before converting to the enum, and the setter narrows the enum to ushort before
            // storing.
            get { return (DualRecordingCapabilityEnum)(ushort)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = (ushort)value; }
        }

        [DataMember]
        public override string UserName
        {
            get
            {
                // A runtime override set through TransientUserName wins. Once any value has been
                // assigned there, even null, the wrapper exists and the "service" fallback is no
                // longer reached. There is no setter on this property itself.
                if(transientUserName != null)
                {
                    return transientUserName.GetValue();
                }
                return "service";
            }
        }

        /// <summary>
        /// This is path to dynamically change the username.
        /// </summary>
        public string TransientUserName
        {
            get
            {
                // Returns null until TransientUserName has been assigned once; after that it
                // returns what the wrapper holds.
                if(transientUserName == null)
                {
                    return null;
                }
                return transientUserName.GetValue();
            }
            set
            {
                // Each assignment replaces the wrapper with a new TransientData owned by this
                // object; it is not written to the persisted value store.
                transientUserName = new TransientData<string>(value, this);
            }

        }

        [DataMember]
        public string UserPassword
        {
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }

        }


        [DataMember]
        public string LivePassword
        {
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }

        }

        //Special Protocol used for setting gateway channel protocol based on https or non-https and rcpp or non-rcpp
        public string LocalProtocol
        {
            get
            {
                // Protocol starts from this value unless overridden: SecureConnection false gives
                // "rcpp" and true gives "https".
                if (!SecureConnection)
                {
                    return "rcpp";
                }
                else
                {
                    return "https";
                }
            }
        }

        /// <summary>
        /// Null until Protocol is assigned. Once set, Protocol bypasses LocalProtocol and
        /// SecureConnection no longer influences the scheme.
        /// </summary>
        private TransientData<string> transientProtocol = null;
        public override string Protocol
        {
            get
            {

                // The chosen scheme, either the override or LocalProtocol, is passed with
                // LocalNetworkAddress through base.TranslateProtocol, so the value returned can
                // differ from "rcpp" or "https".
                return base.TranslateProtocol((transientProtocol == null) ? LocalProtocol : transientProtocol.GetValue(), LocalNetworkAddress);
            }
            set
            {
                transientProtocol = new TransientData<string>(value, this);
            }
        }

        public override StreamingProtocol StreamingProtocol
        {
            get
            {
                // Only the first gateway channel for this encoder counts. With no gateway channel
                // the encoder reports UdpMulticast, and otherwise it reports that channel's
                // protocol.
                StreamingGatewayChannelDataObject gatewayChannel = StreamingGatewayDataObject.EncoderStreamingGatewayChannels(this).FirstOrDefault();
                if (gatewayChannel == null)
                {
                    return StreamingProtocol.UdpMulticast;
                }
                else
                {
                    return gatewayChannel.StreamingProtocol;
                }

            }
        }


        [DataMember]
        public override string ProgId
        {
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public virtual byte[] Configuration
        {
            get { return (byte[])this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsDomeCamera
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public PanoramicMode PanoramicMode
        {
            // Stored as an int and converted to and from the enum on each access.
            get { return (PanoramicMode)(int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public Guid VrmDeviceId
        {
            get { return (Guid)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }


        [DataMember(typeof(Guid))]
        public ValueCollection<Guid> VrmAlternativeDeviceIds
        { get { return new ValueCollection<Guid>(this[System.Reflection.MethodInfo.GetCurrentMethod()]); } }

        [DataMember]
        public bool UsesH265
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        public bool SupportsVolumeSetting
        {
            get
            {
                // Fixed at false and not a DataMember here, unlike the decoder, where it is
                // stored.
                return false;
            }
        }

        public override bool IsGenericDevice
        {
            // Derived, not stored: it is true only while ConfigurationMode is Generic.
            get { return ConfigurationMode == VcsDeviceConfigurationModeEnum.Generic; }
        }

        /// <summary>
        /// Backing field for the runtime user name override, read by both UserName and
        /// TransientUserName; it stays null until TransientUserName is set.
        /// </summary>
        private TransientData<String> transientUserName = null;

        [DataMember]
        public VcsDeviceConfigurationModeEnum ConfigurationMode
        {
            // Stored as an int; IsGenericDevice reads this value.
            get { return (VcsDeviceConfigurationModeEnum)(int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public int DefaultCodec1
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int DefaultCodec2
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int DefaultCodec3
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Its DataMember attribute carries IsObsolete, and the property is internal, so only code
        /// in this assembly can reach it.
        /// </summary>
        [DataMember(IsObsolete = true)]
        internal int BaseFrameRate
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public VcsAuthenticatedDeviceCapabilities AuthenticatedDeviceCapabilities 
        {
            // The capability value is stored as an int and cast back to the enum on read.
            get { return (VcsAuthenticatedDeviceCapabilities)((int)this[System.Reflection.MethodInfo.GetCurrentMethod()]); }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public bool SupportsCoderSpecificProfiles {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(VcsSupportedCodecPair), Binding.Composite)]
        public ValueCollection<VcsSupportedCodecPair> SupportedCodecs {
            // Each read wraps the stored value in a new ValueCollection with this object passed
            // in, under a Composite binding.
            get { return new ValueCollection<VcsSupportedCodecPair>(this[System.Reflection.MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Service returns UserName, so a transient override applies. User always returns the
        /// literal "user". Any other role throws.
        /// </summary>
        public string GetUserName(Ixdalin.Cctv.DeviceApi.CredentialRoleEnum role)
        {
            switch (role)
            {
                case Ixdalin.Cctv.DeviceApi.CredentialRoleEnum.Service:
                    return this.UserName;
                case Ixdalin.Cctv.DeviceApi.CredentialRoleEnum.User:
                    return "user";
                default:
                    throw new NotImplementedException("role " + role.ToString() + " is not implemented");

            }
        }
        /// <summary>
        /// Service returns the inherited Password, and User returns UserPassword. The user name and
        /// password for each role match those returned by GetUserName.
        /// </summary>
        public string GetPassword(Ixdalin.Cctv.DeviceApi.CredentialRoleEnum role)
        {
            switch (role)
            {
                case Ixdalin.Cctv.DeviceApi.CredentialRoleEnum.Service:
                    return this.Password;
                case Ixdalin.Cctv.DeviceApi.CredentialRoleEnum.User:
                    return this.UserPassword;
                default:
                    throw new NotImplementedException("role " + role.ToString() + " is not implemented");

            }
        }

        public string GetConnectionString(Ixdalin.Cctv.DeviceApi.CredentialRoleEnum role)
        {
            switch (role)
            {

                case Ixdalin.Cctv.DeviceApi.CredentialRoleEnum.Service:
                    return this.ConnectionString;
                case Ixdalin.Cctv.DeviceApi.CredentialRoleEnum.User:
                    return string.Format("{0}://user:{1}@{2}",
                               this.Protocol,
                               this.UserPassword,
                               this.NetworkAddress);
                default:
                    throw new NotImplementedException("role " + role.ToString() + " is not implemented");

            }
        }
       public bool AlarmStreamAlwaysEqualRecordingStream
        {
          get 
           {
                // True only when the integer DeviceType equals the DualRecordingCamera value; any
                // other device type gives false.
                if(DeviceType != (int)VcsDeviceType.DualRecordingCamera)
                {
                    return false;
                }

                return true;
            }
        }

        public VrmPoolDataObject ParentPool
        {
            get
            {
                // The as-cast turns a missing Parent, or one that is not a VrmDataObject, into
                // null, which GetParentPool returns as null.
                return GetParentPool(this.Parent as VrmDataObject);
            }
        }

        public VrmPoolDataObject SecondaryParentPool
        {
            get
            {
                // Same lookup against the secondary VRM; it gives null when there is no
                // SecondaryParent.
                return GetParentPool(SecondaryParent);
            }
        }

        /// <summary>
        /// Accepts both primary and secondary VRMs through their common OperatingVrmDataObject
        /// type. A null VRM gives null. Otherwise it returns the first pool whose Encoders list
        /// contains this encoder's Id. A VRM with no pool listing the encoder throws
        /// InvalidOperationException instead of returning null.
        /// </summary>
        private VrmPoolDataObject GetParentPool(OperatingVrmDataObject vrm)
        {
            if(vrm == null)
            {
                return null;
            }

            foreach(var pool in vrm.Pools)
            {
                if(pool.Encoders.Any(e => e.Id == this.Id))
                {
                    return pool;
                }
            }

            throw new InvalidOperationException("inconsistent data: encoder has parent VRM, but no pool owns the encoder");
        }

        public string CmlibConnection
        {
            get
            {
                return string.Format(@"{0}://{1}:{2}@{3}{4}",
                    this.Protocol,
                    this.Credentials.UserName,
                    this.Credentials.Password,
                    this.NetworkAddress,
                    "");
            }
        }

        [DataMember]
        public string SoftwareVersion
        {
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int ProductId
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int VariantId
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int BicomId
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool SecureConnection
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool CheckAuthenticity
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool OnlySupportsRcpp
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public override bool SupportsUDPEncryption
        {
            // Overrides the base member with a stored flag, so the base class reads whatever value
            // was persisted for this encoder.
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string SpeakerAddress
        {
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

    }
}
