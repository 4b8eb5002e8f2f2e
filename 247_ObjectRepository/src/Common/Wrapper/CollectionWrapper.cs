using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ObjectRepository.Common;

namespace ObjectRepository.Common.Wrapper
{
	/// <summary>
	/// Represents a collection of wrappers for classes of the type <typeparamref name="TDataObject"/>.
	/// </summary>
	/// <typeparam name="TModel">The wrapper class.</typeparam>
	/// <typeparam name="TDataObject">The data object class.</typeparam>
	public class CollectionWrapper<TModel, TDataObject> : ICollection<TModel>
		where TDataObject : DataObject
	{
		/// <summary>
		/// The underlying value list.
		/// </summary>
		private IValueList list;

		/// <summary>
		/// The generic underlying collection.
		/// </summary>
		private ICollection collection;

		/// <summary>
		/// A delegate that creates wrapper objects from underlying dataobjects.
		/// </summary>
		private Func<TDataObject, TModel> creator;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="list">The underlying value list.</param>
		public CollectionWrapper(IValueList list, Func<TDataObject, TModel> creator)
		{
			// Each instance has only one source. The list takes precedence everywhere and is the
			// only source that allows changes.
			this.list = list;
			this.creator = creator;
		}

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="collection">The underlying collection.</param>
		public CollectionWrapper(ICollection collection, Func<TDataObject, TModel> creator)
		{
			this.collection = collection;
			this.creator = creator;
		}

		#region IEnumerable<TDataObject> Members

		/// <summary>
		/// Returns an enumerator.
		/// </summary>
		/// <returns></returns>
		public IEnumerator<TModel> GetEnumerator()
		{
			// The creator is called for each item as it is read, so wrappers are built on the fly
			// and not stored.
			return new EnumeratorWrapper<TModel, TDataObject>(list != null ? list.GetEnumerator() :
				collection != null ? collection.GetEnumerator() : null, creator);
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator.
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region ICollection<TDataObject> Members

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <remarks>Throws a <see cref="RepositoryException"/> if the collection is read-only, e.g. if this collection is
		/// a simple wrapper around an existing <see cref="ICollection">ICollection</see> instance.</remarks>
		/// <param name="item">The item to be added.</param>
		public void Add(TModel item)
		{
			// The list stores the data object, not the wrapper. The cast requires every TModel
			// item to implement IDataObjectWrapper<TDataObject>. A null item gets the same
			// read-only exception.
			if (list != null && item != null)
			{
				list.Add(((IDataObjectWrapper<TDataObject>)item).DataObject);
			}
			else
			{
				throw new RepositoryException("cannot add item to read only collection");
			}
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		/// <remarks>Throws a <see cref="RepositoryException"/> if the collection is read-only.</remarks>
		public void Clear()
		{
			if (list != null)
			{
				list.Clear();
			}
			else
			{
				throw new RepositoryException("cannot clear read only collection");
			}
		}

		/// <summary>
		/// Checks if an object is included in the collection.
		/// </summary>
		/// <param name="item">The object to be checked.</param>
		/// <returns>True if the object is included. False otherwise.</returns>
		public bool Contains(TModel item)
		{
			// Membership is tested on the underlying data object. With only a plain ICollection
			// behind it, this always returns false.
			if (item == null) return false;
			else if (list != null) return list.Contains(((IDataObjectWrapper<TDataObject>)item).DataObject);
			else return false;
		}

		/// <summary>
		/// Copies the contents of the collection to an array.
		/// </summary>
		/// <param name="array">The array to be used.</param>
		/// <param name="arrayIndex">The first index of the array to be used.</param>
		public void CopyTo(TModel[] array, int arrayIndex)
		{
			if (list == null && collection == null) return;
			// The array needs room for Count items from arrayIndex. For example, three items at
			// arrayIndex 2 fill slots 2, 3 and 4.
			foreach (TModel item in this) array[arrayIndex++] = item;
		}

		/// <summary>
		/// Removes an object from the collection.
		/// </summary>
		/// <remarks>Throws a <see cref="RepositoryException"/> if the collection is read-only.</remarks>
		/// <param name="item">The object to be removed.</param>
		/// <returns>True if the object was removed. False otherwise.</returns>
		public bool Remove(TModel item)
		{
			if (list != null)
			{
				// A null item leaves the list untouched.
				if (item == null) return false;

				list.Remove(((IDataObjectWrapper<TDataObject>)item).DataObject);
				return true;
			}
			else
			{
				throw new RepositoryException("cannot remove item from read only collection");
			}
		}

		/// <summary>
		/// Returns the number of items in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				// Count is 0 when neither a list nor a collection was given.
				return list != null ? list.Count : collection != null ? collection.Count : 0;
			}
		}

		/// <summary>
		/// Returns a boolean value indicating whether this collection is read-only or not.
		/// </summary>
		/// <remarks>If the underlying collection is a simple <see cref="ICollection">ICollection</see>, then IsReadOnly
		/// will always return true.</remarks>
		public bool IsReadOnly
		{
			get
			{
				// A plain ICollection is always read-only. A value list reports its own flag.
				return list != null ? list.IsReadOnly : true;
			}
		}
		
		#endregion
	}
}
