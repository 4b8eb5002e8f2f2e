/*
 * Models the LPR device tree: one root record, declared with an instance limit of one, holds a
 * composite child collection of Tattile camera records. Each camera keeps its network address,
 * login, device type, serial number, firmware version and assignment state in stored data, read
 * through the indexer with the current accessor's MethodBase as key. Credentials and InstanceId
 * are computed on each read and are not stored.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Net;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Utilities;

namespace ObjectRepository.Packages.OtherDevices.Lpr
{
    #region tattileCamera

    [DataClass(typeof(OtherDevicesPackage))]
    [InstanceLimit(1)]
    public class LprDevicesRootDataObject : CoreDataObject
    {
        [DataMember(typeof(TattileCameraDataObject), Binding.Composite)]
        [Child]
        public ValueCollection<TattileCameraDataObject> LprDevices
        {
            // Each read wraps the stored value in a new ValueCollection with this root as owner,
            // so callers get a fresh wrapper every time.
            get { return new ValueCollection<TattileCameraDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }
    }

    [AuditTrailClass(DomainCategory.Runtime, "TattileCameraDeviceType")]
    [DataClass(typeof(OtherDevicesPackage))]
    public class TattileCameraDataObject : CompositeDeviceDataObject, INetworkDevice, IAssignable
    {
        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.OldOnly)]
        [DataMember]
        public string NetworkAddress
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }

        public NetworkCredential Credentials
        {
            // Returns a new, empty NetworkCredential on every read; the stored UserName and
            // Password are not read here.
            get { return new NetworkCredential(); }
        }

        [DataMember]
        public string UserName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }

        [DataMember]
        public string Password
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }

        public InstanceId InstanceId
        {
            // Built fresh from the inherited Id and ServerId on each read, so it follows any
            // change to either.
            get { return new InstanceId(this.Id, this.ServerId); }
        }

        [DataMember]
        public AssignmentState AssignmentState
        {
            get { return (AssignmentState)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)(int)value; }
        }

        /// <summary>
        /// Kept as an internal integer member marked obsolete to the data layer; SerialNumberString
        /// below is a separate public string member.
        /// </summary>
        [DataMember(IsObsolete = true)]
        internal int SerialNumber
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }

        [DataMember]
        public string DeviceType
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }

        [DataMember]
        public string SerialNumberString
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }

        [DataMember]
        public string FirmwareVersion
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }
    }

    #endregion
}
