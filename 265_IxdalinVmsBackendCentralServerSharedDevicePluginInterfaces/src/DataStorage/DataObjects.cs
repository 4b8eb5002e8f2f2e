using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Server.DataStorage.DataObjects
{
    /// <summary>A configuration object as the server's event engine reads it.</summary>
    public interface IData
    {
        Guid Id { get; }
    }

    /// <summary>
    /// The event setting of an event of a device: the schedules of its alarm, logbook entry and
    /// script (Guid.Empty: never) and the scriptlet it runs.
    /// </summary>
    public interface IEventSettingItemData : IData
    {
        Guid AlarmScheduleId { get; }

        Guid LogScheduleId { get; }

        Guid ScriptScheduleId { get; }

        ScriptletObject ReferencedScriptlet { get; }
    }

    /// <summary>The alarm setting of an event of a device.</summary>
    public interface IAlarmSettingItemData
    {
        AlarmSettingItem AlarmSettingItem { get; }
    }

    /// <summary>A script of the configuration.</summary>
    public interface IScriptData
    {
        string ScriptName { get; }

        ScriptType ScriptType { get; }

        string ScriptCode { get; }

        ScriptLanguage ScriptLanguage { get; }

        IEnumerable<string> ReferencedAssemblies { get; }
    }
}
