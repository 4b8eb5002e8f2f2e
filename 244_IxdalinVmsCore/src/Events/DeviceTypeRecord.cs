using System;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// One device type the event manager knows: its id, the category it belongs to and the
    /// configuration data object type its devices are made from (the values of a device class's
    /// DeviceCategory attribute).
    /// </summary>
    [Serializable]
    public class DeviceTypeRecord
    {
        public DeviceTypeRecord(Type deviceType, string categoryId, string deviceTypeId)
        {
            DeviceType = deviceType;
            CategoryId = categoryId;
            DeviceTypeId = deviceTypeId;
        }

        public Type DeviceType { get; }

        public string CategoryId { get; }

        public string DeviceTypeId { get; }
    }
}
