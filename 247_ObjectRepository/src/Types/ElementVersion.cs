/*
 * Latest and MaxValue are both int.MaxValue, so the two compare equal.
 */
namespace ObjectRepository.Types;

public enum ElementVersion
{
	Latest = int.MaxValue,
	Blank = 0,
	Initial = 1,
	Invalid = -1,
	MaxValue = int.MaxValue,
	MinValue = int.MinValue
}
