/*
 * Contract for deriving an event's optional event-specific identifier, which may be null.
 */
using Ixdalin.Vms.Shared.Events.EventInterfaces;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.Correlation
{
    internal interface IEventTypeSpecificIdentifierFactory
    {
        IEventTypeSpecificIdentifier CreateEventTypeSpecificIdentifier(IEvent anEvent);
    }
}
