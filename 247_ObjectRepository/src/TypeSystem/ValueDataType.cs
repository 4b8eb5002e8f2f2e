namespace ObjectRepository.TypeSystem;

/// <summary>
/// SerializedSize = 1 has the same value as Integer.
/// </summary>
public enum ValueDataType
{
	Null,
	Integer,
	Float,
	Reference,
	Binary,
	String,
	KeyReference,
	List,
	Serialized,
	SerializedSize = 1
}
