using ObjectRepository.Packages.Devices;
using ObjectRepository.Toolkit;

namespace Ixdalin.Vms.Config.SharedMenuProviders
{
    /// <summary>
    /// Bypass state of tree items; written from its caller (127's logical tree image provider).
    /// </summary>
    public class ChangeBypassStateMenuProvider
    {
        private static readonly DataObjectProvider ObjectProvider = new DefaultObjectProvider();

        /// <summary>
        /// The device behind a tree tag (a device or a logical tree node linking one), else null.
        /// </summary>
        public static DeviceDataObject GetDataObjectFromTag(object tag)
        {
            return tag == null ? null : ObjectProvider.Object(tag) as DeviceDataObject;
        }
    }
}
