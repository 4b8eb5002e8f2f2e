using System.Runtime.CompilerServices;

// The VMS repository access reads the package's internal NVR types (RecordingSettingsModel asks whether an encoder sits
// on an NVR).
[assembly: InternalsVisibleTo("ObjectRepository.Vms")]

// The alarm objects create the package's internal DefaultAlarmSettingItem for alarms whose setting is not configured.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Shared.Alarms.AlarmObjects")]

// The data access service (022) builds recorder entities of the package's internal recorder types.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService")]

// The server information service reads the internal port mapping settings (the server's external address or DNS name).
[assembly: InternalsVisibleTo("Ixdalin.Vms.Backend.CentralServer.WcfServices.ServerInformation")]

// The configuration client's network address validator tells NVRs apart by the package's internal NVR types.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp")]

// The alarm recording manager (174) tells NVR cameras apart by the package's internal NVR type.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Server.AlarmRecordingMgr")]
// The tree images (147) map the internal NVR types to their images.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Core.ImageProviders")]
// The config client's permission service (038) decides the RRAS area by the internal obsolete CallRrasConfiguration.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp")]
// The NVR editors and menus (106) create and edit the package's internal NVR types.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Config.NvrUIControls")]
// The alarm page (090) copies the internal DefaultAlarmSettingItem and tells NVR content apart by the internal NVR types.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Config.AlarmConfiguration")]
// The recording settings page (120) lists the cameras of the internal NVR types.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Config.RecordingSettings")]
// The forensic search (157) offers only licence-free methods by the workstation's internal obsolete EnableForensicSearch.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Frontend.OpClient.ForensicSearch")]
