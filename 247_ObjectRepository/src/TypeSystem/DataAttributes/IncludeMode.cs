namespace ObjectRepository.TypeSystem.DataAttributes;

/// <summary>
/// Always forces inclusion; Default leaves it to the normal rules.
/// </summary>
public enum IncludeMode
{
	Default,
	Always
}
