using System.Collections.Generic;

namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>
    /// A video device type: its numeric id, its name and the driver (programmatic id) serving it.
    /// </summary>
    public class DeviceTypeData
    {
        public int DeviceTypeId { get; set; }

        public string DeviceType { get; set; }

        public string ProgId { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// Looks device types up by id or by name.
    /// </summary>
    public interface IDeviceTypeDataTranslator
    {
        bool TryGetDataById(int deviceTypeId, out DeviceTypeData data);

        bool TryGetDataByType(string deviceType, out DeviceTypeData data);

        IEnumerable<DeviceTypeData> GetAllData();
    }

    /// <summary>
    /// The device types added to it.
    /// </summary>
    public class DeviceTypeDataTranslator : IDeviceTypeDataTranslator
    {
        private readonly List<DeviceTypeData> deviceTypes = new List<DeviceTypeData>();

        public List<DeviceTypeData> DeviceTypes => deviceTypes;

        public bool TryGetDataById(int deviceTypeId, out DeviceTypeData data)
        {
            data = deviceTypes.Find(d => d.DeviceTypeId == deviceTypeId);
            return data != null;
        }

        public bool TryGetDataByType(string deviceType, out DeviceTypeData data)
        {
            data = deviceTypes.Find(d => d.DeviceType == deviceType);
            return data != null;
        }

        public IEnumerable<DeviceTypeData> GetAllData()
        {
            return deviceTypes;
        }
    }
}
