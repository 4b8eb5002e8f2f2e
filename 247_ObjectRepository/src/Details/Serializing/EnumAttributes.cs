using System;

namespace ObjectRepository.Details.Serializing;

/// <summary>
/// Lists the values of an enum that are stored and offered (Keys, as int), in the order of its
/// display texts (EnumFormatsAttribute).
/// </summary>
[AttributeUsage(AttributeTargets.Enum, Inherited = false)]
public class StaticEnumAttribute : Attribute
{
	public int[] Keys { get; set; }
}

/// <summary>
/// Display texts of enum values, with and without the enum's prefix. On the enum both hold a
/// string[] in the order of StaticEnumAttribute.Keys; on a single enum value each holds one string.
/// </summary>
[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, Inherited = false)]
public class EnumFormatsAttribute : Attribute
{
	public object FormatWithPrefix { get; set; }

	public object FormatWithoutPrefix { get; set; }
}
