using System;
using System.Linq;
using Ixdalin.StoreManagerUI;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Validation
{
    /// <summary>
    /// Checks the iSCSI types the configuration's storages use against the configuration manager's: a type it no
    /// longer defines, one it no longer supports, or one it names otherwise than the configuration gives the first
    /// finding; SUCCESS when every type is still the same.
    /// </summary>
    public class IscsiDeviceTypeValidator : IIscsiDeviceTypeValidator
    {
        private readonly ObjectBroker broker;

        public IscsiDeviceTypeValidator(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public IscsiDeviceTypeValidationResult ValidateIscsiDeviceTypes()
        {
            var supported = ConfigControl.SupportedIscsiTypesStatic;
            foreach (StorageTypeIScsi used in broker.GetAllObjects<VrmStorage>().Select(s => s.IScsiType).Where(t => !t.IsUnknown))
            {
                if (!Enum.IsDefined(typeof(ISCSIDeviceType), used.Minor))
                {
                    return IscsiDeviceTypeValidationResult.ISCSIDeviceType_No_More_Defined(used.Minor, used.Text);
                }

                var type = (ISCSIDeviceType)used.Minor;
                if (!supported.ContainsKey(type))
                {
                    return IscsiDeviceTypeValidationResult.ISCSIDeviceType_No_More_Supported(used.Minor, used.Text, type.ToString());
                }

                if (!string.Equals(supported[type].DbType, used.Text, StringComparison.Ordinal))
                {
                    return IscsiDeviceTypeValidationResult.ISCSIDeviceType_Supported_Name_Changed(type, used.Text, supported[type].DbType);
                }
            }

            return IscsiDeviceTypeValidationResult.SUCCESS;
        }
    }
}
