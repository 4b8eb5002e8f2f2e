using System;
using System.Reflection;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.OtherDevices.TaskActivityMonitor
{
    /// <summary>
    /// Device that watches the activities of one task type. Install creates a single instance of it
    /// for video export tasks.
    /// </summary>
    [AuditTrailClass(DomainCategory.Configuration, "DeviceType_TaskActivityMonitor")]
    [DataClass(typeof(OtherDevicesPackage), SecurityCheck = Secured.None)]
    public class TaskActivityMonitorDeviceDataObject : DeviceDataObject
    {
        public TaskActivityMonitorDeviceDataObject()
        {
        }

        /// <param name="displayName">display name of the task activity monitor device</param>
        public TaskActivityMonitorDeviceDataObject(string displayName)
        {
            // Writes the backing field directly instead of going through the DisplayName property.
            this._DisplayName = displayName;
        }

        /// <param name="displayName">DisplayName of the TaskActivityMonitorDeviceDataObject</param>
        /// <param name="taskTypeId">Task type id, which task activities will be monitored by this TaskActivityMonitorDeviceDataObject instance</param>
        /// <param name="taskTypeName">Task type name, this value will be filtered in the Task Activity Monitor view</param>
        public TaskActivityMonitorDeviceDataObject(string displayName, Guid taskTypeId, string taskTypeName)
        {
            this._DisplayName = displayName;
            this.TaskTypeId = taskTypeId;
            this.TaskTypeName = taskTypeName;
        }

        [DataMember]
        public Guid TaskTypeId
        {
            get { return (Guid)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string TaskTypeName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
    }
}
