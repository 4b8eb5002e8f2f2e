/*
 * Lets a receiver take a whole batch of events in one call.
 */
namespace Ixdalin.Vms.SDK.Internal
{
    using System.Collections.Generic;

    internal interface IEventReceiverInternal
    {
        void OnEvent(IEnumerable<EventData> eventDataList);
    }
}
