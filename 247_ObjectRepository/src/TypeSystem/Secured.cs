namespace ObjectRepository.TypeSystem;

/// <summary>
/// Default = 4 is its own value, separate from the None/Write/ReadWrite levels.
/// </summary>
public enum Secured
{
	None,
	Write,
	ReadWrite = 3,
	Default = 4
}
