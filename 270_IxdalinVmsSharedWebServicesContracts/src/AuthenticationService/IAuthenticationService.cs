namespace Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService
{
    using System.ServiceModel;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    /// <summary>
    /// Session-bound authentication service of the central server: opening the channel
    /// authenticates the caller, the operations then describe the session.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IAuthenticationService
    {
        [OperationContract]
        ValidationResult ValidateCredentials(AuthenticationMode authenticationMode, Credentials credentials, AuthApplicationType authApplicationType);

        [OperationContract]
        AuthenticationGroup GetAuthenticatedSessionGroup();

        [OperationContract]
        AuthenticatedSessionInfo GetAuthenticatedSessionInfo();

        [OperationContract]
        SiteAccess[] GetEmsSites();
    }
}
