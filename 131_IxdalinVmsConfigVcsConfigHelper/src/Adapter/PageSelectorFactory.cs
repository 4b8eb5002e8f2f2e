/*
 * Stores the configuration control provider and VRM connector used to build page selectors, and
 * formats data objects for debug logs.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Config.VcsConfigHelper.Adapter.Interfaces;
using Ixdalin.Vms.Config.VcsConfigHelper.Adapter.Interfaces.PageSelector;
using Ixdalin.Vms.Config.VcsConfigHelper.Adapter.PageSelector;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Adapter
{
    partial class PageSelectorFactory : IPageSelectorFactory
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PageSelectorFactory));
        private readonly IConfigControlProvider configControlProvider;
        private readonly IVrmConnector vrmConnector;

        public PageSelectorFactory(IConfigControlProvider configControlProvider, IVrmConnector vrmConnector)
        {
            this.configControlProvider = configControlProvider;
            this.vrmConnector = vrmConnector;
        }

        /// <summary>
        /// Returns Null for null, the type name with its CmlibConnection for a CmlibDevice, and the
        /// type name with its ToString text otherwise. For example, a CmlibDevice whose connection
        /// string is abc gives "TypeName (abc)".
        /// </summary>
        private static string ToDebugString(DataObject dataObject)
        {
            if (dataObject == null)
            {
                return "Null";
            }

            var cmlibDevice = dataObject as ICmlibDevice;
            if (cmlibDevice == null)
            {
                return string.Format("{0} ({1})", dataObject.GetType().Name, dataObject);
            }
            return string.Format("{0} ({1})", dataObject.GetType().Name, cmlibDevice.CmlibConnection);
        }
    }
}
