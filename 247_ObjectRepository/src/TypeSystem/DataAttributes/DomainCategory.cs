/*
 * Categories 0 to 17; ConfigActivation is implicitly 10, so inserting before it collides with
 * Configuration = 11.
 */
namespace ObjectRepository.TypeSystem.DataAttributes;

public enum DomainCategory
{
	None,
	Devices,
	ConfigManager,
	MapsAndStructure,
	Schedules,
	CamerasAndRecording,
	Events,
	Alarms,
	UserGroups,
	Menu,
	ConfigActivation,
	Configuration = 11,
	Core = 12,
	DeviceType_Settings = 13,
	Runtime = 14,
	Security = 15,
	System = 16,
	CentralConfiguration = 17
}
