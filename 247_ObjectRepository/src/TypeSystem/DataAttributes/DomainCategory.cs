namespace ObjectRepository.TypeSystem.DataAttributes;

/// <summary>
/// Category a type is grouped under.
/// </summary>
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
	ConfigActivation
}
