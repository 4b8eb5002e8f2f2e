using System.Collections.Generic;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

namespace Ixdalin.Vms.Config.UserAccessManagement.EventsAlarms
{
    internal interface IEventsAlarmsAccessModel : IUserAccessModel
    {
        UserGroupDto UserGroup { get; }

        EventTypeDto EventType { get; }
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

        public override string ToString()
        {
            return string.Format("User Group: '{0}' - Model: '{1}'", userGroup.DisplayName, typeof(EventsAlarmsAccessModel).Name);
        }
    }
}
