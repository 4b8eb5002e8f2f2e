/*
 * Represents one alarm raised by an event. It holds a display name, comment, state, random id and
 * the triggering event, and keeps a link to the alarm setting that produced it. The constructor
 * copies the setting's title, server id and object id. The setting object and the server id are
 * not serialized, so after deserialization only the stored object id remains. AlarmSettingItem
 * then fetches the setting from the object broker on first read and falls back to a default item,
 * using whatever ServerId holds at that moment, which is Guid.Empty unless it was set again.
 */
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using System;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using ObjectRepository.Types;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService
{
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Could not avoid the coupling.")]
    public class Alarm : IAlarm
    {
        #region Fields

        /// <summary>
        /// Not serialized; after deserialization the AlarmSettingItem getter rebuilds it from
        /// alarmSettingItemId.
        /// </summary>
        [field: NonSerialized]
        private AlarmSettingItem alarmSettingItem;
        [field: NonSerialized]
        private Guid serverId;

        private string displayName = string.Empty;
        private string comment = string.Empty;
        /// <summary>
        /// Set to ObjectId.Null when the alarm came from a DefaultAlarmSettingItem, so the getter
        /// skips the broker lookup and builds a fresh default instead.
        /// </summary>
        private ObjectId alarmSettingItemId;
        private IEvent triggeringEvent;
        private AlarmState state;
        private Guid id;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// A null setting leaves the display name empty, the server id at Guid.Empty and
        /// alarmSettingItemId at its default value; every alarm gets a new random id and starts in
        /// UndefinedIncomingEvent.
        /// </summary>
        internal Alarm(AlarmSettingItem alarmSettingItem, IEvent triggeringEvent)
        {
            this.alarmSettingItem = alarmSettingItem;
            if (alarmSettingItem != null)
            {
                alarmSettingItemId = alarmSettingItem is DefaultAlarmSettingItem ? ObjectId.Null : alarmSettingItem.GetObjectId();
                displayName = alarmSettingItem.Title;
                serverId = alarmSettingItem.ServerId;
            }

            this.triggeringEvent = triggeringEvent;
            id = Guid.NewGuid();
            state = AlarmState.UndefinedIncomingEvent;
        }

        #endregion Constructors

        #region Properties

        public Guid ServerId
        {
            get
            {
                return serverId;
            }
            set
            {
                serverId = value;
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Is a property.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Could not avoid the coupling.")]
        public IAlarmSettingItem AlarmSettingItem
        {
            get
            {
                if (alarmSettingItem == null)
                {
                    if (alarmSettingItemId != ObjectId.Null)
                    {
                        // The explicit cast throws if the broker returns an object of a type other
                        // than AlarmSettingItem.
                        var objectBroker = IoCServiceProvider.ServiceProvider.GetObject<IObjectBroker>("CurrentObjectBroker");
                        alarmSettingItem = (AlarmSettingItem)objectBroker.GetObjectById(this.alarmSettingItemId, serverId);
                    }

                    // Covers both an alarm with no stored setting id and a broker lookup that
                    // returned null; the default is cached in the field, so later reads return the
                    // same object.
                    if (alarmSettingItem == null)
                    {
                        alarmSettingItem = new DefaultAlarmSettingItem();
                        alarmSettingItem.Title = DisplayName;
                        alarmSettingItem.Priority = 20;
                    }
                }

                return alarmSettingItem;
            }
        }

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public AlarmState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public string Comment
        {
            get
            {
                return comment;
            }

            // Only code in the same assembly can change the comment.
            internal set
            {
                comment = value;
            }
        }

        public IEvent TriggeringEvent
        {
            get { return triggeringEvent; }
        }

        #endregion Properties
    }
}
