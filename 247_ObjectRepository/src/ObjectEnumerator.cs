/*
 * Enumerates the live objects of a class extent. The constructor fetches the latest element data
 * for every class code TypeManager returns for the type and merges it into one set. Two
 * enumerators then walk that set: one yields elements, and the other runs ahead to batch-request
 * owner data in groups of prefetch. MoveNext skips deleted elements and those for which the broker
 * returns no object.
 */
using System;
using System.Collections;
using ObjectRepository.TypeSystem;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository
{
	internal class ObjectEnumerator : IExtentEnumerator
	{
		private int position = -1;
		private ObjectBroker broker;
		private DataObject currentObject;
		private IEnumerator elementEnumerator;
		private IEnumerator prefetchEnumerator;
		private int prefetch;
		
		public ObjectEnumerator(ObjectBroker broker,	Type type, int prefetch)
		{
			TypeCode[] codes = TypeManager.GetClassCodes(type);
			ISetKey[] keys = new ISetKey[codes.Length];

			CompoundSet typeExtent = new CompoundSet();
			for (int i=0; i<codes.Length; i++)
			{
				SetKey key = new SetKey();
				key._Version = ElementVersion.Latest;
				key._TypeCode = codes[i];
				keys[i] = key;
			}

			ElementResult data = broker.Transaction.GetElementData(keys);
			IElementData[] elems = data.ElementData;

			for (int i=0; i<elems.Length; i++)
				typeExtent.Add(elems[i]);

			this.broker      = broker;
			elementEnumerator  = typeExtent.GetEnumerator();
			prefetchEnumerator = typeExtent.GetEnumerator();
			this.prefetch    = prefetch;
		}
		#region IEnumerator Members

		public void Reset()
		{
		
			position = -1;
			elementEnumerator.Reset();
			prefetchEnumerator.Reset();
			currentObject = null;
		}

		public object Current
		{
			get {return currentObject;}
		}

		public bool MoveNext()
		{
			position++;
			while (elementEnumerator.MoveNext())
			{
				// Batches are requested while position is a multiple of prefetch, for example at
				// 0, 10 and 20 for prefetch 10, and zero turns prefetching off. The return value
				// of GetElementData is discarded here.
				if (this.prefetch!=0 && position % prefetch == 0)
				{		
					ISetKey[] keys = new ISetKey[prefetch];
					for (int i=0; i<prefetch; i++)
					{
						// Once the extent runs out, the remaining slots of keys stay null.
						if (prefetchEnumerator.MoveNext())
						{
						 IElement prefetchElement = prefetchEnumerator.Current as IElement;
						SetKey key = new SetKey();
						key._Owner = prefetchElement.OwnerId;
						key._Version = ElementVersion.Latest;
						keys[i] = key;
						}
						else
							break;
					}
					this.broker.Transaction.GetElementData(keys);
				}
				IElement element = elementEnumerator.Current as IElement;
				if (!element.IsDeleted)
				{ 
					currentObject = broker.GetObject(element.OwnerId,null);
					if (currentObject != null)
					return true;
				}
			}
			return false;
		}
		#endregion

		public int Prefetch
		{
			get{return this.prefetch;}
			set{this.prefetch = value;}
		}
	}
}
