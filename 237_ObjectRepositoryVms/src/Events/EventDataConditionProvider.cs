/*
 * Yields the data objects that can act as selectors for an event data condition kind, read from
 * the object broker given to the constructor. Only the subject groups kind returns real objects;
 * any other kind yields a single null element, not an empty sequence.
 */
using System.Collections.Generic;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.OtherDevices.VideoAnalytic;

namespace ObjectRepository.Vms.Events
{
    /// <summary>
    /// Gets possible data by an evend data object conditions.
    /// </summary>
    public class EventDataConditionProvider
    {
        private IObjectBroker broker;

        public EventDataConditionProvider(IObjectBroker broker)
        {
            this.broker = broker;
        }

        /// <summary>
        /// Returns possible data for the given condition
        /// </summary>
        /// <param name="eventDataConditionKindMethod">condition</param>
        public IEnumerable<CoreDataObject> GetEventSelectors(EventDataConditionKindEnum eventDataConditionKindMethod)
        {
            // The method is an iterator, so the broker is read only when the caller enumerates;
            // each element must cast to SubjectGroupDataObject or the loop throws.
            if (eventDataConditionKindMethod == EventDataConditionKindEnum.SubjectGroups)
            {
                var sgDO_Collection = this.broker[typeof(SubjectGroupDataObject)];
                foreach (SubjectGroupDataObject sgDO in sgDO_Collection)
                {
                    yield return sgDO;
                }
            }
            else
                yield return null;
        }


    }
}
