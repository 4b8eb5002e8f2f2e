/*
 * Hosts SystemSettingsService through ServiceHostMgr and describes it to the web-service framework
 * with a fixed name and description. Pause and Continue are accepted but do nothing.
 */
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.WcfServiceHost;

namespace Ixdalin.Vms.Backend.WebServices.SystemSettings
{
    public class SystemSettingsServiceHost : ServiceHostMgr<SystemSettingsService>, IGartevoWebService
    {
        #region IGartevoWebService Members

        public string Name
        {
            get { return "SystemSettingsService"; }
        }

        public string Description
        {
            get { return "Configuring system settings (time settings, network settings, etc)."; }
        }

        public void Pause()
        {
        }

        public void Continue()
        {
        }

        #endregion
    }
}
