/*
 * Walks the keys of a sorted list of data objects built by SortExtent and batch-requests element
 * data for the entries ahead. MoveToKey jumps to an entry that matches given sort values.
 */
using System;
using System.Collections;
using ObjectRepository.Types;

namespace ObjectRepository
{
	internal class SortEnumerator : IExtentEnumerator, ISortEnumerator
	{
		private int parameterCount;
		private ObjectBroker broker;
		private System.Collections.SortedList sortedObjects;
		private int position;
		private int prefetch;


		public SortEnumerator(ObjectBroker broker, System.Collections.SortedList sortedObjects, int parameterCount)
		{
			this.broker = broker;
			this.sortedObjects = sortedObjects;
			this.parameterCount = parameterCount;
			Reset();
		}

		public int Prefetch
		{
			get {return prefetch;}
			set {prefetch = value;}
		}

		public void Reset()
		{
			position = -1;
		}

		public object Current
		{
			get	{	
				if (position<0 || position>=this.sortedObjects.Count) return  null;
				return sortedObjects.GetKey(position);
			}
		}

		public bool MoveNext()
		{
			position++;
			int count = sortedObjects.Count;

			if (prefetch>0 && position<count)
			{
				// With 25 entries and prefetch 10, position 4 gives 20 % 10 = 0 and 14 < 25, so
				// keys for positions 4 to 13 are requested. At position 5 the else branch asks for
				// count-position-1 = 19 keys.
				int toPrefetch = (count - position - 1) % prefetch;
				if (toPrefetch == 0 && position+prefetch < count) 
					toPrefetch = prefetch;
				else
					toPrefetch = count-position-1;

				Elements.SetKey[] keys = new Elements.SetKey[toPrefetch];
				
				for (int i=0; i<keys.Length; i++)
				{
					keys[i] = new Elements.SetKey();
					keys[i]._Version = ElementVersion.Latest;
					keys[i]._Owner = ((DataObject)sortedObjects.GetKey(position+i)).Id;
				}
				broker.Transaction.GetElementData(keys);
			}

			return position < sortedObjects.Count;
		}
	
		#region ISortEnumerator Members

		bool ISortEnumerator.MoveToKey(params object[] key)
		{
			if (key.Length > parameterCount) throw new RepositoryException("number of keys exceeds sort criteria!");
			ValueAccessor[] keys = new ValueAccessor[key.Length];
			for (int i=0; i<key.Length; i++)
				keys[i] = new ValueAccessor(key[i]);
			
			// The list comparer treats a ValueAccessor array as a partial key over the leading
			// sort members. A miss moves the position past the end, so Current returns null.
			position = sortedObjects.IndexOfKey(keys);

			if (position < 0) 
				position = sortedObjects.Count;
		
			return position != sortedObjects.Count;
		}
		
		#endregion
	}
}
