/*
 * Declares equality, hashing and text members for the event-specific part of an alarm key.
 */
namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.Correlation
{
    internal interface IEventTypeSpecificIdentifier
    {
        bool Equals(object other);
        int GetHashCode();
        string ToString();
    }
}
