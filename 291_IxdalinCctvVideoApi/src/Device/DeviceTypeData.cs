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

        /// <summary>The chip set name (248's ChipSet) of the type; empty or "None" when it has none.</summary>
        public string DeviceFamily { get; set; }

        /// <summary>The dual recording capability name (GenericRecordingCapabilityEnum); empty when not available.</summary>
        public string DualRecordingCapability { get; set; }

        /// <summary>The platform name (GenericDevicePlatformEnum).</summary>
        public string Platform { get; set; }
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
    /// The device types added to it. As an enum translator it names a type id by its type (an id it does not hold
    /// by its number, as Enum.ToString names an undefined value).
    /// </summary>
    public class DeviceTypeDataTranslator : IDeviceTypeDataTranslator, Detection.IDeviceEnumTranslator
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

        public string GetEnumString(int deviceTypeId)
        {
            return TryGetDataById(deviceTypeId, out DeviceTypeData data) ? data.DeviceType : deviceTypeId.ToString();
        }

        public IEnumerable<DeviceTypeData> GetAllData()
        {
            return deviceTypes;
        }
    }
}
