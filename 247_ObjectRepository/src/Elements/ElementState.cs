namespace ObjectRepository.Elements;

/// <summary>
/// Added = 3 sets the same bit as Modified = 1, so a mask test for Modified also matches Added.
/// </summary>
public enum ElementState : byte
{
	Unchanged,
	Modified = 1,
	Added = 3,
	ForMigration = 4,
	/// <summary>
	/// A deletion made by the storage itself (references to a deleted owner); carries the Modified
	/// bit so that it is written.
	/// </summary>
	Deleted = 9,
	/// <summary>
	/// State of an element read back from storage: the same value as Unchanged.
	/// </summary>
	Undefined = 0
}
