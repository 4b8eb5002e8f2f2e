/*
 * Models one area of an intrusion panel as a composite child device owned by the panel, holding an
 * area number, an assignment state and a collection of point children. Each persisted value is
 * read and written through the base object's indexer, keyed by the MethodInfo of the accessor that
 * is running.
 */
using System.Reflection;
using Ixdalin.Utilities;
using ObjectRepository.TypeSystem;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.OtherDevices.IntrusionPanel
{
    /// <summary>
    /// Concrete implementation of the <see cref="IntrusionPanelAreaDataObject"/> device.
    /// </summary>
    [AuditTrailClass(DomainCategory.Configuration, "IntrusionPanelAreaDeviceType")]
    [DataClass(typeof(OtherDevicesPackage), SecurityCheck = Secured.DirectRights)]
    public class IntrusionPanelAreaDataObject : CompositeDeviceDataObject, IAssignable
    {
        /// <summary>
        /// Gets the Intrusion panel device which this area belongs to
        /// </summary>
        public IntrusionPanelDeviceDataObject IntrusionPanelDevice
        {
            // Casts the composite owner to the panel type; a null owner gives null, and an owner
            // of any other type throws InvalidCastException.
            get { return (IntrusionPanelDeviceDataObject)((Composite)this).Owner; }
        }

        public IntrusionPanelAreaDataObject()
        {

        }

        /// <summary>
        /// Writes the display name straight to the backing field, while the number goes through the
        /// Number setter and so into the indexer.
        /// </summary>
        public IntrusionPanelAreaDataObject(string displayName, int number)
        {
            this._DisplayName = displayName;
            this.Number = number;
        }

        /// <summary>
        /// Gets or sets the area number.
        /// </summary>
        [AuditTrailMember(DomainType.UserDefined, "Number", IncludeMode.MandatoryInformative)]
        [DataMember]
        public int Number
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [Child]
        [DataMember(typeof(IntrusionPanelPointDataObject), Binding.Composite)]
        public ValueCollection<IntrusionPanelPointDataObject> Points
        {
            // Each read wraps the stored member value in a new ValueCollection, passing this area
            // as its owner argument.
            get { return new ValueCollection<IntrusionPanelPointDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Gets or sets the assignment flags for the device.
        /// </summary>
        [DataMember]
        public AssignmentState AssignmentState
        {
            // The state is kept as an int and cast back to AssignmentState on read, matching the
            // int conversion in the setter.
            get { return (AssignmentState)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }
    }
}
