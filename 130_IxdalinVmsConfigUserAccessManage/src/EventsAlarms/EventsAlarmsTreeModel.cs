using System.Collections.Generic;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

namespace Ixdalin.Vms.Config.UserAccessManagement.EventsAlarms
{
    internal interface IEventsAlarmsTreeModel : IUserAccessModel
    {
    }

    /// <summary>
    /// One user group's model of this permission area, built by UserAccessModelProvider from the DTOs its DAOs read.
    /// No page that edits it is in any file, so it holds what it was built from.
    /// </summary>
    internal class EventsAlarmsTreeModel : BaseUserAccessModel, IEventsAlarmsTreeModel
    {
        private readonly UserGroupDto userGroup;

        internal EventsAlarmsTreeModel(UserGroupDto userGroup, DataAccessObjectLayer.IEventTypeDAO eventTypeDao)
        {
            this.userGroup = userGroup;
            EventTypeDao = eventTypeDao;
        }

        internal DataAccessObjectLayer.IEventTypeDAO EventTypeDao { get; private set; }

        public override string ToString()
        {
            return string.Format("User Group: '{0}' - Model: '{1}'", userGroup.DisplayName, typeof(EventsAlarmsTreeModel).Name);
        }
    }
}
