/*
 * Keeps one shared instance for each distinct combination of event settings. Reload fills a
 * dictionary from every IEventSettingItem the broker holds, using EventSettingEqualityProvider so
 * equal settings collapse onto the first instance found. GetItem then returns that shared
 * instance, or caches the caller's item as the new one.
 */
using System;
using System.Collections.Generic;
using log4net;
using ObjectRepository.Packages.EventsAndAlarms.FlyWeightFactory;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms.SettingFactory
{
    public class EventSettingItemFactory
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(EventSettingItemFactory));

        private ObjectBroker broker;
        /// <summary>
        /// Key and value are the same instance, and the value is what callers get back. Cached
        /// items must keep their setting values unchanged, because their hash is computed from
        /// those values.
        /// </summary>
        private Dictionary<IEventSettingItem, IEventSettingItem> eventSettings = new Dictionary<IEventSettingItem, IEventSettingItem>(new EventSettingEqualityProvider<IEventSettingItem>());

        public EventSettingItemFactory(ObjectBroker broker)
        {
            this.broker = broker;
            Reload();
        }

        public void Reload()
        {
            eventSettings.Clear();

            foreach (IEventSettingItem eventSetting in broker[typeof(IEventSettingItem)])
            {
                // The check runs once per enumerated item and only logs; loading continues either
                // way.
                if( broker.Transaction.Level == -1 )
                {
                    logger.ErrorFormat( "No existing Transaction\n {0}", Environment.StackTrace );
                }

                // When an item equals one already loaded, the earlier instance stays and this one
                // is skipped.
                if (eventSettings.ContainsKey(eventSetting))
                {
                    continue;
                }

                eventSettings.Add(eventSetting, eventSetting);
            }
        }

        public IEventSettingItem GetItem(IEventSettingItem item)
        {
            if (item == null)
            {
                // A null request is replaced by a new EventSettingItem, which is then looked up
                // and cached like any other item.
                item = new EventSettingItem();
            }

            IEventSettingItem outItem;
            if (eventSettings.TryGetValue(item, out outItem))
            {
                // A cached instance that was removed from the broker is dropped and the call
                // repeats with the item that was asked for.
                if (broker.IsRemoved(outItem))
                {
                    eventSettings.Remove(item);
                    // After the removal no equal key remains, so the repeated call takes the else
                    // branch, caches item and returns it. The recursion therefore goes only one
                    // level deep.
                    return GetItem(item);
                }
                return outItem;
            }
            else
            {
                eventSettings.Add(item, item);
                return item;
            }
        }
    }
}
