/*
 * Does-nothing implementation of the alarm list control: every command is ignored, events never
 * fire because subscriptions are dropped, and every query reports an empty list with no selection,
 * focus or blinking.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;

using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal class NullAlarmListControl : IAlarmListControl
    {
        public bool AlarmListVisibility
        {
            set { }
        }

        public void Reset()
        {
        }

        public bool ContainsAlarm(InstanceId alarmId)
        {
            // Always false, so callers see every alarm as absent and may call Add, which also does
            // nothing.
            return false;
        }

        public void Add(InstanceId alarmId, int priority, string infoText, string eventName, string deviceNames, string workflowDocument, string title, string state, DateTime utcTime, Color alarmColor, Image img, string serverDisplayName, string additionalDataValues, bool hasHigestPrioAsSelectedOnes)
        {
        }

        public void UpdateRow(InstanceId alarmId, string alarmState, bool activeAppearance)
        {
        }


        public void Remove(InstanceId alarmId)
        {
        }

        public event EventHandler SelectionChangedByUser
        {
            add { }
            remove { }
        }

        public event EventHandler SelectionDoubleClicked
        {
            add { }
            remove { }
        }

        public IContextMenuProvider ContextMenuProvider
        {
            // Returns null, so callers reading this property must still check for null.
            get { return null; }
        }

        public ConcurrentDictionary<InstanceId, bool> Selection
        {
            // Each read builds a new empty dictionary, so entries added to the returned one are
            // lost, and setting is ignored.
            get { return new ConcurrentDictionary<InstanceId, bool>(); }
            set { }
        }

        public void Stop()
        {
        }

        public InstanceId FocusedRow
        {
            get { return InstanceId.Empty; }
            set { }
        }

        public bool AlarmTabBlinkingEnabled
        {
            get { return false; }
            set { }
        }

        public int CountRows
        {
            get
            {
                return 0;
            }
        }
    }
}
