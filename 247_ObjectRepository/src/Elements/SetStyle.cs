/*
 * Set styles as bit flags; combined values OR their bits, e.g. LatestOwnerSet 3 = LatestVersionSet
 * 1 | OwnerSet 2.
 */
namespace ObjectRepository.Elements;

public enum SetStyle
{
	None,
	LatestVersionSet = 1,
	OwnerSet = 2,
	LatestOwnerSet = 3,
	SingleSet = 4,
	TypeSet = 8,
	LatestTypeSet = 9,
	RefSet = 0x10,
	HistoricalVersionSet = 0x20,
	HistoricalTypeSet = 0x28,
	HistoricalOwnerSet = 0x22,
	HistorySet = 0x40,
	LookupSet = 0x80,
	DeltaSet = 256,
	ListOwnersSet = 512
}
