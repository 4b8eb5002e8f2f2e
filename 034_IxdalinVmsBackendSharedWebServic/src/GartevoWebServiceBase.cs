/*
 * Base for hosted web services: it loads per-service settings from app config keys built from the
 * service name, and opens or closes a WCF ServiceHost that a derived class must supply through
 * Host.
 */
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    public class GartevoWebServiceBase : IGartevoWebService
    {
        #region Properties
        protected bool Secure { get; set; }
        protected int Port { get; set; }
        protected string Base { get; set; }
        protected string Service { get; set; }
        protected string CertName { get; set; }
        protected X509Certificate2 Certificate { get; set; }

        protected ServiceHost Host { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Keys are Name plus a suffix, so a class named FooService reads FooService_Port; a
        /// non-empty certificate value is loaded as a certificate file path, and an empty one
        /// clears both certificate fields.
        /// </summary>
        public virtual void GetDefaults()
        {
            var name = Name;

            this.Secure = Config.Bool(name + "_Secure");
            this.Port = Config.Int32Value(name + "_Port");
            this.Base = Config.Get(name + "_Base");
            this.Service = Config.Get(name + "_Address");
            this.CertName = Config.Get(name + "_Certificate");

            if (!string.IsNullOrEmpty(CertName))
            {
                Certificate = new X509Certificate2(X509Certificate.CreateFromCertFile(CertName));
                return;
            }

            CertName = null;
            Certificate = null;
        }

        /// <summary>
        /// Host is never assigned in this class, so it must be set before Start is called.
        /// </summary>
        public virtual void Start()
        {
            // open service host
            Host.Open();
        }

        public virtual void Stop()
        {
            // close service host to stop service
            switch (Host.State)
            {
                // A faulted host cannot close gracefully, so it is aborted; hosts in the Created,
                // Closing or Closed state are left as they are.
                case CommunicationState.Faulted:
                    Host.Abort();
                    break;
                case CommunicationState.Opening:
                case CommunicationState.Opened:
                    Host.Close();
                    break;
            }
        }

        public virtual void Pause()
        {
        }

        public virtual void Continue()
        {
        }
        #endregion

        #region IGartevoWebService

        public virtual string Name => GetType().Name;

        public virtual string Description => "Base class for service host implementations";

        #endregion IGartevoWebService
    }
}
