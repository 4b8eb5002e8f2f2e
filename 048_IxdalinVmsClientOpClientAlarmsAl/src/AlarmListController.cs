/*
 * Fills the alarm list control from the alarm service and keeps the control's selection matched to
 * the shared alarm selection. On application start it hooks the control's events, resets the
 * control, subscribes to alarm events, adds the current alarms, pushes the selection and registers
 * the control's context menu. Alarm events add, update or remove rows. Video verification messages
 * add extra text to a row's state, and that text is kept until the alarm is removed. A user
 * selection on the control is passed to the alarm selector, and a double click on a single row
 * asks to move that alarm to the SecondPage state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.IoCServiceProvider;
using Ixdalin.PerformanceMonitoring;
using Ixdalin.PerformanceMonitoring.PerformanceCounter;

using Ixdalin.Utilities;

using Ixdalin.Vms.Client.OpClient.Alarms.AlarmControllers;
using Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.Alarms.AlarmTools;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Disclaimer;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.RemoteInterfaces.SharedEnums;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using Ixdalin.Vms.Client.Services.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using Ixdalin.Controls.Toolkit;

using log4net;
using Resource = Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl.Resource;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal class AlarmListController : IMessageHandler<VideoVerificationAlarmUpdateMessage>
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmListController));

        private readonly IAlarmService alarmService;
        private readonly IAlarmStateController stateChangeService;
        private readonly IAlarmSelectionProvider alarmSelectionProvider;
        private readonly IAlarmSelector alarmSelector;
        private readonly IAlarmConfigurationProvider alarmConfigurationProvider;
        private readonly IAlarmListControlProvider alarmListControlProvider;
        private readonly EventTypePropertiesProvider eventTypePropertiesProvider;
        private readonly ImageProvider eventGroupImageProvider;
        /// <summary>
        /// Video verification text for each alarm id. HandleMessage stores it, UpdateAlarm appends
        /// it to the state name, and RemoveAlarm drops it.
        /// </summary>
        private readonly IDictionary<InstanceId, string> additionalAlarmStateInformation = new Dictionary<InstanceId, string>();
        /// <summary>
        /// Set to the row count once at start, then moved by one for each added or deactivated
        /// alarm.
        /// </summary>
        private readonly IPerformanceCounter pcAlarmListItems = PerformanceItemFactory.CreatePerformanceCounter("AlarmList_Items");

        public AlarmListController(
            IAlarmService alarmService,
            IAlarmStateController stateChangeService,
            IAlarmSelectionProvider alarmSelectionProvider,
            IAlarmSelector alarmSelector,
            IAlarmConfigurationProvider alarmConfigurationProvider,
            IAlarmListControlProvider alarmListControlProvider,
            EventTypePropertiesProvider eventTypePropertiesProvider,
            ImageProvider eventGroupImageProvider,
            IApplication application,
            IMediator mediator)
        {
            ArgumentGuard.VerifyNullObject(alarmService, "alarmService");
            ArgumentGuard.VerifyNullObject(stateChangeService, "stateChangeService");
            ArgumentGuard.VerifyNullObject(alarmSelectionProvider, "alarmSelectionProvider");
            ArgumentGuard.VerifyNullObject(alarmSelector, "alarmSelector");
            ArgumentGuard.VerifyNullObject(alarmConfigurationProvider, "alarmConfigurationProvider");
            ArgumentGuard.VerifyNullObject(alarmListControlProvider, "alarmListControlProvider");
            ArgumentGuard.VerifyNullObject(eventTypePropertiesProvider, "eventTypePropertiesProvider");
            ArgumentGuard.VerifyNullObject(eventGroupImageProvider, "eventGroupImageProvider");
            ArgumentGuard.VerifyNullObject(application, "application");
            ArgumentGuard.VerifyNullObject(mediator, "mediator");

            this.alarmService = alarmService;
            this.stateChangeService = stateChangeService;
            this.alarmSelectionProvider = alarmSelectionProvider;
            this.alarmSelector = alarmSelector;
            this.alarmConfigurationProvider = alarmConfigurationProvider;
            this.alarmListControlProvider = alarmListControlProvider;
            this.eventTypePropertiesProvider = eventTypePropertiesProvider;
            this.eventGroupImageProvider = eventGroupImageProvider;

            alarmSelectionProvider.SelectionChanged += AlarmSelectionProviderSelectionChanged;
            application.Started += ApplicationStarted;
            application.Stopping += ApplicationStopping;

            mediator.Subscribe<VideoVerificationAlarmUpdateMessage>(this);
        }

        private void ApplicationStarted(object sender, EventArgs e)
        {
            alarmListControlProvider.AlarmListControl.SelectionDoubleClicked += AlarmListControlSelectionDoubleClicked;
            alarmListControlProvider.AlarmListControl.SelectionChangedByUser += AlarmListControlSelectionChangedByUser;

            // Reset runs before any rows are added, so the list then holds only the alarms added
            // by the loop below and by later alarm events.
            alarmListControlProvider.AlarmListControl.Reset();
            alarmService.Alarm += AlarmServiceAlarm;

            foreach (var alarm in alarmService.Alarms)
            {
                AddAlarm(alarm);
            }

            // This pushes whatever was selected before start into the newly filled control.
            UpdateSelection();

            pcAlarmListItems.Value = alarmListControlProvider.AlarmListControl.CountRows;

            ServiceProvider.GetObject<IContextMenuProviderMgr>()
                           .RegisterProvider(alarmListControlProvider.AlarmListControl.ContextMenuProvider);
        }

        private void AlarmSelectionProviderSelectionChanged(object sender, EventArgs e)
        {
            UpdateSelection();
        }

        private void AlarmServiceAlarm(IAlarmItem alarm)
        {
            // A Deactivate state removes the row. Any other state updates the row if it exists, or
            // adds it otherwise.
            if (alarm.State == AlarmState.Deactivate)
            {
                RemoveAlarm(alarm);
                pcAlarmListItems.Decrement();
            }
            else
            {
                if (alarmListControlProvider.AlarmListControl.ContainsAlarm(alarm.Id))
                {
                    UpdateAlarm(alarm);
                }
                else
                {
                    AddAlarm(alarm);
                    pcAlarmListItems.Increment();
                }

                // The check runs on every event except Deactivate, including updates, so a
                // repeated event for an auto-popup alarm shows the list again.
                if (alarmConfigurationProvider.IsAutoPopupAlarm(alarm))
                {
                    alarmListControlProvider.AlarmListControl.AlarmListVisibility = true;
                }
            }
        }

        private void AlarmListControlSelectionChangedByUser(object sender, EventArgs e)
        {
            var alarmList = (IAlarmListControl)sender;
            // Selected ids that the service no longer knows are logged and left out by
            // GetAlarmsByIds.
            var selectedAlarms = GetAlarmsByIds(alarmList.Selection.Keys);
            var focusedAlarm = alarmService.GetAlarm(alarmList.FocusedRow);
            alarmSelector.Select(selectedAlarms, focusedAlarm);
        }

        private async void AlarmListControlSelectionDoubleClicked(object sender, EventArgs e)
        {
            // Nothing happens unless exactly one row is selected.
            if (alarmListControlProvider.AlarmListControl.Selection.Count != 1)
            {
                return;
            }

            var first = System.Linq.Enumerable.FirstOrDefault(alarmListControlProvider.AlarmListControl.Selection);

            var alarmItem = alarmService.GetAlarm(first.Key);
            if (alarmItem == null)
            {
                return;
            }

            // For alarms with an instant playback cameo the disclaimer is shown first, and
            // declining it cancels the state change.
            if (AlarmValidator.HasInstantPlaybackCameo(alarmItem))
            {
                bool userDeclinedDisclaimer = DisclaimerForm.UserDeclinedDisclaimer();
                if (userDeclinedDisclaimer)
                {
                    return;
                }
            }

            await stateChangeService.TryChangeStateAsync(alarmItem, AlarmState.SecondPage);
        }

        private void ApplicationStopping(object sender, ApplicationStopEventArgs e)
        {
            alarmListControlProvider.AlarmListControl.Stop();
        }

        public void HandleMessage(VideoVerificationAlarmUpdateMessage message)
        {
            foreach (var entry in message.Entries)
            {
                // Entries for alarms not shown in the list are skipped, so no text is stored for
                // them.
                if (alarmListControlProvider.AlarmListControl.ContainsAlarm(entry.AlarmId))
                {
                    // A later message for the same id replaces the earlier text.
                    additionalAlarmStateInformation[entry.AlarmId] = AlarmItemExtensions.GetVideoVerificationStateString(entry);

                    var alarmItem = alarmService.GetAlarm(entry.AlarmId);

                    if (alarmItem != null)
                    {
                        // The row is redrawn only if the service still has the alarm, but the text
                        // is stored either way.
                        UpdateAlarm(alarmItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the details text for non-state events, or an empty string when it is null. For
        /// state events, a non-empty details text wins. Otherwise the raw triggering state value is
        /// used, and it is replaced by the state's localized name when the value maps to a known
        /// state. If GetStateIndex returns -1, the raw value is kept.
        /// </summary>
        public string CreateInfoText(IAlarmItem alarm)
        {
            if (!alarm.IsStateEvent)
            {
                return alarm.EventDetailsText ?? string.Empty;
            }

            if (!string.IsNullOrEmpty(alarm.EventDetailsText))
            {
                return alarm.EventDetailsText;
            }

            var result = alarm.Descriptor.TriggeringStateEventValue;

            var state = StateEnumTypesHelper.ContractsStateTypePlusValue2SharedEnumValueObject(
                (StateEventType)alarm.EventType,
                alarm.Descriptor.TriggeringStateEventValue,
                eventTypePropertiesProvider);

            if (state != null)
            {
                var stateEventTypeDescriptor = eventTypePropertiesProvider.GetStateEventTypeProperties(alarm.EventTypeId);
                if (stateEventTypeDescriptor == null)
                {
                    // A value that maps to a state but has no descriptor for its event type is
                    // treated as an error, not shown as raw text.
                    throw new InvalidOperationException("Unable to obtain StateEventTypeDescriptor for state event reported by alarm (" + alarm.EventTypeId + ")");
                }

                int stateIndex = stateEventTypeDescriptor.GetStateIndex(state);
                if (stateIndex >= 0)
                {
                    result = stateEventTypeDescriptor.States[stateIndex].LocalizedName;
                }
            }

            return result ?? string.Empty;
        }

        private void AddAlarm(IAlarmItem alarm)
        {
            var centralServerManager = ServiceProvider.GetObject<ICentralServerManager>("CentralServerManager");
            // When no server manager is found, the source column stays empty.
            var deviceSourceName = centralServerManager != null ? centralServerManager.GetServerDisplayName(alarm.Id.ServerId) : string.Empty;

            string additionalDataString = alarm.GetAdditionalDataString();

            string displayName = string.Empty;
            // Guid.Empty means no workflow document, and the display name then stays empty.
            if (alarm.Descriptor.IdOfWorkflowDocument != Guid.Empty)
            {
                displayName = alarmConfigurationProvider.GetResourceDisplayname(alarm.Descriptor.IdOfWorkflowDocument, alarm.Id.ServerId);
            }

            var eventTreeLocation = alarm.EventTypeId.GetEventTreeLocation(alarm.IsStateEvent, eventTypePropertiesProvider);

            // The last argument is true when this alarm's priority value is below the lowest value
            // among the selected alarms. For example, with selected priorities 3 and 5, an alarm
            // with priority 2 gives 2 < 3, which is true.
            alarmListControlProvider.AlarmListControl.Add(alarm.Id,
                                                          alarm.Descriptor.Priority,
                                                          CreateInfoText(alarm),
                                                          alarm.EventTypeId.GetEventDisplayName(alarm.IsStateEvent, eventTypePropertiesProvider),
                                                          alarm.Descriptor.TriggeringDeviceName,
                                                          displayName,
                                                          alarm.Descriptor.Title,
                                                          alarm.GetAlarmStateDisplayName(),
                                                          alarm.TriggeringEventTimeUtc,
                                                          Color.FromArgb(alarm.Descriptor.ColorArgb),
                                                          eventGroupImageProvider.Image(eventTreeLocation),
                                                          deviceSourceName,
                                                          additionalDataString,
                                                          HaveSelectedAlarmsLowerPriority(alarm));
        }

        private void UpdateSelection()
        {
            // The selection is replaced with a new dictionary on each call. The keys are the
            // selected ids and every value is false.
            alarmListControlProvider.AlarmListControl.Selection = new ConcurrentDictionary<InstanceId, bool>(
                alarmSelectionProvider.SelectedAlarms.Select(item => new KeyValuePair<InstanceId, bool>(item.Id, false)));

            // With no focused alarm, InstanceId.Empty is written, so the control does not keep an
            // old focus.
            alarmListControlProvider.AlarmListControl.FocusedRow = alarmSelectionProvider.FocusedAlarm != null
                                                                       ? alarmSelectionProvider.FocusedAlarm.Id
                                                                       : InstanceId.Empty;
        }

        private bool HaveSelectedAlarmsLowerPriority(IAlarmItem alarmItem)
        {
            // With nothing selected there is no minimum to compare against, so the result is
            // false.
            if (!alarmSelectionProvider.SelectedAlarms.Any())
            {
                return false;
            }

            return alarmItem.Descriptor.Priority < alarmSelectionProvider.SelectedAlarms.Min(alarm => alarm.Descriptor.Priority);
        }

        private void UpdateAlarm(IAlarmItem alarm)
        {
            var alarmStateDisplayName = alarm.GetAlarmStateDisplayName();

            string videoVerificationStateString;
            if (additionalAlarmStateInformation.TryGetValue(alarm.Id, out videoVerificationStateString))
            {
                // The resource format combines the state name and the verification text, for
                // example the state name followed by the verification state.
                alarmStateDisplayName = string.Format(Resource.AlarmStateWithAdditionalInformation, alarmStateDisplayName, videoVerificationStateString);
            }

            // The last argument is true only while the alarm is in the New state.
            alarmListControlProvider.AlarmListControl.UpdateRow(alarm.Id, alarmStateDisplayName, alarm.State == AlarmState.New);
        }

        private void RemoveAlarm(IAlarmItem alarm)
        {
            alarmListControlProvider.AlarmListControl.Remove(alarm.Id);
            // Dropping the text means an alarm that comes back later under the same id starts
            // without the old suffix.
            additionalAlarmStateInformation.Remove(alarm.Id);
        }

        /// <summary>
        /// Ids the service cannot resolve are logged and skipped, so the list returned can be
        /// shorter than ids.
        /// </summary>
        private IList<IAlarmItem> GetAlarmsByIds(ICollection<InstanceId> ids)
        {
            IList<IAlarmItem> alarms = new List<IAlarmItem>();
            foreach (var id in ids)
            {
                var alarm = alarmService.GetAlarm(id);
                if (alarm != null)
                {
                    alarms.Add(alarm);
                }
                else
                {
                    Logger.ErrorFormat("Alarm does not exist (id: {0})", id);
                }
            }

            return alarms;
        }

    }
}
