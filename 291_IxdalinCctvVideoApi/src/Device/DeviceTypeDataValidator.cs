using System.Collections.Generic;

namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>
    /// Checks the device types of a translator: each id and each type name may stand only once, or a lookup by
    /// it would find only the first.
    /// </summary>
    public class DeviceTypeDataValidator : IDeviceTypeDataValidator
    {
        private readonly IDeviceTypeDataTranslator translator;

        public DeviceTypeDataValidator(IDeviceTypeDataTranslator translator)
        {
            this.translator = translator;
        }

        public string ValidateDeviceData()
        {
            var ids = new HashSet<int>();
            var types = new HashSet<string>();
            foreach (DeviceTypeData data in translator.GetAllData())
            {
                if (!ids.Add(data.DeviceTypeId))
                {
                    return string.Format("The device type id {0} is given more than once ({1}).", data.DeviceTypeId, data.DeviceType);
                }

                if (!types.Add(data.DeviceType))
                {
                    return string.Format("The device type {0} is given more than once (id {1}).", data.DeviceType, data.DeviceTypeId);
                }
            }

            return null;
        }
    }
}
