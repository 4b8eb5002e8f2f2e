/*
 * Hosts UserPreferenceService under the backend web service framework by opening a WCF ServiceHost
 * on Start and closing it on Stop. Pause and Continue leave the host running unchanged.
 */
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using System.ServiceModel;

namespace Ixdalin.Vms.Backend.WebServices.UserPreferences
{
    public class UserPreferenceServiceHost : IGartevoWebService
    {
        private ServiceHost _serviceHost;
        public UserPreferenceServiceHost()
        {
        }

        public string Name => "UserPreferenceService";
 
        public string Description => "Provides access to the user preference data";
 
        public void Start()
        {
            _serviceHost = new ServiceHost(typeof(UserPreferenceService));
            _serviceHost.Open();
        }
 
        public void Stop()
        {
            // A null or already closed host is skipped, so Stop can run before Start or more than
            // once.
            if (_serviceHost != null && _serviceHost.State != CommunicationState.Closed)
            {
                _serviceHost.Close();
            }
            // Cleared so the next Start builds a new host, since a closed ServiceHost cannot be
            // reopened.
            _serviceHost = null;
        }
 
        public void Pause()
        {
        }
 
        public void Continue()
        {
        }
    }
}
