/*
 * Caches element data in front of another element provider. Reads go through a transaction manager
 * that holds the cache and is started in the constructor. Writes, validation, history and version
 * calls go directly to the inner provider held by that manager. After a store returns, the cached
 * sets for the stored element's member and class type codes are detached, so later reads fetch
 * them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using log4net;

using ObjectRepository.Elements;
using ObjectRepository.Types;
using ObjectRepository.Tools;
using ObjectRepository.TypeSystem;

using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Storage
{
	/// <summary>
	/// Defines a specialized kind of element provider, which
	/// provides caching of elements.
	/// </summary>
	public class ElementCache : IElementProvider, IDisposable
	{
		private TransactionMgr transactionMgr;
		private object syncRoot = new object();

		public ElementCache(IElementProvider elementProvider, int elementCacheSize)
		{
			// A transaction is begun right away, so reads can be served straight after
			// construction without a separate start call.
			transactionMgr = new TransactionMgr(elementProvider, syncRoot, elementCacheSize);
			transactionMgr.Begin();
		}

		void IElementProvider.Lock()
		{
			transactionMgr.Lock();
		}

		void IElementProvider.Unlock()
		{
			transactionMgr.Unlock();
		}

		IElementData IElementProvider.GetElementData(ISetKey setKey, out ElementVersion transactionVersion, out bool prefetched)
		{
			// The single-key read is served by the multi-key path with a one-element array, so
			// index 0 of ElementData and Prefetched holds this key's answer.
			ElementResult result = transactionMgr.GetElementData(new ISetKey[] { setKey });

			transactionVersion = result.TransactionVersion;
			prefetched = result.Prefetched[0];

			return result.ElementData[0];
		}

		ElementResult IElementProvider.GetElementData(params ISetKey[] setKeys)
		{
			return transactionMgr.GetElementData(setKeys);
		}

		ElementVersion IElementProvider.StoreElementData(IElementData elementData)
		{
			ElementVersion result = transactionMgr.elementProvider.StoreElementData(elementData);

			// Detaching runs only after the inner store has returned; if the store throws, the
			// cache is left as it was.
			DetachCacheData(elementData.Data);
			return result;
		}

		private void DetachCacheData(object data)
		{
			// Is data element's data => retrieve element's data members and remove from Cache
			if (data is Element[])
			{
				IElement element = null;
				foreach (IElement elem in (data) as IElement[])
				{
					// The element whose Id equals its own OwnerId is the owning element, and its
					// class type decides which cached sets are dropped.
					if (elem.Id == (ElementId)elem.OwnerId)
					{
						element = elem;
						break;
					}
				}

				ElementId id = element.Id;

				ElementSet setData = element.ElementData as ElementSet;

				Type type = TypeManager.GetClassType(element.TypeCode);
				SetKey detachKey = new SetKey();
				// One key is reused for every detach, with only the type code changing, and each
				// detach targets the Latest version.
				detachKey._Version = ElementVersion.Latest;

				foreach (TypeCode typeCode in TypeManager.GetMemberCodes(type))
				{
					detachKey._TypeCode = typeCode;

					transactionMgr.Detach(detachKey);
				}

				foreach (TypeCode typeCode in TypeManager.GetClassCodes(type))
				{
					detachKey._TypeCode = typeCode;

					transactionMgr.Detach(detachKey);
				}
			}
			// Is data an array => check all entries
			else if (data is IList)
			{
				// Lists are walked recursively, so arrays nested inside lists are also detached;
				// any other data type is ignored.
				foreach (Object element in (data) as IList)
					DetachCacheData(element);
			}
		}

		void IElementProvider.ValidateElementData(IElementData elementData)
		{
			transactionMgr.elementProvider.ValidateElementData(elementData);
		}

		void IElementProvider.CleanupHistory(ElementVersion version)
		{
			transactionMgr.elementProvider.CleanupHistory(version);
		}

		void IElementProvider.RestoreVersion(ElementVersion version)
		{
			transactionMgr.elementProvider.RestoreVersion(version);
		}

		void IElementProvider.Invalidate()
		{
			transactionMgr.elementProvider.Invalidate();
		}

		ElementVersion IElementProvider.LatestVersion
		{
			get
			{
				return transactionMgr.elementProvider.LatestVersion;
			}
		}

		string IElementProvider.Ident
		{
			get
			{
				return transactionMgr.elementProvider.Ident;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				transactionMgr.Reset();
			}
		}
	}
}
