/*
 * Value list whose entries are looked up by a ValueAccessor key, with removal by key or by key and
 * value together.
 */
using System.Collections;

namespace ObjectRepository;

public interface IKeyedList : IValueList, ICollection, IEnumerable
{
	DataObject Add(ValueAccessor key, DataObject value);
	void RemoveByKey(ValueAccessor key);
	/// <summary>
	/// Takes both key and value, where RemoveByKey takes the key alone.
	/// </summary>
	void Remove(ValueAccessor key, DataObject value);
	bool ContainsKey(ValueAccessor key);
	bool TryGetValue<T>(ValueAccessor key, out T value) where T : DataObject;
	IEnumerator FindByKey(ValueAccessor key);
	IEnumerator FindRangeByKey(ValueAccessor begin, ValueAccessor end);
	void ApplyKeys(ObjectBroker broker);
}
