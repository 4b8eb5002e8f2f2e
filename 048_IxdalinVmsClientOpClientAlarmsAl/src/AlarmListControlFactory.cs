/*
 * Builds the alarm list control lazily and gives other components access to it. The first call to
 * Create checks the user's alarm display permission and either throws ControlCreationException or
 * builds the control. Later calls return that same instance.
 */
using System.Windows.Forms;

using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.HostApplication.Gui.ControlMgr;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal class AlarmListControlFactory : IControlFactory, IAlarmListControlProvider
    {
        private readonly IUserPermissions userPermissions;
        private readonly IContextMenuProviderMgr contextMenuMgr;
        private readonly ITimeZoneService timeZoneService;
        private AlarmList alarmListControl;

        public AlarmListControlFactory(
            IUserPermissions userPermissions,
            IContextMenuProviderMgr contextMenuMgr,
            ITimeZoneService timeZoneService)
        {
            this.userPermissions = userPermissions;
            this.contextMenuMgr = contextMenuMgr;
            this.timeZoneService = timeZoneService;
        }

        public IAlarmListControl AlarmListControl
        {
            // Until Create has built the control, every read returns a new NullAlarmListControl.
            // Handlers attached to it or values set on it are not kept on later reads.
            get { return (IAlarmListControl)alarmListControl ?? new NullAlarmListControl(); }
        }

        public Control Create(object context)
        {
            if (alarmListControl == null)
            {
                if (!userPermissions.AlarmDisplay)
                {
                    // No control is stored on refusal, so a later Create checks the permission
                    // again.
                    throw new ControlCreationException();
                }

                alarmListControl = new AlarmList(contextMenuMgr, userPermissions, timeZoneService);
            }

            return alarmListControl;
        }
    }
}
