/*
 * Element data that can be searched: single lookups by owner, type, id and version, range
 * enumeration and counting by owner and type, and value-range scans in either direction.
 */
using ObjectRepository.Types;
using System;
using System.Collections;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Elements;

public interface IElementSet : IElementData, ICloneable, IDisposable, ICollection, IEnumerable
{
	/// <summary>
	/// Each following Find overload drops the last key, from version down to owner and type alone.
	/// </summary>
	IElement Find(ObjectId ownerId, TypeCode type, ElementId id, ElementVersion version);
	IElement Find(ObjectId ownerId, TypeCode type, ElementId id);
	IElement Find(ObjectId ownerId, TypeCode type);
	IElement FindOwner(ObjectId ownerId);
	IEnumerator FindRange(ObjectId ownerId, TypeCode type);
	int CountRange(ObjectId ownerId, TypeCode type);
	IEnumerator FindValueRange(TypeCode type, ValueAccessor beginValue, ValueAccessor endValue);
	IEnumerator FindValueRangeReverse(TypeCode type, ValueAccessor beginValue, ValueAccessor endValue);
}
