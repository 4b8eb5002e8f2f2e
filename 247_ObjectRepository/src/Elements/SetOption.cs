/*
 * Options a set key can carry, numbered 0, 1 and 2.
 */
namespace ObjectRepository.Elements;

public enum SetOption
{
	None,
	IncludeDeleted,
	ForMigration = 2
}
