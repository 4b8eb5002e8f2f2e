/*
 * Binds the caller's session to the thread that runs each WCF operation. The endpoint behavior
 * adds one shared initializer to every operation of the endpoint. Before each call that
 * initializer sets the thread security context from the current WCF session id, and after the call
 * it removes it. The extension element lets a config file attach the behavior to endpoints.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    class SessionContextInitializer : ICallContextInitializer
    {
        #region Fields

        /// <summary>
        /// Resolved from the IoC container once, when the initializer is created, and then used for
        /// every call.
        /// </summary>
        private readonly UserAuthenticationServiceBase userAuthenticationService =
                                                        IoCServiceProvider.ServiceProvider.GetObject<UserAuthenticationServiceBase>();

        #endregion

        #region ICallContextInitializer Members

        /// <summary>
        /// The null return becomes the correlation state passed to AfterInvoke, which ignores it.
        /// </summary>
        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            // Set ThreadSecurityContext from the current authentication data
            this.userAuthenticationService.LocalThreadSecurity.SetCurrentThreadSecurityContext(WcfAuthenticationData.Current.SessionId);
            return null;
        }

        public void AfterInvoke(object correlationState)
        {
            // Remove ThreadSecurity Data
            this.userAuthenticationService.LocalThreadSecurity.RemoveCurrentThreadSecurityContext();
        }

        #endregion ICallContextInitializer Members
    }
    
    public class SessionContextEndpointBehavior : IEndpointBehavior
    {
        #region Fields

        /// <summary>
        /// One instance per behavior, so all operations of the endpoint and all their calls share
        /// it.
        /// </summary>
        readonly ICallContextInitializer sessionContextInitializer = new SessionContextInitializer();

        #endregion Fields

        #region IEndpointBehavior Members

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            if (endpointDispatcher == null)
            {
                throw new ArgumentNullException("endpointDispatcher");
            }

            // Every operation gets the initializer, so no call on this endpoint runs without the
            // session context being set.
            foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
                operation.CallContextInitializers.Add(this.sessionContextInitializer);
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            
        }

        #endregion IEndpointBehavior Members
    }

    // This class and the xml element definition bring the above logic in the config file where ./configuration/system.serviceModel/behaviors.
    [ComVisible(false)]
    public class SessionContextBehaviorExtensionElement : BehaviorExtensionElement
    {
        #region Overrides

        /// <summary>
        /// Each use in config creates a new behavior, and with it a new initializer.
        /// </summary>
        protected override object CreateBehavior()
        {
            return new SessionContextEndpointBehavior();
        }

        public override Type BehaviorType
        {
            get { return typeof(SessionContextEndpointBehavior); }
        }

        #endregion
    }
}
