using System.Runtime.CompilerServices;

// The server's alarm list (182) sets an alarm's comment (Alarm.Comment's setter is internal).
[assembly: InternalsVisibleTo("Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl")]
