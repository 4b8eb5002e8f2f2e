/*
 * Adds "accept all" and "clear all" alarm items to the map context menu for the device under the
 * pointer. Menu resolves that device from the clicked map position and stores its id in a field.
 * The click handlers later read that field to select the device's alarms from the alarm service.
 * Items are enabled only when the user may process alarms and at least one alarm of that device
 * can be accepted or cleared. The handlers change alarm states one at a time through the alarm
 * state controller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Alarms.AlarmTools;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.UnifiedCameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.Services.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal class AlarmsMapMenuProvider : IContextMenuProvider
    {
        private readonly IAlarmService alarmService;
        private readonly IAlarmStateController alarmStateChangeService;
        private readonly bool canProcessAlarms;

        /// <summary>
        /// Device of the most recent Menu call. Each call overwrites it, and the click handlers use
        /// whatever value it holds when they run.
        /// </summary>
        private InstanceId deviceId;

        /// <summary>
        /// All three arguments are checked for null up front. The alarm-processing permission is
        /// read once here and never refreshed.
        /// </summary>
        public AlarmsMapMenuProvider(IAlarmService alarmService, IAlarmStateController alarmStateChangeService, IUserPermissions userPermissions)
        {
            ArgumentGuard.VerifyNullObject(alarmService, "alarmService");
            ArgumentGuard.VerifyNullObject(alarmStateChangeService, "alarmStateChangeService");
            ArgumentGuard.VerifyNullObject(userPermissions, "userPermissions");

            this.alarmService = alarmService;
            this.alarmStateChangeService = alarmStateChangeService;
            canProcessAlarms = userPermissions.AlarmProcessing;
        }

        /// <summary>
        /// Returns null, so no items are added, when no device lies under the pointer. Both items
        /// carry the device id as their Tag and use merge order -4.
        /// </summary>
        public Menu Menu(IContext context)
        {
            deviceId = GetDeviceIdFromContext(context);
            if (deviceId == null)
                return null;

            var acceptAllMenuItem = new MenuItem(Resources.AcceptAllDeviceAlarms, AcceptAllDeviceAlarms)
            {
                Tag = deviceId,
                Enabled = canProcessAlarms && AlarmsToAccept().Any(),
                MergeOrder = -4
            };

            var clearAllMenuItem = new MenuItem(Resources.ClearAllDeviceAlarms, ClearAllDeviceAlarms)
            {
                Tag = deviceId,
                Enabled = canProcessAlarms && AlarmsToClear().Any(),
                MergeOrder = -4
            };

            var menu = new ContextMenu(
                new[]
                {
                    acceptAllMenuItem,
                    clearAllMenuItem
                });
            return menu;
        }

        /// <summary>
        /// Yields null when the context holds no cameo content, when the content cannot report
        /// contained objects, or when no device is at the pointer position. For non-container
        /// content the ?. skips the lookup, so instanceId stays null.
        /// </summary>
        private static InstanceId GetDeviceIdFromContext(IContext context)
        {
            ICameoContent cameoContent;
            Point mapPointerPosition;
            if (ContextMenuHelper.TryExtractCameoContent(context, out cameoContent, out _, out mapPointerPosition) == false)
            {
                return null;
            }

            var content = cameoContent as ICameoContentContainingObjects;

            InstanceId instanceId = null;
            content?.TryGetDeviceAtPosition(mapPointerPosition, out instanceId);
            return instanceId;
        }

        /// <summary>
        /// Copying the field into a local fixes the device id that the lazily evaluated query
        /// captures, using its value at the time this method is called. Alarms match by an id built
        /// from the triggering device and the alarm's server.
        /// </summary>
        private IEnumerable<IAlarmItem> GetDeviceAlarms()
        {
            var id = deviceId;
            return alarmService.Alarms.Where(alarm => id == new InstanceId(alarm.Descriptor.TriggeringDeviceId, alarm.Id.ServerId));
        }

        private IEnumerable<IAlarmItem> AlarmsToAccept()
        {
            return GetDeviceAlarms().Where(d => AlarmValidator.CanAcceptSelected(d, alarmStateChangeService));
        }

        private IEnumerable<IAlarmItem> AlarmsToClear()
        {
            return GetDeviceAlarms().Where(d => AlarmValidator.CanClearSelected(d, alarmStateChangeService));
        }

        /// <summary>
        /// Async void click handler. Alarms are accepted one after another, each awaited before the
        /// next, and the results are not checked.
        /// </summary>
        private async void AcceptAllDeviceAlarms(object sender, EventArgs e)
        {
            foreach (var alarm in AlarmsToAccept())
            {
                await alarmStateChangeService.TryChangeStateAsync(alarm, AlarmState.Accepted);
            }
        }

        /// <summary>
        /// Clears alarms one by one and counts those whose triggering event still lasts, then shows
        /// a single message with that count. For example, three clearable alarms of which two
        /// report that state produce one message with 2, and if none report it, no message is
        /// shown.
        /// </summary>
        private async void ClearAllDeviceAlarms(object sender, EventArgs e)
        {
            var triggeringEventStateLastsCounter = 0;

            foreach (var alarm in AlarmsToClear())
            {
                var result = await alarmStateChangeService.TryChangeStateAsync(alarm, AlarmState.Cleared);
                if (result == ChangeStateResult.TriggeringEventStateLasts)
                {
                    triggeringEventStateLastsCounter++;
                }
            }

            if (triggeringEventStateLastsCounter > 0)
            {
                ClearAlarmsHelper.ShowAlarmLastsMessage(triggeringEventStateLastsCounter);
            }
        }
    }
}
