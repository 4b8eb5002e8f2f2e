/*
 * Supplies the current user's name as one read-only string.
 */
namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    internal interface IUserNameProvider
    {
        string CurrentUserName { get; }
    }
}
