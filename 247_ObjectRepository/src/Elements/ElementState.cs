namespace ObjectRepository.Elements;

/// <summary>
/// Added = 3 sets the same bit as Modified = 1, so a mask test for Modified also matches Added.
/// </summary>
public enum ElementState : byte
{
	Unchanged,
	Modified = 1,
	Added = 3,
	ForMigration = 4
}
