/*
 * Wraps a repository value list behind ICollection<T> and IValueList and forwards almost every
 * call to the inner list. The main addition is in Add(T): when the collection was built with an
 * explicit owner, each Composite value gets that owner before it is stored. Generic enumeration
 * and the typed ToArray cast the inner list's untyped results to T. TryGetValue and ApplyKeys
 * reach the inner list as an IKeyedList.
 */
namespace ObjectRepository.Packages.Core
{
    using ObjectRepository;
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Types;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TypeCode = ObjectRepository.Types.TypeCode;

    public class ValueCollection<T> : IValueList, ICollection<T>
    {
        /// <summary>
        /// All items live in the inner list; this wrapper keeps none of its own.
        /// </summary>
        IValueList innerList;

        /// <summary>
        /// owner and overrideOwner are set together by the owner constructor and are read only by
        /// Add(T).
        /// </summary>
        DataObject owner;
        bool overrideOwner;

        /// <summary>
        /// The accessor is cast to ValueList, so an accessor of any other type throws
        /// InvalidCastException here. With no owner given, Add stores values unchanged.
        /// </summary>
        public ValueCollection(ValueAccessor valueAccessor)
        {
            innerList = (ValueList)valueAccessor;
            overrideOwner = false;
        }

        /// <summary>
        /// Value collections have an owner that is used for the management of composite components.
        /// Value collections belonging to key list classes (see string blackwhite in PlayerOptions)
        /// are usually defined _after_ the key list is declared. In these cases we need
        /// to provide the information about the collection owner manually.
        /// </summary>
        /// <param name="valueAccessor">Value collection</param>
        /// <param name="owner">Owner of the collection</param>
        public ValueCollection(ValueAccessor valueAccessor, DataObject owner)
            : this(valueAccessor)
        {
            // Chaining to the first constructor sets overrideOwner to false, so these assignments
            // must come after it to turn owner assignment on.
            this.owner = owner;
            this.overrideOwner = true;
        }

        /// <summary>
        /// When an owner was given, a Composite value has its Owner overwritten even if it already
        /// had one, and a null owner is written as null. For example, adding a Composite whose
        /// Owner is X to a collection built with owner Y leaves its Owner as Y.
        /// </summary>
        public void Add(T val)
        {
            // do not cast if overrideOwner is false in order to avoid boxing
            if (overrideOwner && val is Composite)
            {
                ((Composite)(object)val).Owner = owner; // cast to object, because Composite is an interface
            }

            // Non-Composite values, and every value when no owner was given, reach the inner list
            // untouched.
            innerList.Add(val);
        }

        public void Remove(T val)
        {
            innerList.Remove(val);
        }

        public void RemoveAll(T val)
        {
            innerList.RemoveAll(val);
        }

        public void Clear()
        {
            innerList.Clear();
        }

        public Boolean Contains(T val)
        {
            return innerList.Contains(val);
        }

        public Int32 Count
        {
            get { return innerList.Count; }
        }

        public Object SyncRoot
        {
            get { return innerList.SyncRoot; }
        }

        #region ICollection Members

        Boolean ICollection.IsSynchronized
        {
            get { return innerList.IsSynchronized; }
        }

        void ICollection.CopyTo(Array array, Int32 index)
        {
            innerList.CopyTo(array, index);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        #endregion

        #region IValueList Members

        IEnumerator IValueList.Ascending()
        {
            return innerList.Ascending();
        }

        IEnumerator IValueList.Descending()
        {
            return innerList.Descending();
        }

        IEnumerator IValueList.Find(object val)
        {
            return innerList.Find(val);
        }

        IEnumerator IValueList.FindRange(object val1, object val2)
        {
            return innerList.FindRange(val1, val2);
        }

        Object IValueList.GetMinValue()
        {
            return innerList.GetMinValue();
        }

        Object IValueList.GetMaxValue()
        {
            return innerList.GetMaxValue();
        }

        Boolean IValueList.IsReadOnly
        {
            get { return innerList.IsReadOnly; }
        }

        public void CopyFrom(IEnumerable source)
        {
            innerList.CopyFrom(source);
        }

        Boolean IValueList.Contains(Object value)
        {
            return innerList.Contains(value);
        }

        void IValueList.Remove(Object value)
        {
            innerList.Remove(value);
        }

        void IValueList.RemoveAll(Object value)
        {
            innerList.RemoveAll(value);
        }

        /// <summary>
        /// Asks the inner list for an array of element type T and casts the result, so the inner
        /// list must return exactly a T[].
        /// </summary>
        public T[] ToArray()
        {
            return (T[])innerList.ToArray(typeof(T));
        }

        Object[] IValueList.ToArray()
        {
            return innerList.ToArray();
        }

        public Array ToArray(Type arrayType)
        {
            return innerList.ToArray(arrayType);
        }

        /// <summary>
        /// Unlike Add(T), this path and CopyFrom pass values straight to the inner list without
        /// setting any Composite owner.
        /// </summary>
        Object IValueList.Add(object value)
        {
            return innerList.Add(value);
        }

        public IEnumerator Ascending()
        {
            return innerList.Ascending();
        }

        public IEnumerator Descending()
        {
            return innerList.Descending();
        }

        TypeCode IValueList.GetMemberCode() 
        {
            return innerList.GetMemberCode();
        }

        #endregion

        public ObjectRepository.TypeSystem.Binding Binding
        {
            // The binding is looked up from the type manager's member attribute for the inner
            // list's member type code.
            get { return TypeManager.GetMemberAttribute(((IValueList)this).GetMemberCode()).Binding; }
        }

        #region ICollection<T> Members

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Remove(T) returns nothing, so presence is checked first to produce the bool result: true
        /// when the item was present before the call, false otherwise.
        /// </summary>
        bool ICollection<T>.Remove(T item)
        {
            bool result = this.Contains(item);
            this.Remove(item);
            return result;
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return innerList.IsReadOnly; }
        }

        #endregion

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Wraps the untyped enumerator so that each item is cast to T as it is read.
            return new TEnumerator<T>(innerList.GetEnumerator());
        }

        private class TEnumerator<Ti> : IEnumerator<Ti>
        {
            System.Collections.IEnumerator enumerator;

            internal TEnumerator(System.Collections.IEnumerator enumerator)
            {
                this.enumerator = enumerator;
            }

            Ti System.Collections.Generic.IEnumerator<Ti>.Current
            {
                // An item that is not a Ti throws when Current is read, not when MoveNext runs.
                get { return (Ti)enumerator.Current; }
            }

            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Disposing releases nothing, and the wrapped enumerator is not disposed.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                // no managed resources to cleanup
            }

            #endregion

            #region IEnumerator Members

            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }

            public void Reset()
            {
                enumerator.Reset();
            }

            public object Current
            {
                get { return enumerator.Current; }
            }

            #endregion
        }

        #endregion

        #region IKeyedList Members

        /// <summary>
        /// Works only when the inner list also implements IKeyedList; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public bool TryGetValue<Tvalue>(ValueAccessor key, out Tvalue value) where Tvalue : DataObject
        {
            return ((IKeyedList)innerList).TryGetValue<Tvalue>(key, out value);
        }

        /// <summary>
        /// Uses the same cast as TryGetValue, so the inner list must implement IKeyedList here too.
        /// </summary>
        public void ApplyKeys(ObjectBroker broker)
        {
            ((IKeyedList)innerList).ApplyKeys(broker);
        }

        #endregion

    }
}
