using System.Collections.Generic;
using System.Reflection;

using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

using log4net;

using ILogger = log4net.ILog;

using Ixdalin.Infrastructure.ArgumentGuard;

namespace ObjectRepository.Packages.OtherDevices.AccessControl
{
    /// <summary>
    /// DataObject which holds all AccessControlSystemDeviceDataObjects. It is used for auditrail
    /// logging of relations between the AccessControlSystemDeviceDataObjects.
    /// </summary>
    [DataClass(typeof(OtherDevicesPackage))]
    [InstanceLimit(1)]
    public class AccessControlStructureDataObject : CoreDataObject
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(AccessControlStructureDataObject));

        /// <summary>
        /// Gets all AccessControlSystemDeviceDataObjects
        /// </summary>
        /// <returns>List of AccessControlSystemDeviceDataObject</returns>
        public IList<AccessControlSystemDeviceDataObject> Devices()
        {
            // Returns a copy, so callers can sort or filter the list without touching the stored
            // child collection; use AddDevice and RemoveDevice to change it.
            return new List<AccessControlSystemDeviceDataObject>(this.DevicesImp);
        }

        /// <summary>
        /// Gets a collection of AccessControlSystemDeviceDataObjects.
        /// </summary>
        [DataMember(typeof(AccessControlSystemDeviceDataObject), Binding.Composite)]
        [Child]
        internal ValueCollection<AccessControlSystemDeviceDataObject> DevicesImp => new ValueCollection<AccessControlSystemDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this);

        /// <summary>
        /// Adds a AccessControlSystemDeviceDataObject to the internal list.
        /// </summary>
        /// <param name="device"> the object to add</param>
        public void AddDevice(AccessControlSystemDeviceDataObject device)
        {
            // Null is rejected before Contains, so the debug messages below can always read
            // DisplayName.
            ArgumentGuard.VerifyNullObject(device, nameof(device));
            // Adding a device that is already present is a no-op apart from a debug entry, which
            // keeps the list free of duplicates.
            if (!this.DevicesImp.Contains(device))
            {
                // DevicesImp builds a new wrapper on each read, so every step goes straight to the
                // stored collection and nothing is cached between the check and the add.
                this.DevicesImp.Add(device);
                Logger.DebugFormat("AccessControlSystemDeviceDataObject \"{0}\" successfully added to internal list.", device.DisplayName);
            }
            else
            {
                Logger.DebugFormat("AccessControlSystemDeviceDataObject \"{0}\" is already element of internal list.", device.DisplayName);
            }
        }

        /// <summary>
        /// Removes an AccessControlSystemDeviceDataObject from the internal list.
        /// </summary>
        /// <param name="device">the AccessControlSystemDeviceDataObject to remove</param>
        /// <returns>True, if the AccessControlSystemDeviceDataObject has been removed successfully</returns>
        public bool RemoveDevice(AccessControlSystemDeviceDataObject device)
        {
            ArgumentGuard.VerifyNullObject(device, nameof(device));
            // Removing a device that is not in the list is not an error; the caller learns of it
            // only through the false result.
            if (this.DevicesImp.Contains(device))
            {
                this.DevicesImp.Remove(device);
                Logger.DebugFormat("AccessControlSystemDeviceDataObject \"{0}\" successfully removed from internal list.", device.DisplayName);
                return true;
            }

            Logger.DebugFormat("AccessControlSystemDeviceDataObject \"{0}\" is not element of internal list.", device.DisplayName);
            return false;
        }
    }
}
