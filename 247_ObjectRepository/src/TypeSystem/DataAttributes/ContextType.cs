namespace ObjectRepository.TypeSystem.DataAttributes;

/// <summary>
/// Parent or child relation of the context.
/// </summary>
public enum ContextType
{
	None,
	Parent,
	Child
}
