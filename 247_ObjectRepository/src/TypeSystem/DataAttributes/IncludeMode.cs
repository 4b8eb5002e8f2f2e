/*
 * Include modes 0 to 15; only Default and Always are implicit, and AllChanges = 2 follows them.
 */
namespace ObjectRepository.TypeSystem.DataAttributes;

public enum IncludeMode
{
	Default,
	Always,
	AllChanges = 2,
	AlwaysHashed = 3,
	Both = 4,
	BySuperObject = 5,
	ContentDependend = 6,
	HashedValue = 7,
	MandatoryIdentifier = 8,
	MandatoryInformative = 9,
	New = 10,
	OldOnly = 11,
	OnChange = 12,
	PostInclude = 13,
	PreInclude = 14,
	Value = 15
}
