/*
 * Shows one list member of a DataObject as a collection. Every read rebuilds a fresh list of live
 * elements from the current element set, so counts, lookups, sorts and enumerations all work on
 * snapshots taken at call time. Every write takes the owner's syncRoot, switches to the owner's
 * own set through InstallOwnerSet, and then creates or deletes elements there, with references
 * passed through owner.PrepareRef. Keyed operations match on element content alone, so the
 * reference part never affects key lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository
{
    /// <summary>
    /// The values of one list member of an object: every element of the member code owned by the
    /// object is one entry (deleted ones excepted). Reference entries give the referenced objects;
    /// in a keyed list the element content holds the key and the reference the value. Changes go
    /// to the object's own element set (see InstallOwnerSet), so they are part of its transaction.
    /// </summary>
    public class ValueList : IKeyedList
    {
        private readonly DataObject owner;
        /// <summary>
        /// Not readonly because InstallOwnerSet replaces it; it may be null, in which case the list
        /// reads as empty.
        /// </summary>
        private ElementSet elementSet;
        private readonly TypeCode memberCode;
        private readonly DataMemberAttribute memberAttribute;

        internal ValueList(DataObject owner, ElementSet elementSet, TypeCode memberCode)
        {
            this.owner = owner;
            this.elementSet = elementSet;
            this.memberCode = memberCode;
            // ValueDataType and IsReference use this attribute without a null check, so the member
            // code must be registered for the list to work.
            memberAttribute = TypeManager.GetMemberAttribute(memberCode);
        }

        private ValueDataType ValueDataType
        {
            get { return memberAttribute.ValueDataType; }
        }

        private bool IsReference
        {
            get { return memberAttribute.ValueDataType == ValueDataType.Reference; }
        }

        /// <summary>Switches to the owner's own element set, the one changes must be made in.</summary>
        public void InstallOwnerSet()
        {
            // AddElement, RemoveElement and ApplyKeys call this while already holding the same
            // lock; Monitor locks are reentrant, so the nested lock does not block.
            lock (owner.syncRoot)
            {
                owner.FetchOwnerSet();
                elementSet = owner.ownerSet;
            }
        }

        private List<Element> Elements()
        {
            List<Element> result = new List<Element>();
            if (elementSet == null)
                return result;
            // Looks up all elements of this member owned by this object; deleted ones are skipped
            // below because deletion only marks an element.
            IEnumerator e = elementSet.FindRange(((IBrokerObject)owner).Id, memberCode);
            while (e.MoveNext())
            {
                Element element = (Element)e.Current;
                if (!element.IsDeleted)
                    result.Add(element);
            }
            return result;
        }

        private object ValueOf(Element element)
        {
            // A reference entry is resolved to its object through the owner. Any other entry is
            // read in the member's data type and converted to the member's value type.
            if (IsReference)
                return owner.GetRef(element.RefId);
            return element.GetValue(ValueDataType).GetValue(memberAttribute.ValueType);
        }

        private ValueAccessor AccessorOf(object value)
        {
            ValueAccessor accessor = value as ValueAccessor;
            if (accessor != null)
                return accessor;
            // A DataObject becomes a RefAccessor, so Matches compares its refId against the
            // element's reference.
            if (value is DataObject)
                return (RefAccessor)(DataObject)value;
            return new ValueAccessor(value, value == null ? null : memberAttribute.ValueType);
        }

        /// <summary>Whether the element holds value: references compare by id, other values by content.</summary>
        private bool Matches(Element element, ValueAccessor value)
        {
            if (IsReference)
                return element.RefId == value.refId;
            // Compares in the accessor's data type; 0 means the element holds an equal value.
            return value.CompareTo(element.Content, element.RefId, value.valueDataType) == 0;
        }

        private static int CompareValues(Element a, Element b, ValueDataType valueDataType)
        {
            return a.GetValue(valueDataType).CompareTo(b.GetValue(valueDataType));
        }

        private List<Element> Sorted()
        {
            List<Element> elements = Elements();
            ValueDataType valueDataType = ValueDataType;
            // Sorts by value in the member's data type; List.Sort is not stable, so entries with
            // equal values may come out in any order.
            elements.Sort((a, b) => CompareValues(a, b, valueDataType));
            return elements;
        }

        private IEnumerator Values(IEnumerable<Element> elements)
        {
            // Values are copied into a list first, so the returned enumerator is not affected by
            // later changes to the member.
            ArrayList values = new ArrayList();
            foreach (Element element in elements)
                values.Add(ValueOf(element));
            return values.GetEnumerator();
        }

        private void AddElement(byte[] content, DataObject refObject)
        {
            lock (owner.syncRoot)
            {
                // Must run before the element is created, so the new element lands in the owner's
                // own set and joins its transaction rather than the set the list was built on.
                InstallOwnerSet();
                Element element = elementSet.CreateNewElement(ElementId.NewId(), memberCode, ((IBrokerObject)owner).Id);
                // The reference is prepared against the new element before its values are
                // assigned; a non-reference entry keeps ObjectId.Null.
                ObjectId refId = refObject == null ? ObjectId.Null : owner.PrepareRef(element, refObject);
                element.AssignValues(content, refId);
                elementSet.Add(element);
            }
        }

        private void RemoveElement(Element element)
        {
            lock (owner.syncRoot)
            {
                InstallOwnerSet();
                // The element may come from an earlier set, so its counterpart is found in the
                // owner's set by owner, code and id; if there is none, nothing is removed.
                Element own = elementSet.Find(element.OwnerId, element.TypeCode, element.Id);
                if (own == null)
                    return;
                // A held reference is released through PrepareRef before the element is marked
                // deleted.
                if (own.RefId != ObjectId.Null)
                    owner.PrepareRef(own, null);
                own.Delete();
            }
        }

        #region IValueList

        public bool IsReadOnly
        {
            // Reports read-only only once the list uses the owner's own set and that set is
            // read-only; before InstallOwnerSet it reports false.
            get { return elementSet != null && elementSet.IsReadOnly && elementSet == owner.ownerSet; }
        }

        public object Add(object value)
        {
            ValueAccessor accessor = AccessorOf(value);
            // For a reference member the accessor is converted back to a DataObject, which the new
            // element then refers to.
            if (IsReference)
                AddElement(accessor.content, (DataObject)accessor);
            else
                AddElement(accessor.content, null);
            return value;
        }

        public void Remove(object value)
        {
            ValueAccessor accessor = AccessorOf(value);
            // Removes only the first matching entry; Elements returns a snapshot, so deleting
            // during the loop is safe for the iteration (RemoveAll relies on this).
            foreach (Element element in Elements())
                if (Matches(element, accessor))
                {
                    RemoveElement(element);
                    return;
                }
        }

        public void RemoveAll(object value)
        {
            ValueAccessor accessor = AccessorOf(value);
            foreach (Element element in Elements())
                if (Matches(element, accessor))
                    RemoveElement(element);
        }

        public bool Contains(object value)
        {
            ValueAccessor accessor = AccessorOf(value);
            foreach (Element element in Elements())
                if (Matches(element, accessor))
                    return true;
            return false;
        }

        public void Clear()
        {
            foreach (Element element in Elements())
                RemoveElement(element);
        }

        public IEnumerator Find(object value)
        {
            ValueAccessor accessor = AccessorOf(value);
            return Values(Elements().FindAll(element => Matches(element, accessor)));
        }

        /// <summary>Entries whose value lies from begin to end (both included), ascending.</summary>
        public IEnumerator FindRange(object begin, object end)
        {
            ValueAccessor b = AccessorOf(begin);
            ValueAccessor e = AccessorOf(end);
            // Both bounds are compared in begin's data type and both are inclusive: begin 3 and
            // end 5 over values 1, 3, 4, 5, 7 give 3, 4, 5.
            return Values(Sorted().FindAll(element =>
                b.CompareTo(element.Content, element.RefId, b.valueDataType) <= 0 &&
                e.CompareTo(element.Content, element.RefId, b.valueDataType) >= 0));
        }

        public IEnumerator Ascending()
        {
            return Values(Sorted());
        }

        public IEnumerator Descending()
        {
            List<Element> sorted = Sorted();
            sorted.Reverse();
            return Values(sorted);
        }

        public object GetMinValue()
        {
            List<Element> sorted = Sorted();
            // Returns null for an empty list.
            return sorted.Count == 0 ? null : ValueOf(sorted[0]);
        }

        public object GetMaxValue()
        {
            List<Element> sorted = Sorted();
            return sorted.Count == 0 ? null : ValueOf(sorted[sorted.Count - 1]);
        }

        public object[] ToArray()
        {
            List<object> values = new List<object>();
            foreach (Element element in Elements())
                values.Add(ValueOf(element));
            return values.ToArray();
        }

        public Array ToArray(Type arrayType)
        {
            object[] values = ToArray();
            Array array = Array.CreateInstance(arrayType, values.Length);
            // Array.Copy casts each value to the element type of the new array, and throws if a
            // value does not fit.
            Array.Copy(values, array, values.Length);
            return array;
        }

        /// <summary>Replaces the entries with those of source.</summary>
        public void CopyFrom(IEnumerable source)
        {
            // Source is read completely before Clear, so that clearing cannot change what is read,
            // for example when source is this list.
            ArrayList values = new ArrayList();
            foreach (object value in source)
                values.Add(value);
            Clear();
            foreach (object value in values)
                Add(value);
        }

        public TypeCode GetMemberCode()
        {
            return memberCode;
        }

        #endregion

        #region IKeyedList

        /// <summary>Adds value under key: the key goes into the element content.</summary>
        public DataObject Add(ValueAccessor key, DataObject value)
        {
            // A null key leaves the element content null.
            AddElement(key == null ? null : key.content, value);
            return value;
        }

        public void RemoveByKey(ValueAccessor key)
        {
            foreach (Element element in KeyElements(key))
                RemoveElement(element);
        }

        public void Remove(ValueAccessor key, DataObject value)
        {
            // Removes every entry under the key that refers to value's id, not just the first.
            ObjectId id = DataObject.GetObjectId(value);
            foreach (Element element in KeyElements(key))
                if (element.RefId == id)
                    RemoveElement(element);
        }

        public bool ContainsKey(ValueAccessor key)
        {
            return KeyElements(key).Count > 0;
        }

        public bool TryGetValue<T>(ValueAccessor key, out T value) where T : DataObject
        {
            foreach (Element element in KeyElements(key))
            {
                // Skips entries whose referenced object cannot be resolved or is not a T; the
                // first match wins.
                value = owner.GetRef(element.RefId) as T;
                if (value != null)
                    return true;
            }
            value = null;
            return false;
        }

        public IEnumerator FindByKey(ValueAccessor key)
        {
            return Values(KeyElements(key));
        }

        public IEnumerator FindRangeByKey(ValueAccessor begin, ValueAccessor end)
        {
            // Passes ObjectId.Null so that only the content, that is the key, is compared, using
            // begin's data type for both bounds.
            List<Element> elements = Elements().FindAll(element =>
                begin.CompareTo(element.Content, ObjectId.Null, begin.valueDataType) <= 0 &&
                end.CompareTo(element.Content, ObjectId.Null, begin.valueDataType) >= 0);
            elements.Sort((a, b) => new ValueAccessor(a.Content, ObjectId.Null, begin.valueDataType).CompareTo(new ValueAccessor(b.Content, ObjectId.Null, begin.valueDataType)));
            return Values(elements);
        }

        /// <summary>Gives each entry the key its referenced object holds in the member's KeyMember.</summary>
        public void ApplyKeys(ObjectBroker broker)
        {
            if (memberAttribute.KeyMember == null)
                return;
            foreach (Element element in Elements())
            {
                // Entries whose referenced object cannot be loaded keep their stored key.
                DataObject value = broker.GetObject(element.RefId, null);
                if (value == null)
                    continue;
                ValueAccessor key = DataObject.GetValue(value, memberAttribute.KeyMember);
                // Only entries whose stored key differs from the object's current key are
                // rewritten, and their reference is kept as it is.
                if (key.CompareTo(element.Content, ObjectId.Null, key.valueDataType) != 0)
                {
                    lock (owner.syncRoot)
                    {
                        InstallOwnerSet();
                        Element own = elementSet.Find(element.OwnerId, element.TypeCode, element.Id);
                        if (own != null)
                            own.AssignValues(key.content, own.RefId);
                    }
                }
            }
        }

        private List<Element> KeyElements(ValueAccessor key)
        {
            return Elements().FindAll(element => key.CompareTo(element.Content, ObjectId.Null, key.valueDataType) == 0);
        }

        #endregion

        #region ICollection

        public int Count
        {
            // Rebuilds the element list on every call, so its cost grows with the number of
            // entries.
            get { return Elements().Count; }
        }

        public object SyncRoot
        {
            get { return owner.syncRoot; }
        }

        public bool IsSynchronized
        {
            // Returns false even though SyncRoot is the owner's lock, so callers must lock
            // SyncRoot themselves.
            get { return false; }
        }

        public void CopyTo(Array array, int index)
        {
            ToArray().CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a snapshot array, so adding or removing entries while enumerating does
            // not disturb the enumeration.
            return ToArray().GetEnumerator();
        }

        #endregion
    }
}
