/*
 * Represents a keyboard whose display name is fixed to the IntuiKey resource string, so every
 * instance shows the same name and the name can't be renamed. The keyboard's serial port link is
 * kept in the base member store.
 */
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Reflection;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// IntuiKey DataObject
    /// </summary>
    [DataClass(typeof(VmsPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Keyboard", true)]
    public class IntuiKeyDataObject : KeyboardDataObject, INamedObject
    {
        public static string Name
        {
            get
            {
                return Res.IntuiKey;
            }
        }

        private IntuiKeyDataObject()
        {
        }

        /// <summary>
        /// Sets only the connection.
        /// </summary>
        public IntuiKeyDataObject(SerialPortDataObject connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Returns the name of this keyboard
        /// </summary>
        public override string DisplayName
        {
            get 
            {
                return Name;
            }
            set
            {
                // The name always comes from Res.IntuiKey, so any attempt to assign it throws.
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Sets or gets the connection.
        /// </summary>
        [DataMember(Binding.Aggregate)]
        public SerialPortDataObject Connection
        {
            get
            {
                // The stored value is cast to DataObject first and then to SerialPortDataObject,
                // so a different DataObject type stored here makes the getter throw.
                return (SerialPortDataObject)(DataObject)base[MethodBase.GetCurrentMethod()];
            }
            set
            {
                base[MethodBase.GetCurrentMethod()] = value;
            }
        }
    }
}
