using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.OtherDevices.IntrusionPanel
{
    /// <summary>
    /// Concrete implementation of the <see cref="IntrusionPanelDoorDataObject"/> device.
    /// </summary>
    [AuditTrailClass(DomainCategory.Configuration, "IntrusionPanelDoorDeviceType")]
    [DataClass(typeof(OtherDevicesPackage), SecurityCheck = Secured.DirectRights)]
    public class IntrusionPanelDoorDataObject : CompositeDeviceDataObject, IAssignable
    {
        /// <summary>
        /// Gets the intrusion panel device which this door belongs to
        /// </summary>
        public IntrusionPanelDeviceDataObject IntrusionPanelDevice
        {
            // The owner is cast directly to an intrusion panel. The cast throws if the door's
            // owner is some other kind of object, and the result is null if the door has no owner
            // yet.
            get { return (IntrusionPanelDeviceDataObject)((Composite)this).Owner; }
        }

        public IntrusionPanelDoorDataObject()
        {

        }

        /// <summary>
        /// The display name is written to the backing field, while the number goes through the
        /// persisted data member.
        /// </summary>
        public IntrusionPanelDoorDataObject(string displayName, int number)
        {
            this._DisplayName = displayName;
            this.Number = number;
        }

        /// <summary>
        /// Gets or sets the door number.
        /// </summary>
        [AuditTrailMember(DomainType.UserDefined, "Number", IncludeMode.MandatoryInformative)]
        [DataMember]
        public int Number
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the assignment flags for the device.
        /// </summary>
        [DataMember]
        public AssignmentState AssignmentState
        {
            get { return (AssignmentState)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }
    }
}
