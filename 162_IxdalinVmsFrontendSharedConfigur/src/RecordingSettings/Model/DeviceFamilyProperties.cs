namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>
    /// Every flag starts false until a device of that family is seen.
    /// </summary>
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
    }
}
