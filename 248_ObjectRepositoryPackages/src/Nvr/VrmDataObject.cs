/*
 * Models a primary recording station in the object repository. It owns a mirror child, a failover
 * child, and three composite collections (encoders, streaming gateways and storages), all stored
 * through the base indexer. Each collection is exposed publicly only as a read-only enumeration,
 * and the internal Add and Remove overrides are the only members here that change it. GetFailover
 * and GetFailoverVrm both give null when FailoverVrm is unset. Remove also hands the failover
 * child to the broker.
 */
namespace ObjectRepository.Packages.Nvr
{
    using System.Collections.Generic;
    using System.Reflection;

    using Ixdalin.Cctv.DeviceApi.Config;
    using global::ObjectRepository.Attributes;
    using global::ObjectRepository.Packages.Core;
    using global::ObjectRepository.Packages.Devices;
    using global::ObjectRepository.Packages.Resources;
    using global::ObjectRepository.Packages.Vms;
    using global::ObjectRepository.TypeSystem;
    using global::ObjectRepository.TypeSystem.DataAttributes;

    /// <summary>
    /// DataObject representing a primary iscsi Ixdalin Recording Station.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_PrimaryVrm")]
    public class VrmDataObject : OperatingVrmDataObject
    {
        /// <summary>
        /// Sets no address or display name, unlike the public constructor.
        /// </summary>
        private VrmDataObject()
        {
        }

        public VrmDataObject(string networkAddress, string displayName)
            : base(networkAddress, displayName)
        {
        }

        /// <summary>
        ///   Gets or sets the secondary iSCSI data object.
        ///   Will override base VRM in a mirrored VRM scenario to return the mirror VRM
        ///   object instead.
        /// </summary>
        [Child(Order = 2)]
        [DataMember(Binding.Composite)]
        public new SecondaryVrmDataObject MirrorVrm
        {
            // Declared with new, so it hides the base MirrorVrm rather than overriding it: a
            // caller holding this object through a base-class reference reaches the base property,
            // not this typed one.
            get
            {
                // Each accessor passes its own MethodBase to the base indexer as the key, so the
                // call must stay directly inside the accessor; moving it into a helper method
                // would change the key.
                return (SecondaryVrmDataObject)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        ///   Gets or sets the failover iSCSI data object.
        ///   Will override base VRM in a failover VRM scenario to return the failover VRM
        ///   object instead.
        /// </summary>
        [Child(Order = 3)]
        [AuditTrailMember(
            DomainType.None, "DeviceType_PrimaryFailoverVrm", IncludeMode.Always, ContextType.VrmPoolPageId)]
        [DataMember(Binding.Composite)]
        public PrimaryFailoverVrmDataObject FailoverVrm
        {
            get
            {
                return (PrimaryFailoverVrmDataObject)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Returns null without a failover child; otherwise it builds a new FailoverRecorderWrapper
        /// pairing this station with its failover on every call, so two calls give two distinct
        /// wrappers.
        /// </summary>
        public override Ixdalin.Cctv.DeviceApi.IRecorder GetFailover()
        {
            if (this.FailoverVrm == null)
            {
                return null;
            }

            return new Ixdalin.Cctv.DeviceApi.FailoverRecorderWrapper(this, this.FailoverVrm);
        }

        /// <summary>
        /// Returns the failover child typed as the shared base class, or null when none is set.
        /// </summary>
        public override BaseVrmDataObject GetFailoverVrm()
        {
            return this.FailoverVrm;
        }

        /// <summary>
        /// When removing a VRM with a failover it is necessary that the failover VRM is
        /// removed too.
        /// </summary>
        public override void Remove()
        {
            // Base removal runs first; the failover child is handed to the broker only afterwards
            // and only when one exists.
            base.Remove();

            if (this.FailoverVrm != null)
            {
                this.Broker.Remove(this.FailoverVrm);
            }
        }

        /// <summary>
        /// Backing composite collection for encoders, internal so that code outside the assembly
        /// sees only the read-only Encoders enumeration; each read builds a new ValueCollection
        /// over the stored value with this object as owner.
        /// </summary>
        [DataMember(typeof(EncoderDeviceDataObject), Binding.Composite, TypeKey = "Encoders")]
        internal ValueCollection<EncoderDeviceDataObject> PrivateEncoders
        {
            get
            {
                return new ValueCollection<EncoderDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this);
            }
        }

        /// <summary>
        /// Exposes the collection as IEnumerable only, so membership changes go through AddEncoder
        /// and RemoveEncoder.
        /// </summary>
        public override IEnumerable<EncoderDeviceDataObject> Encoders
        {
            get
            {
                return this.PrivateEncoders;
            }
        }

        internal override void AddEncoder(EncoderDeviceDataObject encoder)
        {
            this.PrivateEncoders.Add(encoder);
        }

        /// <summary>
        /// Removes the encoder from the collection; only when setParentToNull is true is the
        /// encoder's Parent also cleared, otherwise its parent link is left as it was.
        /// </summary>
        internal override void RemoveEncoder(EncoderDeviceDataObject encoder, bool setParentToNull)
        {
            this.PrivateEncoders.Remove(encoder);

            if (setParentToNull)
            {
                encoder.Parent = null;
            }
        }

        /// <summary>
        /// Same pattern as PrivateEncoders: an internal backing collection with a new wrapper per
        /// read, exposed publicly only through StreamingGateways.
        /// </summary>
        [DataMember(typeof(StreamingGatewayDataObject), Binding.Composite, TypeKey = "StreamingGateways")]
        internal ValueCollection<StreamingGatewayDataObject> PrivateStreamingGateways
        {
            get
            {
                return new ValueCollection<StreamingGatewayDataObject>(
                    this[MethodBase.GetCurrentMethod()], this);
            }
        }

        public override IEnumerable<StreamingGatewayDataObject> StreamingGateways
        {
            get
            {
                return this.PrivateStreamingGateways;
            }
        }

        internal override void AddStreamingGateway(StreamingGatewayDataObject gateway)
        {
            this.PrivateStreamingGateways.Add(gateway);
        }

        /// <summary>
        /// Unlike RemoveEncoder, this leaves the gateway's Parent untouched.
        /// </summary>
        internal override void RemoveStreamingGateway(StreamingGatewayDataObject gateway)
        {
            this.PrivateStreamingGateways.Remove(gateway);
        }

        /// <summary>
        /// Backing collection for VrmStorage children, exposed through Storages and changed through
        /// AddStorage and RemoveStorage.
        /// </summary>
        [DataMember(typeof(VrmStorage), Binding.Composite, TypeKey = "Storages")]
        internal ValueCollection<VrmStorage> PrivateStorages
        {
            get
            {
                return new ValueCollection<VrmStorage>(
                    this[MethodBase.GetCurrentMethod()], this);
            }
        }

        public override IEnumerable<VrmStorage> Storages
        {
            get
            {
                return this.PrivateStorages;
            }
        }

        internal override void AddStorage(VrmStorage storage)
        {
            this.PrivateStorages.Add(storage);
        }

        internal override void RemoveStorage(VrmStorage storage)
        {
            // As with RemoveStreamingGateway, the storage's Parent is not cleared here.
            this.PrivateStorages.Remove(storage);
        }

        public override string DeviceTypeDisplayName
        {
            get
            {
                // Returns the localized device type name for a primary station from the resources.
                return Res.DeviceType_PrimaryVrm;
            }
        }
    }
}
