namespace ObjectRepository.TypeSystem.DataAttributes;

/// <summary>
/// Domain meaning given to a value.
/// </summary>
public enum DomainType
{
	None,
	DisplayName,
	NetworkAddress,
	DisplayTitle,
	InputNumber
}
