using System.Reflection;

using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.OtherDevices.AccessControl
{
    /// <summary>
    /// Data object representing an AccessControler.
    /// </summary>
    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_AccessController")]
    public class AccessControllerDeviceDataObject : CompositeDeviceDataObject, IAcsEntity
    {
        /// <summary>
        /// Gets/sets the ACS entity id.
        /// </summary>
        [DataMember]
        public string AcsEntityId
        {
            // The value lives in the object's data store, keyed by this accessor's own method;
            // renaming the property changes the key, so the getter and setter must keep matching
            // names.
            get => (string)this[MethodBase.GetCurrentMethod()];
            // Stored as given, including null; nothing here checks the id's format or uniqueness.
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets a collection of assigned entrances.
        /// </summary>
        [DataMember(typeof(EntranceDataObject), Binding.Composite)]
        [Child]
        public ValueCollection<EntranceDataObject> Entrances => new ValueCollection<EntranceDataObject>(this[MethodBase.GetCurrentMethod()], this);

        /// <summary>
        /// Gets a collection of assigned relays.
        /// </summary>
        [DataMember(typeof(ControllerRelayDeviceDataObject), Binding.Composite)]
        [Child]
        public ValueCollection<ControllerRelayDeviceDataObject> Relays => new ValueCollection<ControllerRelayDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this);

        /// <summary>
        /// Gets a collection of assigned inputs.
        /// </summary>
        [DataMember(typeof(ControllerInputDeviceDataObject), Binding.Composite)]
        [Child]
        public ValueCollection<ControllerInputDeviceDataObject> Inputs => new ValueCollection<ControllerInputDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this);
    }
}
