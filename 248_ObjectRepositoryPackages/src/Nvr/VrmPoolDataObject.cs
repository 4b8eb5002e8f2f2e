/*
 * Models one numbered pool under an OperatingVrmDataObject, holding encoders, streaming gateways
 * and storages in composite collections along with load-balancing settings. Each Add method
 * records the child in the pool first and then registers it on the parent VRM. Each Remove method
 * does the reverse: it unregisters the child from the parent first and then drops it from the
 * pool, so both sides change together. OnBeforeRemove lets encoder and gateway children that
 * implement ISecondaryVrmChild prepare before the pool goes away.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage)), AuditTrailClass(DomainCategory.Devices, "DeviceType_VrmPool", new[] { ContextType.Device }, false)]
    public class VrmPoolDataObject : CompositeDeviceDataObject
    {

        // Stored as int through LoadBalancingMode; the internal constructor selects Automatic.
        public enum LoadBalancingModeEnum
        {
            Failover = 0x00,
            Automatic = 0x01,
        }

        // Not stored itself: Default seeds LoadBalancingPeriod, and Min and Max describe a range
        // of 1 to 7 that the setters in this class do not check.
        public enum LoadBalancingPeriodDefaults
        {
            None = 0,
            Default = 2,
            Min = 1,
            Max = 7
        }

        // Same pattern for DistributionDuration: Default 4 seeds it, with a range of 1 to 7 that
        // the setter does not enforce.
        public enum DistributionDurationDefaults
        {
            None = 0,
            Default = 4,
            Min = 1,
            Max = 7
        }

        protected VrmPoolDataObject()
        {
        }

        // Sets the parent first, then fills in the defaults a new pool starts with. For example,
        // number 3 gets its name from DefaultPoolName(3), automatic balancing, a period of 2 and a
        // distribution duration of 4.
        internal VrmPoolDataObject(OperatingVrmDataObject vrm, int number)
        {
            Parent = vrm;
            Number = number;
            _DisplayName = DefaultPoolName(number);
            Managed = true;
            LoadBalancingMode = LoadBalancingModeEnum.Automatic;
            LoadBalancingPeriod = (int)LoadBalancingPeriodDefaults.Default;
            SecondaryTargetUsage = false;
            DistributionDuration = (int)DistributionDurationDefaults.Default;
        }

        public static string DefaultPoolName(int num)
        {
            // Resource text, then a space, then the number, e.g. 2 gives the VrmPool resource
            // followed by " 2".
            return (Res.VrmPool + " " + num.ToString());
        }

        // allow a per pool parent accessor
        public OperatingVrmDataObject ParentVrm
        {
            // Explicit cast, so a parent of any other type throws InvalidCastException; a null
            // parent gives null, which makes the Add and Remove methods throw.
            get { return (OperatingVrmDataObject)this.Parent; }
        }

        [DataMember]
        public int Number
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            // Private setter: within this class only the internal constructor assigns the number.
            private set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(EncoderDeviceDataObject), Binding.Composite)]
        [AuditTrailMember(DomainType.Main, "Encoder", IncludeMode.Always)]
        internal ValueCollection<EncoderDeviceDataObject> PrivateEncoders
        {
            // Each read wraps the stored value in a new collection; the public Encoders and
            // EncoderNodes views are both built from it.
            get { return new ValueCollection<EncoderDeviceDataObject>(this[MethodBase.GetCurrentMethod()]); }
        }

        public IEnumerable<EncoderDeviceDataObject> Encoders
        {
            get { return PrivateEncoders; }
        }

        [Child]
        public IEnumerable<VcsVrmEncoderWrapper> EncoderNodes
        {
            // Creates new wrappers, each paired with the parent cast to BaseVrmDataObject, every
            // time the sequence is enumerated.
            get { return PrivateEncoders.Select(a => new VcsVrmEncoderWrapper(a, (BaseVrmDataObject)Parent)); }
        }

        public void AddEncoder(EncoderDeviceDataObject encoder)
        {
            // The pool collection is updated before the parent call, so if ParentVrm throws, the
            // encoder is already in the pool.
            PrivateEncoders.Add(encoder);
            ParentVrm.AddEncoder(encoder);
        }

        public void RemoveEncoder(EncoderDeviceDataObject encoder, bool setParentToNull)
        {
            // Reverse order of AddEncoder; setParentToNull is passed only to the parent VRM.
            ParentVrm.RemoveEncoder(encoder, setParentToNull);
            PrivateEncoders.Remove(encoder);
        }

        [DataMember(typeof(StreamingGatewayDataObject), Binding.Composite)]
        [AuditTrailMember(DomainType.Main, "VideoStreamingGateway", IncludeMode.Always)]
        internal ValueCollection<StreamingGatewayDataObject> PrivateStreamingGateways
        {
            get { return new ValueCollection<StreamingGatewayDataObject>(this[MethodBase.GetCurrentMethod()]); }
        }

        [Child]
        public IEnumerable<StreamingGatewayDataObject> StreamingGateways
        {
            get { return PrivateStreamingGateways; }
        }

        public void AddStreamingGateway(StreamingGatewayDataObject gateway)
        {
            PrivateStreamingGateways.Add(gateway);
            ParentVrm.AddStreamingGateway(gateway);
        }

        public void RemoveStreamingGateway(StreamingGatewayDataObject gateway)
        {
            ParentVrm.RemoveStreamingGateway(gateway);
            PrivateStreamingGateways.Remove(gateway);
        }

        [DataMember(typeof(VrmStorage), Binding.Composite)]
        [AuditTrailMember(DomainType.Main, "IscsiDevice", IncludeMode.Always)]
        internal ValueCollection<VrmStorage> PrivateStorages
        {
            get { return new ValueCollection<VrmStorage>(this[MethodBase.GetCurrentMethod()]); }
        }

        [Child]
        public IEnumerable<VrmStorage> Storages
        {
            get { return PrivateStorages; }
        }

        public void AddStorage(VrmStorage storage)
        {
            PrivateStorages.Add(storage);
            ParentVrm.AddStorage(storage);
        }

        public void RemoveStorage(VrmStorage storage)
        {
            ParentVrm.RemoveStorage(storage);
            PrivateStorages.Remove(storage);
        }

        internal void OnBeforeRemove()
        {
            // Only children implementing ISecondaryVrmChild are told; storages are not visited.
            foreach (var child in Encoders.OfType<ISecondaryVrmChild>())
            {
                child.PrepareForDeleteParent(this);
            }
            foreach (var child in StreamingGateways.OfType<ISecondaryVrmChild>())
            {
                child.PrepareForDeleteParent(this);
            }
        }

        [DataMember]
        public bool Managed
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "LoadBalancingMode", IncludeMode.Always, ConverterType.LoadBalancingMode)]
        public LoadBalancingModeEnum LoadBalancingMode
        {
            get { return (LoadBalancingModeEnum)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "LoadBalancingPeriod")]
        public int LoadBalancingPeriod
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "SecondaryTargetUsage", IncludeMode.Always, ConverterType.SecondaryTargetUsage)]
        public bool SecondaryTargetUsage
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "DistributionDuration")]
        public int DistributionDuration
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        public bool IsMirroredVrmPool
        {
            get
            {
                // True only when the parent is a SecondaryVrmDataObject that has a MasterVrm; an
                // operating VRM of any other type gives false.
                var secondaryVrmParent = this.ParentVrm as SecondaryVrmDataObject;
                return secondaryVrmParent != null && secondaryVrmParent.MasterVrm != null;
            }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "AllowLargeLuns")]
        public bool AllowLargeLuns
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
