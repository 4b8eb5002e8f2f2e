using System.Reflection;

using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

using Ixdalin.Vms.Shared.Infrastructure.Services;
namespace ObjectRepository.Packages.OtherDevices.AccessControl
{
    /// <summary>
    /// Implementation of the ACS entrance device data object.
    /// </summary>
    [DataClass(typeof(OtherDevicesPackage))]
    public class EntranceDataObject : CompositeDeviceDataObject, IAcsEntity
    {
        /// <summary>
        /// Gets or sets the ACS entity id.
        /// </summary>
        [DataMember]
        public string AcsEntityId
        {
            // Same store-keyed accessor as the other ACS entities; the id is not checked here.
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets a collection of credential reader devices.
        /// </summary>
        [Child]
        [DataMember(typeof(CredentialReaderDeviceDataObject), Binding.Composite)]
        public ValueCollection<CredentialReaderDeviceDataObject> Readers => new ValueCollection<CredentialReaderDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this);

        /// <summary>
        /// Gets a collection of door devices.
        /// </summary>
        [Child]
        [DataMember(typeof(DoorDeviceDataObject), Binding.Composite)]
        public ValueCollection<DoorDeviceDataObject> Doors => new ValueCollection<DoorDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this);
    }
}
