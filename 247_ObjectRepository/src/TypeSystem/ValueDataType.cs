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
	SerializedSize = 1,
	// Kinds a MigrationHelper reads stored values as (see MigrationHelper.GetMemberValue).
	Guid = 9,
	ObjectId = 10,
	DataObject = 11,
	DateTimeType = 12,
	UndefinedOrOneTimeValue = 13
}
