/*
 * Collection of values with add, remove, containment, range and ordered enumeration, min and max,
 * array export and bulk copy, tied to one member type code.
 */
using ObjectRepository.Types;
using System;
using System.Collections;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository;

public interface IValueList : ICollection, IEnumerable
{
	bool IsReadOnly { get; }
	void RemoveAll(object value);
	void Remove(object value);
	bool Contains(object value);
	void Clear();
	object Add(object value);
	IEnumerator Find(object value);
	IEnumerator FindRange(object begin, object end);
	IEnumerator Ascending();
	IEnumerator Descending();
	object GetMinValue();
	object GetMaxValue();
	object[] ToArray();
	Array ToArray(Type arrayType);
	/// <summary>
	/// Fills the list from any IEnumerable source.
	/// </summary>
	void CopyFrom(IEnumerable source);
	TypeCode GetMemberCode();
}
