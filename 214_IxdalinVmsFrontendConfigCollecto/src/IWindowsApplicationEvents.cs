/*
 * Declares one event of the ActivateAppHandler delegate type.
 */
namespace Ixdalin.Vms.Frontend.ConfigCollector
{
    public interface IWindowsApplicationEvents
    {
        event ActivateAppHandler ActivateAppEvent;
    };
}
