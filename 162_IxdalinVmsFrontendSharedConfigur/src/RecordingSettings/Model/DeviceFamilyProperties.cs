/*
 * Records which of the four encoder families appear among a model's cameras, as four flags that
 * start as false.
 */
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    public class DeviceFamilyProperties
    {
        public DeviceFamilyProperties()
        {
            IsVipxInUse = false;
            IsArmInUse = false;
            IsArmHdInUse = false;
            IsVsgInUse = false;
        }

        public bool IsVipxInUse { get; set; }

        public bool IsArmInUse { get; set; }

        public bool IsArmHdInUse { get; set; }

        public bool IsVsgInUse { get; set; }

        /// <summary>
        /// The families in use, from the model's cameras per family (RecordingDataModel.GetDeviceFamilyUsage).
        /// </summary>
        public static implicit operator DeviceFamilyProperties(System.Collections.Generic.Dictionary<EncoderType, int> usage)
        {
            // Only key presence counts; the camera numbers are ignored. Lookups work with newly
            // created EncoderType keys because EncoderType equality and hashing use Family alone.
            // The dictionary must not be null.
            return new DeviceFamilyProperties
            {
                IsVipxInUse = usage.ContainsKey(new EncoderType(EncoderTypeEnum.Vipx)),
                IsArmInUse = usage.ContainsKey(new EncoderType(EncoderTypeEnum.Arm)),
                IsArmHdInUse = usage.ContainsKey(new EncoderType(EncoderTypeEnum.ArmHd)),
                IsVsgInUse = usage.ContainsKey(new EncoderType(EncoderTypeEnum.Vsg))
            };
        }
    }
}
