namespace Ixdalin.Vms.Config.VcsConfigHelper.Validation
{
    /// <summary>Checks the iSCSI device types of the configuration manager against those used so far.</summary>
    public interface IIscsiDeviceTypeValidator
    {
        IscsiDeviceTypeValidationResult ValidateIscsiDeviceTypes();
    }
}
