using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.Core;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

namespace Ixdalin.Vms.Config.UserAccessManagement.EventsAlarms
{
    internal interface IEventsAlarmsAccessModel : IUserAccessModel
    {
        UserGroupDto UserGroup { get; }

        EventTypeDto EventType { get; }

        IEnumerable<EventsAlarmsAccessModelRow> Rows { get; }
    }

    /// <summary>A device of the event type, with whether the group gets its events.</summary>
    internal class EventsAlarmsAccessModelRow
    {
        internal EventsAlarmsAccessModelRow(CoreDto device, UserGroupDto userGroup, EventTypeDto eventType)
        {
            DisplayName = device.Device.ToString();
            IsRedundantDevice = device.Device is IRedundantDevice;
            Authorized = userGroup.UserGroup.EventPermissions.IsAuthorized(eventType.EventType, device.Device as CoreDataObject);
        }

        public string DisplayName { get; private set; }

        public bool IsRedundantDevice { get; private set; }

        public bool Authorized { get; private set; }
    }

    internal interface IEventsAlarmsAccessModelFilter
    {
    }

    /// <summary>
    /// One user group's model of this permission area, built by UserAccessModelProvider from the DTOs its DAOs read.
    /// No page that edits it is in any file, so it holds what it was built from.
    /// </summary>
    internal class EventsAlarmsAccessModel : BaseUserAccessModel, IEventsAlarmsAccessModel
    {
        private readonly UserGroupDto userGroup;

        internal EventsAlarmsAccessModel(ICollection<CoreDto> devices, UserGroupDto userGroup, EventTypeDto eventType, IEventsAlarmsAccessModelFilter filter)
        {
            this.userGroup = userGroup;
            Devices = devices;
            EventType = eventType;
        }

        public UserGroupDto UserGroup
        {
            get { return userGroup; }
        }

        public EventTypeDto EventType { get; private set; }

        internal ICollection<CoreDto> Devices { get; private set; }

        public IEnumerable<EventsAlarmsAccessModelRow> Rows
        {
            get { return Devices.Select(device => new EventsAlarmsAccessModelRow(device, userGroup, EventType)); }
        }

        public override string ToString()
        {
            return string.Format("User Group: '{0}' - Model: '{1}'", userGroup.DisplayName, typeof(EventsAlarmsAccessModel).Name);
        }
    }
}
