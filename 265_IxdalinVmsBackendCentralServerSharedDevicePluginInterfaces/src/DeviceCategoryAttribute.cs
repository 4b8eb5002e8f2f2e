using System;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces
{
    /// <summary>
    /// Names a device class's data object type in the configuration, its device category and its device type id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DeviceCategoryAttribute : Attribute
    {
        public DeviceCategoryAttribute(Type dataObjectType, string categoryId, string deviceTypeId)
        {
            DataObjectType = dataObjectType;
            CategoryId = categoryId;
            DeviceTypeId = deviceTypeId;
        }

        public Type DataObjectType { get; }

        public string CategoryId { get; }

        public string DeviceTypeId { get; }
    }
}
