/*
 * Tracks the set of selected alarms and one focused alarm, acting as the end of the processor
 * chain because its successor is null. For each incoming batch, Process removes cleared alarms
 * from the selection and then renews selection and focus. An empty selection is filled with the
 * newest non-cleared alarm from the alarm service. A focus that is null or outside the selection
 * moves to the newest selected alarm. Select replaces the selection only when it differs.
 * SelectionChanged is raised after a change, and selections requested while that event is being
 * raised are discarded.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using Ixdalin.Vms.Client.Services.AlarmService;
using log4net;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    /// Manages the alarm selection and focusing
    /// </summary>
    internal class AlarmSelectionController : AlarmProcessorBase, IAlarmSelectionProvider, IAlarmSelector
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmSelectionController));

        /// <summary>
        /// Select replaces this set with a new instance rather than mutating it.
        /// </summary>
        private ISet<IAlarmItem> selectedAlarms = new HashSet<IAlarmItem>();
        private IAlarmItem focusedAlarm;
        private bool currentlyRaisingSelectionChangedEvent;
        private readonly IAlarmServiceProvider alarmServiceProvider;

        /// <summary>
        /// Initializes a new instance of the alarm selection controller.
        /// </summary>
        public AlarmSelectionController(IAlarmServiceProvider alarmServiceProvider, IApplication application)
            : base(null, application)
        {
            this.alarmServiceProvider = alarmServiceProvider;
        }

        /// <summary>
        /// Removes cleared alarms from the selection and renews selection and focus.
        /// </summary>
        protected override IEnumerable<IAlarmItem> Process(IEnumerable<IAlarmItem> alarms)
        {
            var changed1 = RemoveClearedAlarms(alarms);
            var changed2 = RenewSelectionAndFocus();
            if (changed1 || changed2)
                FireSelectionChanged();

            // The alarms are returned unchanged, but with no successor nothing is forwarded
            // further.
            return alarms;
        }

        public ISet<IAlarmItem> SelectedAlarms
        {
            // A copy is returned so callers cannot change the internal selection.
            get { return new HashSet<IAlarmItem>(selectedAlarms); }
        }

        public IAlarmItem FocusedAlarm
        {
            get { return focusedAlarm; }
        }

        /// <summary>
        /// Counts the selected alarms.
        /// </summary>
        public int CountSelected
        {
            get { return selectedAlarms.Count; }
        }

        /// <summary>
        /// Adds or removes event handler for an event which is raised when the user changes the alarm selection.
        /// </summary>        
        public event System.EventHandler SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }
        private event System.EventHandler selectionChanged;

        /// <summary>
        /// Selects the given alarms
        /// </summary>
        void IAlarmSelector.Select(IEnumerable<IAlarmItem> alarmsToSelectArg, IAlarmItem alarmToFocus)
        {
            // This blocks reentry: a SelectionChanged handler that calls Select is ignored instead
            // of changing state mid-dispatch.
            if (currentlyRaisingSelectionChangedEvent)
            {
                Logger.Debug("New selection while dispatching a selection. Discarded.");
                return;
            }
            // A null argument is treated as an empty selection, which RenewSelectionAndFocus may
            // then fill with the newest alarm.
            var alarmsToSelect = alarmsToSelectArg != null ? new HashSet<IAlarmItem>(alarmsToSelectArg) : new HashSet<IAlarmItem>();

            if (SelectionHasChanged(alarmsToSelect, alarmToFocus))
            {
                selectedAlarms = alarmsToSelect;
                focusedAlarm = alarmToFocus;
                // This may auto-fill or refocus; for example, Select of A and B with a null focus
                // ends with focus on whichever of A and B triggered later.
                RenewSelectionAndFocus();
                FireSelectionChanged();
            }
            else
                Logger.Debug("Discarding new selection because there is no change");
        }

        private bool SelectionHasChanged(ICollection<IAlarmItem> alarmsToSelect, IAlarmItem alarmToFocus)
        {
            // Focus is compared by reference.
            if (alarmToFocus != focusedAlarm)
                return true;
            if (alarmsToSelect.Count != selectedAlarms.Count)
                return true;
            // SequenceEqual compares the two sets element by element in their enumeration order,
            // not as unordered sets.
            return !alarmsToSelect.SequenceEqual(selectedAlarms);
        }

        private bool RemoveClearedAlarms(IEnumerable<IAlarmItem> alarms)
        {
            bool changed = false;
            foreach (var alarm in alarms)
            {
                // Only alarms that are both cleared and currently selected count as a change.
                if (AlarmState.Cleared == alarm.State && selectedAlarms.Contains(alarm))
                {
                    selectedAlarms.Remove(alarm);
                    changed = true;
                    if (focusedAlarm == alarm)
                    {
                        // The focus is left null here so RenewSelectionAndFocus picks a new one in
                        // the same Process call.
                        focusedAlarm = null;
                    }
                }
            }
            return changed;
        }

        private bool RenewSelectionAndFocus()
        {
            var changed = false;
            if (SelectionEmpty())
            {
                var newAlarm = FindNewestAlarm(alarmServiceProvider.AlarmService.Alarms);
                if (newAlarm != null)
                {
                    selectedAlarms.Add(newAlarm);
                    focusedAlarm = newAlarm;
                    changed = true;
                }
            }
            else if (FocusCorrupted())
            {
                // If every selected alarm is cleared this returns null, so the focus stays null
                // and is retried on the next batch.
                focusedAlarm = FindNewestAlarm(selectedAlarms);
                changed = true;
            }

            return changed;
        }

        private bool FocusCorrupted()
        {
            return focusedAlarm == null || !selectedAlarms.Contains(focusedAlarm);
        }

        private bool SelectionEmpty()
        {
            return selectedAlarms.Count == 0;
        }

        private void FireSelectionChanged()
        {
            LogSelection();
            // The flag is reset in finally, so an exception in a handler does not leave Select
            // permanently disabled.
            currentlyRaisingSelectionChangedEvent = true;
            try
            {
                selectionChanged?.Invoke(this, null);
            }
            finally
            {
                currentlyRaisingSelectionChangedEvent = false;
            }
        }

        private static IAlarmItem FindNewestAlarm(IEnumerable<IAlarmItem> alarms)
        {
            IAlarmItem result = null;
            foreach (var alarm in alarms)
            {
                // Cleared alarms are skipped, and ties keep the earlier one; with times 10:00,
                // 10:05 and 10:05, the first 10:05 alarm is returned.
                if (AlarmState.Cleared != alarm.State)
                    if (result == null)
                        result = alarm;
                    else if (alarm.TriggeringEventTimeUtc > result.TriggeringEventTimeUtc)
                        result = alarm;
            }
            return result;
        }

        private void LogSelection()
        {
            if (Logger.IsDebugEnabled)
            {
                string selectedAlarmIds = "";
                foreach (var alarm in selectedAlarms)
                {
                    // Each id is followed by a comma and space, so the log line reads "id1, id2,
                    // focused: ...".
                    selectedAlarmIds += alarm.Id + ", ";
                }
                Logger.DebugFormat("New selection: {0}focused: {1}", selectedAlarmIds, (focusedAlarm == null ? "empty" : focusedAlarm.Id.ToString()));
            }
        }
    }
}
