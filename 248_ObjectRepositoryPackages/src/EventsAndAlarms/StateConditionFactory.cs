/*
 * Finds or creates the state condition node for a pair of event type and condition text. Lookups
 * go through a dictionary keyed by the event type's object id plus the condition. Reload rebuilds
 * that dictionary from every EventStateConditionDataObject in the broker. Create adds each new
 * node to the broker, to the event type's children and to the dictionary.
 */
using System.Collections.Generic;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;


namespace ObjectRepository.Packages.EventsAndAlarms
{
    public class StateConditionFactory
    {
        #region Fields

        private ObjectBroker broker;
        private Dictionary<string, EventStateConditionDataObject> stateConditions;

        #endregion

        #region Constructors

        public StateConditionFactory(ObjectBroker broker)
        {
            this.broker = broker;
            Reload();
        }

        #endregion

        public void Reload()
        {
            // A new dictionary replaces the old one instead of clearing it.
            stateConditions = new Dictionary<string, EventStateConditionDataObject>();

            foreach (EventStateConditionDataObject item in broker[typeof(EventStateConditionDataObject)])
            {
                // The owner is read through Composite, which returns EventType. Two stored
                // conditions with the same key make Add throw ArgumentException.
                stateConditions.Add(GetKey((EventTypeDataObject)((Composite)item).Owner, item.StateCondition), item);
            }
        }

        private EventStateConditionDataObject Create(EventTypeDataObject eventTypeDataObject, string stateCondition)
        {
            EventStateConditionDataObject item = new EventStateConditionDataObject();

            // The new node is registered with the broker and attached to its event type before its
            // display name and condition are set.
            broker.Add(item);

            eventTypeDataObject.Children.Add(item);

            item.DisplayName = eventTypeDataObject.DisplayName;
            item.StateCondition = stateCondition;

            string key = GetKey(eventTypeDataObject, stateCondition);
            stateConditions.Add(key, item);

            return item;
        }

        private string GetKey(EventTypeDataObject eventTypeDataObject, string stateCondition)
        {
            // For an event type whose id text is abc, condition On gives the key abc_On and a null
            // condition gives abc.
            return DataObject.GetObjectId(eventTypeDataObject).ToString() + (stateCondition != null ? "_" + stateCondition : "");
        }

        public EventStateConditionDataObject GetItem(EventTypeDataObject eventTypeDataObject, string stateCondition)
        {
            string key = GetKey(eventTypeDataObject, stateCondition);

            EventStateConditionDataObject item;

            if (stateConditions.TryGetValue(key, out item))
            {
                return item;
            }

            // A miss creates and caches the node, so later calls with the same pair return that
            // same node.
            return Create(eventTypeDataObject, stateCondition);
        }
    }
}
