using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmService
{
    /// <summary>
    /// The alarms the operator has selected, and the focused one of them.
    /// </summary>
    public interface IAlarmSelectionProvider
    {
        ISet<IAlarmItem> SelectedAlarms { get; }

        IAlarmItem FocusedAlarm { get; }

        int CountSelected { get; }

        event EventHandler SelectionChanged;
    }

    /// <summary>
    /// Selects alarms and focuses one of them.
    /// </summary>
    public interface IAlarmSelector
    {
        void Select(IEnumerable<IAlarmItem> alarmsToSelectArg, IAlarmItem alarmToFocus);
    }
}
