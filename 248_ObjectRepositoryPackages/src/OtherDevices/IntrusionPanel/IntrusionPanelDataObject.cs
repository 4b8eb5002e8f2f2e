/*
 * Defines two intrusion-panel records: an output on the relay base and a point on the composite
 * device base. Each carries an integer Number that is always written to the audit trail. The point
 * also stores an AssignmentState and is declared with read-write security checks. Both have an
 * empty constructor and one that takes a display name and a number.
 */
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Reflection;

namespace ObjectRepository.Packages.OtherDevices.IntrusionPanel
{
    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Runtime, "IntrusionPanelOutputDeviceType")]
    public class IntrusionPanelOutputDataObject : RelayDataObject
    {
        public IntrusionPanelOutputDataObject()
        {
        }

        public IntrusionPanelOutputDataObject(string displayName, int number)
        {
            // The name goes straight into the inherited _DisplayName field, while Number is stored
            // through its setter; for example ("Out 3", 3) leaves _DisplayName as "Out 3" and a
            // stored Number of 3.
            this._DisplayName = displayName;
            this.Number = number;
        }

        [DataMember]
        [AuditTrailMember(DomainType.Text, "Number", IncludeMode.Always)]
        public int Number
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }
    }

    [AuditTrailClass(DomainCategory.Runtime, "IntrusionPanelPointDeviceType")]
    [DataClass(typeof(OtherDevicesPackage), SecurityCheck = Secured.ReadWrite)]
    public class IntrusionPanelPointDataObject : CompositeDeviceDataObject, IAssignable
    {
        public IntrusionPanelPointDataObject()
        {
        }

        public IntrusionPanelPointDataObject(string displayName, int number)
        {
            this._DisplayName = displayName;
            this.Number = number;
        }

        [AuditTrailMember(DomainType.Text, "Number", IncludeMode.Always)]
        [DataMember]
        public int Number
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [DataMember]
        public AssignmentState AssignmentState
        {
            get
            {
                // AssignmentState is held as an int; the getter casts the stored int back to the
                // enum.
                return (AssignmentState)(int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)(int)value;
            }
        }
    }
}
