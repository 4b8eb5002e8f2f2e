/*
 * Declares what an alarm list view offers: adding, updating and removing rows keyed by alarm id,
 * reporting selection changes and double clicks made by the user, and holding selection, focused
 * row and tab blinking state.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;

using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal interface IAlarmListControl
    {
        bool AlarmListVisibility { set; }
        void Reset();
        bool ContainsAlarm(InstanceId alarmId);

        /// <summary>
        /// Callers pass every column value ready to show, as strings, a colour and an image, rather
        /// than the alarm object itself.
        /// </summary>
        void Add(InstanceId alarmId, int priority, string infoText, string eventName,
            string deviceNames, string workflowDocument, string title, string state, DateTime utcTime, Color alarmColor, Image img, string serverDisplayName, string additionalDataValues, bool hasHigherPrioThanSelectedOnes);

        void UpdateRow(InstanceId alarmId, string alarmState, bool activeAppearance);

        void Remove(InstanceId alarmId);
        event EventHandler SelectionChangedByUser;
        event EventHandler SelectionDoubleClicked;

        IContextMenuProvider ContextMenuProvider { get; }
        ConcurrentDictionary<InstanceId, bool> Selection { get; set; }

        void Stop();
        InstanceId FocusedRow { get; set; }
        bool AlarmTabBlinkingEnabled { get; set; }

        int CountRows { get; }
    }
}
