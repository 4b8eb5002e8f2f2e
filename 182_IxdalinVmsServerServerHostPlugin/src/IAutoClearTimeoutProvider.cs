/*
 * Supplies a single integer auto-clear timeout value through one read-only property.
 */
namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    internal interface IAutoClearTimeoutProvider
    {
        int AutoClearTimeout { get; }
    }
}
