/*
 * Declares three access-control device records: an input, a relay and a door, each on a different
 * device base class. All three add a string AcsEntityId, and the door also keeps an
 * AssignmentState. Every property reads and writes through the object's indexer, keyed by the
 * MethodBase of the running accessor, so values live in stored data rather than in fields.
 */
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Reflection;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem.DataAttributes;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace ObjectRepository.Packages.OtherDevices.AccessControl
{
    #region Input device

    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Runtime, "AcsInputDeviceType")]
    public class ControllerInputDeviceDataObject : InputDataObject, IAcsEntity, INamedObject, IAssignable
    {
        [DataMember]
        public string AcsEntityId
        {
            // The key is the accessor method that runs this line, so the call must stay inside the
            // accessor; moving it into a helper would pass the helper's method instead.
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }
    }

    #endregion

    #region Output device

    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Runtime, "AcsRelayDeviceType")]
    public class ControllerRelayDeviceDataObject : RelayDataObject, IAcsEntity, INamedObject, IAssignable
    {
        [DataMember]
        public string AcsEntityId
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }
    }

    #endregion

    #region Door device

    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Runtime, "AcsDoorDeviceType")]
    public class DoorDeviceDataObject : CompositeDeviceDataObject, IAcsEntity, INamedObject, IAssignable
    {
        [DataMember]
        public string AcsEntityId
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        }

        [DataMember]
        public AssignmentState AssignmentState
        {
            // The enum is kept as an int: the setter casts it down before wrapping it, and the
            // getter casts the stored int back.
            get { return (AssignmentState)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (ValueAccessor)(int)value; }
        }
    }

    #endregion
}
