/*
 * Describes a TRS network device: its address, a server certificate, a node type, an assignment
 * state and a composite collection of video stream records. It implements INetworkDevice, so
 * Credentials and InstanceId are computed members that are not stored. UserName and Password
 * remain as internal members marked obsolete. Stored members go through the indexer keyed by the
 * running accessor's MethodBase, and enums are stored as int.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Utilities;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Net;
using System.Reflection;

namespace ObjectRepository.Packages.OtherDevices.VideoAnalytic
{
    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Runtime, "DeviceType_Trs")]
    public class TrsDataObject : DeviceDataObject, INetworkDevice, IAssignable
    {
        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.OldOnly)]
        [DataMember]
        public string NetworkAddress
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        public NetworkCredential Credentials
        {
            get
            {
                // A new, empty NetworkCredential on each read; the obsolete UserName and Password
                // members below are not used for it.
                return new NetworkCredential();
            }
        }

        [DataMember(IsObsolete = true)]
        internal string UserName
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [DataMember(IsObsolete = true)]
        internal string Password
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        public InstanceId InstanceId
        {
            get
            {
                // Built on each read from the inherited Id and ServerId.
                return new InstanceId(this.Id, this.ServerId);
            }
        }

        /// <summary>
        /// Each read returns a new ValueCollection over the stored value, owned by this device; the
        /// records it holds are TrsVideoStreamDataObject.
        /// </summary>
        [DataMember(typeof(TrsVideoStreamDataObject), Binding.Composite)]
        public ValueCollection<TrsVideoStreamDataObject> VideoSources
        {
            get
            {
                return new ValueCollection<TrsVideoStreamDataObject>(this[MethodBase.GetCurrentMethod()], this);
            }
        }

        [DataMember]
        public byte[] ServerCertificate
        {
            get
            {
                return (byte[])this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [DataMember]
        public TrsType NodeType
        {
            get
            {
                // NodeType is kept as int: set casts TrsType to int and get casts the int back, so
                // the stored value is the enum's numeric value.
                return (TrsType)(int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)(int)value;
            }
        }

        [DataMember]
        public AssignmentState AssignmentState
        {
            get
            {
                return (AssignmentState)(int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)(int)value;
            }
        }
    }
}
