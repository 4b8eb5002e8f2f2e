/*
 * Gives the user access pages their data access objects, each reading configuration from an
 * ObjectBroker. ObjectBrokerDAOProvider.GetDAO looks up the requested interface type in its cache.
 * On a miss it calls the broker factory and builds the matching DAO in Create, and later requests
 * for that type reuse the same instance until Invalidate empties the cache. UserGroupDAO and
 * EventTypeDAO also cache one DTO per data object, so repeated lookups return the same DTO and
 * edits made through it stay visible. The other DAOs build new DTO lists from the broker on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.MultisiteServer;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.UserAccessManagement.DataAccessObjectLayer
{
    /// <summary>
    /// The DAOs over the configuration the page edits (the broker is asked for on each new DAO). Each DAO is made
    /// once and keeps the DTOs it read until Invalidate.
    /// </summary>
    internal class ObjectBrokerDAOProvider : IStatefulObjectBrokerDAOProvider
    {
        /// <summary>
        /// Called once per DAO created, not once per GetDAO call; the ObjectBroker constructor
        /// wraps a fixed broker, so every DAO then shares that broker.
        /// </summary>
        private readonly Func<ObjectBroker> broker;
        /// <summary>
        /// Keyed by the exact interface type requested; each value is the DAO that Create built for
        /// that key, which GetDAO casts back to T.
        /// </summary>
        private readonly Dictionary<Type, object> daos = new Dictionary<Type, object>();

        internal ObjectBrokerDAOProvider(Func<ObjectBroker> broker)
        {
            this.broker = broker;
        }

        /// <summary>Over one configuration (P4's wiring: the reports' model provider on the logged-on configuration).</summary>
        internal ObjectBrokerDAOProvider(ObjectBroker broker)
            : this(() => broker)
        {
        }

        public T GetDAO<T>()
        {
            object dao;
            // On a miss the broker factory runs and the new DAO is stored before returning, so two
            // GetDAO<IServerDAO>() calls yield one ServerDAO. An unsupported T throws from Create
            // before the assignment, so no entry is stored for it.
            if (!daos.TryGetValue(typeof(T), out dao))
            {
                dao = daos[typeof(T)] = Create(typeof(T), broker());
            }
            // Cannot fail for stored entries, because Create returns a class that implements the
            // very interface used as the key.
            return (T)dao;
        }

        public void Invalidate()
        {
            // Drops every DAO and with them the DTOs that UserGroupDAO and EventTypeDAO cached.
            // The next GetDAO calls the broker factory again, so a different broker from the
            // factory takes effect only after this.
            daos.Clear();
        }

        /// <summary>
        /// Matches exact types only: asking for a concrete class such as UserGroupDAO, or for any
        /// interface not listed, reaches the ArgumentException. EventTypeDAO gets no broker because
        /// it only wraps the data objects handed to it.
        /// </summary>
        private static object Create(Type type, ObjectBroker broker)
        {
            if (type == typeof(IUserGroupDAO)) return new UserGroupDAO(broker);
            if (type == typeof(ILogicalTreeDAO)) return new LogicalTreeDAO(broker);
            if (type == typeof(IEventTypeDAO)) return new EventTypeDAO();
            if (type == typeof(IEventTypeDevicesDAO)) return new EventTypeDevicesDAO(broker);
            if (type == typeof(IDecoderChannelDAO)) return new DecoderChannelDAO(broker);
            if (type == typeof(IAnalogMonitorGroupDAO)) return new AnalogMonitorGroupDAO(broker);
            if (type == typeof(IConfigPermissionsDirectiveDAO)) return new ConfigPermissionsDirectiveDAO(broker);
            if (type == typeof(IServerDAO)) return new ServerDAO(broker);
            if (type == typeof(IServerListDAO)) return new ServerListDAO(broker);
            throw new ArgumentException("No DAO for " + type.Name);
        }
    }

    /// <summary>
    /// A user group's DTO, one per group. The DTOs edit the group's own objects (ConfigPermissionsDirectiveDto), which
    /// the broker's transaction saves, so the Update steps have no rows left to write.
    /// </summary>
    internal class UserGroupDAO : IUserGroupDAO
    {
        private readonly ObjectBroker broker;
        /// <summary>
        /// One DTO per group data object for the lifetime of this DAO, so every caller asking for
        /// the same group gets the same DTO instance.
        /// </summary>
        private readonly Dictionary<UserGroupBaseDataObject, UserGroupDto> userGroups = new Dictionary<UserGroupBaseDataObject, UserGroupDto>();

        internal UserGroupDAO(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public UserGroupDto FindUserGroup(UserGroupBaseDataObject userGroup)
        {
            // Takes the same cached path as RetrieveUserGroup, so Find and Retrieve never produce
            // two DTOs for one group.
            return RetrieveUserGroup(userGroup);
        }

        public UserGroupDto RetrieveUserGroup(UserGroupBaseDataObject userGroup)
        {
            UserGroupDto userGroupDto;
            if (!userGroups.TryGetValue(userGroup, out userGroupDto))
            {
                // The first request reads the group's directive through
                // Helper.GetConfigPermissionsDirectives and wraps it; later requests do not touch
                // the broker.
                userGroupDto = userGroups[userGroup] = new UserGroupDto(userGroup, new ConfigPermissionsDirectiveDto(Helper.GetConfigPermissionsDirectives(broker, userGroup)));
            }
            return userGroupDto;
        }

        public void RetrieveLogicalTreeAuthorizedObjects(UserGroupDto userGroup)
        {
        }

        public void RetrieveCameraDirectiveObjects(UserGroupDto userGroup)
        {
        }

        public void RetrieveEventTypePermissions(UserGroupDto userGroup)
        {
        }

        public void RetrieveDecoderChannelAuthorizedObjects(UserGroupDto userGroup)
        {
        }

        public void RetrieveServerAccessList(UserGroupDto userGroup)
        {
            // Replaces the DTO's server access list on each call with a new list built from the
            // group's ServerAccessList, one ServerAccessDto and one new ServerDto per entry. Cast
            // throws InvalidCastException if an entry is not a ServerAccessDataObject.
            userGroup.SetServerAccessList(userGroup.UserGroup.ServerAccessList.Cast<ServerAccessDataObject>().Select(serverAccess => new ServerAccessDto(new ServerDto(serverAccess.Server), serverAccess, false)).ToList());
        }

        public int UpdateDirective(UserGroupDto userGroup)
        {
            return 0;
        }

        public int UpdateLogicalTreeAuthorizedObjects(UserGroupDto userGroup)
        {
            return 0;
        }

        public int UpdateCameraDirectiveObjects(UserGroupDto userGroup)
        {
            return 0;
        }

        public int UpdateEventTypePermissions(UserGroupDto userGroup)
        {
            return 0;
        }

        public int UpdateDecoderChannelAuthorizedObjects(UserGroupDto userGroup)
        {
            return 0;
        }

        public int UpdateServerAccessList(UserGroupDto userGroup)
        {
            return 0;
        }

        public int UpdateConfigPermissionsDirective(UserGroupDto userGroup)
        {
            return 0;
        }
    }

    internal class LogicalTreeDAO : ILogicalTreeDAO
    {
        private readonly ObjectBroker broker;

        internal LogicalTreeDAO(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public LogicalTreeNodeRootDto FindLogicalTreeNodeRoot()
        {
            // Builds a new root DTO on each call from the first LogicalTreeNodeRoot the broker
            // holds.
            return new LogicalTreeNodeRootDto(broker[typeof(LogicalTreeNodeRoot)].GetFirst<LogicalTreeNodeRoot>());
        }
    }

    /// <summary>One DTO per event type, so the events/alarms models find theirs again.</summary>
    internal class EventTypeDAO : IEventTypeDAO
    {
        /// <summary>
        /// Lives as long as this DAO, so one event type maps to one DTO until the provider's
        /// Invalidate.
        /// </summary>
        private readonly Dictionary<EventTypeDataObject, EventTypeDto> eventTypes = new Dictionary<EventTypeDataObject, EventTypeDto>();

        public EventTypeDto FindEventType(EventTypeDataObject eventType)
        {
            EventTypeDto eventTypeDto;
            if (!eventTypes.TryGetValue(eventType, out eventTypeDto))
            {
                eventTypeDto = eventTypes[eventType] = new EventTypeDto(eventType);
            }
            return eventTypeDto;
        }
    }

    /// <summary>The devices whose type the event type names.</summary>
    internal class EventTypeDevicesDAO : IEventTypeDevicesDAO
    {
        private readonly ObjectBroker broker;

        internal EventTypeDevicesDAO(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public ICollection<CoreDto> FindDevices(int eventTypeId, string deviceSystemType)
        {
            // Filters by the runtime class name of each device data object, compared exactly and
            // case-sensitively, so deviceSystemType must equal GetType().Name of the wanted class.
            // A new list of new CoreDto wrappers is built on each call.
            return broker[typeof(DeviceDataObject)].Cast<DataObject>().Where(device => device.GetType().Name == deviceSystemType).Select(device => new CoreDto(device)).ToList();
        }
    }

    internal class DecoderChannelDAO : IDecoderChannelDAO
    {
        private readonly ObjectBroker broker;

        internal DecoderChannelDAO(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public ICollection<DecoderChannelDto> FindAllDecoderChannels()
        {
            // Builds a new list of new DTOs per call, so DTO identity is not kept between calls,
            // and Cast throws if the broker's collection holds another type. The analog monitor
            // group, server and server list lookups below follow the same pattern.
            return broker[typeof(DecoderChannelDataObject)].Cast<DecoderChannelDataObject>().Select(channel => new DecoderChannelDto(channel)).ToList();
        }
    }

    internal class AnalogMonitorGroupDAO : IAnalogMonitorGroupDAO
    {
        private readonly ObjectBroker broker;

        internal AnalogMonitorGroupDAO(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public ICollection<AnalogMonitorGroupDto> FindAllAnalogMonitorGroups()
        {
            return broker[typeof(AnalogMonitorGroupDataObject)].Cast<AnalogMonitorGroupDataObject>().Select(group => new AnalogMonitorGroupDto(group)).ToList();
        }
    }

    internal class ConfigPermissionsDirectiveDAO : IConfigPermissionsDirectiveDAO
    {
        private readonly ObjectBroker broker;

        internal ConfigPermissionsDirectiveDAO(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public ConfigPermissionsDirectiveObject FindConfigPermissionsDirectiveObject(UserGroupBaseDataObject userGroup)
        {
            // Returns the repository object itself without caching, whereas UserGroupDAO wraps the
            // same helper result once per group.
            return Helper.GetConfigPermissionsDirectives(broker, userGroup);
        }
    }

    internal class ServerDAO : IServerDAO
    {
        private readonly ObjectBroker broker;

        internal ServerDAO(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public ICollection<ServerDto> FindAllServer()
        {
            return broker[typeof(ServerDataObject)].Cast<ServerDataObject>().Select(server => new ServerDto(server)).ToList();
        }
    }

    internal class ServerListDAO : IServerListDAO
    {
        private readonly ObjectBroker broker;

        internal ServerListDAO(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public ICollection<ServerListDto> FindAllServerList()
        {
            return broker[typeof(ServerListDataObject)].Cast<ServerListDataObject>().Select(column => new ServerListDto(column)).ToList();
        }
    }
}
