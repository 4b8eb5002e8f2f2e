namespace ObjectRepository.TypeSystem;

/// <summary>
/// Default = 4 is its own value, separate from the None/Write/ReadWrite levels.
/// </summary>
public enum Secured
{
	None,
	Write,
	ReadWrite = 3,
	Default = 4,
	/// <summary>Reads are checked (the read bit next to Write = 1; ReadWrite = 3 holds both).</summary>
	Read = 2,
	// Further class settings of the packages. ElementProvider checks every value other than
	// None, Default and ReadWrite like Write (reads free, writes need the security provider).
	DirectRights = 5,
	ExistsQuery = 6,
	AddNoCheck = 7,
	Properties = 8
}
