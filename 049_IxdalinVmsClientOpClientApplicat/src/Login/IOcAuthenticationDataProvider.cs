namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    using Ixdalin.HostApplication.ApiHost;
    using Ixdalin.Vms.Core;
    /// <summary>Collects a user's logon data (dialog or given silently) and runs the logon with it.</summary>
    public interface IOcAuthenticationDataProvider
    {
        AuthenticationData AuthenticationData { get; }

        IOcAuthenticationDataProvider FallbackAuthDataProvider { get; }

        IOcAuthenticationDataProvider FourEyesAuthDataProvider { get; }

        AuthenticationResult Logon(IOcAuthentifier ocAuthentifier, bool isFourEyesLogon, AuthenticationResult firstLogonResult, ref bool wasCanceled);
    }
}
