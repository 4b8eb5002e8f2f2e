using System;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Marks a device class with the configuration data object type its devices are made from, its
    /// category id and its device type id (the values of its DeviceTypeRecord).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DeviceCategory : Attribute
    {
        public DeviceCategory(Type deviceType, string categoryId, string deviceId)
        {
            DeviceType = deviceType;
            CategoryId = categoryId;
            DeviceId = deviceId;
        }

        public Type DeviceType { get; }

        public string CategoryId { get; }

        public string DeviceId { get; }
    }
}
