using System.Reflection;

using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
namespace ObjectRepository.Packages.OtherDevices.AccessControl
{
    /// <summary>
    /// Implementation of the credential reader data object.
    /// </summary>
    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Devices, "AcsCredentialReaderDeviceType")]
    public class CredentialReaderDeviceDataObject : CompositeDeviceDataObject, IAcsEntity, IAssignable
    {
        /// <summary>
        /// Gets or sets the ACS entity id.
        /// </summary>
        [DataMember]
        public string AcsEntityId
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the reader is configured to request manual authorization.
        /// </summary>
        [DataMember]
        public bool IsConfiguredToRequestManualAuthorization
        {
            // The cast unboxes straight to bool, so the store must hold a bool under this key.
            get => (bool)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <inheritdoc />
        [DataMember]
        public AssignmentState AssignmentState
        {
            // Stored as an int and cast back, so the enum's numeric values are what is saved;
            // renumbering AssignmentState changes how existing data reads.
            get => (AssignmentState)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }
    }
}
