using System;
using System.Collections;
using System.Collections.Generic;

using ObjectRepository.Common;

namespace ObjectRepository.Common.Wrapper
{
	/// <summary>
	/// Represents an enumerator with access to <typeparamref name="TModel"/> instances.
	/// </summary>
	/// <typeparam name="TModel">The wrapper class.</typeparam>
	/// <typeparam name="TDataObject">The data object class.</typeparam>
	public class EnumeratorWrapper<TModel, TDataObject> : IEnumerator<TModel>
	{
		/// <summary>
		/// The underlying enumerator.
		/// </summary>
		private IEnumerator enumerator;
		
		/// <summary>
		/// A delegate that creates wrapper objects from underlying dataobjects.
		/// </summary>
		private Func<TDataObject, TModel> creator;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="enumerator">The underlying enumerator.</param>
		public EnumeratorWrapper(IEnumerator enumerator, Func<TDataObject, TModel> creator)
		{
			// This wrapper only reads through the enumerator. Dispose does not release it.
			this.enumerator = enumerator;
			this.creator = creator;
		}

		#region IDisposable Members

		/// <summary>
		/// Disposes the object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Used to flag already disposed objects.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Override to perform actual disposing of object resources.
		/// </summary>
		/// <param name="disposing">True for cleaning up. False for finalizing exceptions.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing. The flag is set in finally, so it holds even if cleanup
			// throws.
			if (!disposed)
			{
				try
				{
					if (disposing)
					{

					}
				}
				finally
				{
					disposed = true;
				}
			}
		}

		#endregion

		#region IEnumerator<TModel> Members

		/// <summary>
		/// Moves to the next element.
		/// </summary>
		/// <returns>True if there are more elements. False otherwise.</returns>
		public bool MoveNext()
		{
			return enumerator.MoveNext();
		}

		/// <summary>
		/// Resets the enumerator.
		/// </summary>
		public void Reset()
		{
			enumerator.Reset();
		}

		/// <summary>
		/// Gets the current element.
		/// </summary>
		public TModel Current
		{
			get
			{
				// The creator runs on every read of Current, so reading twice at one position
				// calls it twice. An element that is not a TDataObject causes an
				// InvalidCastException here.
				return creator((TDataObject)enumerator.Current);
			}
		}
		
		#endregion

		#region IEnumerator Members

		/// <summary>
		/// Gets the current element.
		/// </summary>
		object IEnumerator.Current
		{
			get
			{
				// Non-generic callers get the same wrapped value.
				return Current;
			}
		}

		#endregion
	}
}
