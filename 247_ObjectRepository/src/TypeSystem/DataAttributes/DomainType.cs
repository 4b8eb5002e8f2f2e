/*
 * Domain types 0 to 19; InputNumber is implicitly 4, so an earlier insertion would make it collide
 * with Application = 5.
 */
namespace ObjectRepository.TypeSystem.DataAttributes;

public enum DomainType
{
	None,
	DisplayName,
	NetworkAddress,
	DisplayTitle,
	InputNumber,
	Application = 5,
	Channel = 6,
	Complex = 7,
	Configuration = 8,
	Device = 9,
	DeviceType = 10,
	Identifier = 11,
	IgnoreMember = 12,
	Main = 13,
	ModificationStamp = 14,
	Settings = 15,
	String = 16,
	System = 17,
	Text = 18,
	UserDefined = 19
}
