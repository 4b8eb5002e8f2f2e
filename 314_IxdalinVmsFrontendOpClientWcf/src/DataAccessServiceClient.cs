/*
 * Logs the operator on at a server by opening the data access service's session. Each way the
 * server can refuse is mapped to a core AuthenticationResult, and on success the session info is
 * kept. ConnectAndAuthenticate must succeed before AuthenticatedSessionInfo holds a value.
 */
using System;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceModel.Security;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using log4net;
using ServiceAuthenticationResult = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationResult;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// Client of the server's data access service. Opening its session with the user's
    /// credentials is the logon at the server: the server refuses the channel with the reason
    /// (InvalidCredentialException for wrong credentials, the MessageSecurityException around the
    /// server's fault for AccessDenied, AuthenticationException naming any other result), and an
    /// accepted session tells who is logged on.
    /// </summary>
    public sealed class DataAccessServiceClient : SingleSiteClient<IDataAccessService, IDataAccessServiceClient>, IDataAccessServiceClient
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DataAccessServiceClient));

        public DataAccessServiceClient(ICentralServerProxyInfo parent, IClient<IDataAccessService> communicationClient)
            : base(parent, communicationClient)
        {
        }

        public AuthenticatedSessionInfo AuthenticatedSessionInfo { get; private set; }

        public AuthenticationResult ConnectAndAuthenticate()
        {
            // Reset first, so a failed logon never leaves the info of an earlier session.
            AuthenticatedSessionInfo = null;
            try
            {
                AuthenticatedSessionInfo = Client.Session.CallOperation(service => service.GetAuthenticatedSessionInfo());
                return AuthenticationResult.Succeeded;
            }
            catch (InvalidCredentialException e)
            {
                Logger.InfoFormat("{0}: credentials refused: {1}", Parent.ServerName, e.Message);
                return AuthenticationResult.InvalidCredentials;
            }
            catch (AuthenticationException e)
            {
                Logger.InfoFormat("{0}: logon refused: {1}", Parent.ServerName, e.Message);
                ServiceAuthenticationResult serviceResult;
                // The reason is the last word of the message. With no space, LastIndexOf gives -1
                // and the index 0 takes the whole message.
                var reason = e.Message.Substring(e.Message.LastIndexOf(' ') + 1);
                // Enum.TryParse also accepts a number or an unknown name as text. A word that does
                // not parse maps to AccessDenied.
                return Enum.TryParse(reason, out serviceResult)
                    ? serviceResult.ConvertToCoreAuthenticationResult()
                    : AuthenticationResult.AccessDenied;
            }
            catch (MessageSecurityException e)
            {
                Logger.InfoFormat("{0}: logon refused: {1}", Parent.ServerName, e.InnerException?.Message ?? e.Message);
                // ClientCredentialsHelper reads the server's result out of the security exception,
                // and it is then converted to the core enum.
                return ClientCredentialsHelper.GetAuthenticationResult(e).ConvertToCoreAuthenticationResult();
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException || e is ObjectDisposedException)
            {
                Logger.InfoFormat("{0}: data access service not reachable: {1}", Parent.ServerName, e.Message);
                return AuthenticationResult.ServerNotAvailable;
            }
        }

        public AuthenticationGroupEntity GetLoggedInUsersGroup()
        {
            return Client.Session.CallOperation(service => service.GetLoggedInUsersGroup());
        }
    }
}
