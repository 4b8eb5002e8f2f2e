/*
 * Models a secondary VRM node that can own a failover VRM and reference a master VRM, and holds
 * its own encoder and storage lists. Encoders and Storages are exposed as plain sequences over the
 * internal PrivateEncoders and PrivateStorages members, whose attributes carry the TypeKeys
 * "Encoders" and "Storages". Changes go through the internal Add/Remove overrides. Adding an
 * encoder also sets its SecondaryParent back-reference, and removal clears it only when asked.
 * Streaming gateways are not supported: the list is always empty, adding one throws, and removing
 * one does nothing.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Collections.Generic;
using System.Reflection;
using ObjectRepository.Attributes;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_SecondaryVrm", new[] { ContextType.Device }, false)]
    public class SecondaryVrmDataObject : OperatingVrmDataObject
    {
        #region Ctor

        private SecondaryVrmDataObject()
        {
        }

        public SecondaryVrmDataObject(string networkAddress, string displayName)
            : base(networkAddress, displayName)
        {
        }

        #endregion

        #region Public Properties

        [Child(Order = 3)]
        [DataMember(Binding = Binding.Aggregate)]
        [AuditTrailMember(DomainType.None, "DeviceType_SecondaryFailoverVrm", IncludeMode.ContentDependend, ContextType.Context)]
        public SecondaryFailoverVrmDataObject FailoverVrm
        {
            get { return (SecondaryFailoverVrmDataObject) this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        // Returns null when no failover VRM is set. Otherwise it returns a new wrapper pairing
        // this VRM with its failover, built on every call.
        public override IRecorder GetFailover()
        {
            if (null == FailoverVrm)
            {
                return null;
            }
            return new FailoverRecorderWrapper(this, FailoverVrm);
        }

        public override BaseVrmDataObject GetFailoverVrm()
        {
            // Returns the failover VRM directly, which is null when none is assigned.
            return FailoverVrm;
        }

        #region master vrm

        [DataMember(Binding = Binding.Aggregate)]
        public VrmDataObject MasterVrm
        {
            // The cast requires the stored value to be a VrmDataObject.
            get { return (VrmDataObject) this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        public override bool SupportsManualPoolConfiguration
        {
            // Manual pool configuration is offered only while no master VRM is assigned.
            get { return null == MasterVrm; }
        }

        #endregion

        #endregion

        #region Public Methods

        // The base removal runs first; the owned failover VRM, if any, is then removed through the
        // Broker as well.
        public override void Remove()
        {
            base.Remove();
            if (FailoverVrm != null)
            {
                Broker.Remove(FailoverVrm);
            }
        }

        #endregion

        #region Encoder

        [DataMember(typeof (EncoderDeviceDataObject), Binding.Aggregate, TypeKey = "Encoders")]
        internal ValueCollection<EncoderDeviceDataObject> PrivateEncoders
        {
            get { return new ValueCollection<EncoderDeviceDataObject>(this[MethodBase.GetCurrentMethod()]); }
        }
        
        // Exposes PrivateEncoders as an IEnumerable, so callers outside the assembly change
        // encoders only through the internal methods.
        public override IEnumerable<EncoderDeviceDataObject> Encoders
        {
            get { return PrivateEncoders; }
        }

        // The encoder must implement ISecondaryVrmChild; its back-reference is set only after it
        // has joined the list.
        internal override void AddEncoder(EncoderDeviceDataObject encoder)
        {
            PrivateEncoders.Add(encoder);
            ((ISecondaryVrmChild) encoder).SecondaryParent = this;
        }

        // The encoder always leaves the list. Passing false for setParentToNull keeps its
        // SecondaryParent reference.
        internal override void RemoveEncoder(EncoderDeviceDataObject encoder, bool setParentToNull)
        {
            PrivateEncoders.Remove(encoder);
            if (setParentToNull)
            {
                ((ISecondaryVrmChild) encoder).SecondaryParent = null;
            }
        }

        #endregion

        #region StreamingGateway

        public override IEnumerable<StreamingGatewayDataObject> StreamingGateways
        {
            // An iterator that yields nothing, so every enumeration is empty.
            get { yield break; }
        }

        public override bool SupportsStreamingGateways
        {
            get { return false; }
        }

        // Any attempt to add a gateway throws NotSupportedException.
        internal override void AddStreamingGateway(StreamingGatewayDataObject gateway)
        {
            throw new System.NotSupportedException("Streaming Gateways are not supported on Secondary VRMs");
        }

        // Does nothing, so removal requests for gateways are silently ignored.
        internal override void RemoveStreamingGateway(StreamingGatewayDataObject gateway)
        {
            
        }

        #endregion

        #region Storage

        [DataMember(typeof (VrmStorage), Binding.Aggregate, TypeKey = "Storages")]
        internal ValueCollection<VrmStorage> PrivateStorages
        {
            // Unlike PrivateEncoders, this collection is built with this object passed as owner.
            get { return new ValueCollection<VrmStorage>(this[MethodBase.GetCurrentMethod()], this); }
        }

        public override IEnumerable<VrmStorage> Storages
        {
            get { return PrivateStorages; }
        }

        internal override void AddStorage(VrmStorage storage)
        {
            // No duplicate check is made here before adding.
            PrivateStorages.Add(storage);
        }

        internal override void RemoveStorage(VrmStorage storage)
        {
            PrivateStorages.Remove(storage);
        }

        #endregion

        #region Overrides of DeviceDataObject

        public override string DeviceTypeDisplayName
        {
            // Taken from the localized resources.
            get { return Res.DeviceType_SecondaryVrm; }
        }

        #endregion
    }
}
