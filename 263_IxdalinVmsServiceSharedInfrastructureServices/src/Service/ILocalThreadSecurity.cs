namespace Ixdalin.Vms.Service.Service.Shared.Services
{
    /// <summary>
    /// The security context (session) a server thread works for while it serves a call.
    /// </summary>
    public interface ILocalThreadSecurity
    {
        void SetCurrentThreadSecurityContext(string uri);

        void RemoveCurrentThreadSecurityContext();

        string GetCurrentThreadSecurityContext();
    }
}
