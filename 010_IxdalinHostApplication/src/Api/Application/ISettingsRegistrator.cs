namespace Ixdalin.HostApplication.Api.Application
{
    /// <summary>
    /// Registers the application's settings once the user is authenticated; wired under the
    /// name "AuthenticatedSettingsRegistry".
    /// </summary>
    public interface ISettingsRegistrator
    {
        void RegisterSettings();
    }
}
