/*
 * Keeps one transaction level's overlay of element data, keyed by set key, and chains it to a
 * master transaction so lookups fall through to enclosing levels. NotifyModification appends each
 * change to a log of elements with strictly rising content versions. SyncItem replays the log
 * entries a set has not yet seen. AcceptModifications commits the changes and clears the log,
 * while MergeDown hands modified data to the master, whose Attach replays it. The transaction also
 * acts as the overlay's key comparer.
 */
using System;
using System.Collections;
using System.Diagnostics;
using ObjectRepository.Elements;
using ObjectRepository.Types;

namespace ObjectRepository
{
	/// <summary>
	/// Summary description for Transaction.
	/// </summary>
	internal class Transaction : ITransaction, IDisposable, IEnumerable, IComparer, IEqualityComparer
	{

		#region private

		/// <summary>
		/// Consulted by FindItem, SyncItem, Detach and QueryForTypeCode; null at the outermost
		/// level.
		/// </summary>
		Transaction masterTransaction; // reference to next transaction or null
		/// <summary>
		/// Parallel to modifiedVersions: entry i there is the content version reached after
		/// recording entry i here. Entries are nulled, never removed, outside rollback, so indexes
		/// stay aligned.
		/// </summary>
		ArrayList modifiedElements = new ArrayList();
		ArrayList modifiedVersions = new ArrayList();
		/// <summary>
		/// Starts at the master's value and rises by one per recorded modification.
		/// </summary>
		internal int contentVersion;
		Hashtable transactionData;
		TransactionMgr transactionMgr;

		#endregion



		#region public



		#endregion

		#region internal

		internal Transaction(TransactionMgr transactionMgr, Transaction masterTransaction)
		{
			// The transaction itself is the hash comparer, so the table's key equality follows
			// IEqualityComparer below.
			transactionData = new Hashtable(1000, 0.5f, this); // dirty read overlay

			this.transactionMgr = transactionMgr;
			this.masterTransaction = masterTransaction;
			if(masterTransaction != null)
				contentVersion = masterTransaction.contentVersion;
		}

		/// <summary>
		/// Counts nulled log entries too, so Detach alone does not make this false.
		/// </summary>
		internal  bool IsDirty { get { return modifiedElements.Count > 0; } }
		

		internal void AcceptModifications(ElementVersion newVersion)
		{
			foreach(ElementSet set in transactionData.Values)
			{
				if(!set.IsModified)
				{
				}
				else
				{
					// sync elements
					foreach (Element element in set)
					{
						if (!element.IsModified)
						{
						}
						else if (element.IsDeleted)
						{
							set.Remove(element.OwnerId, element.TypeCode, element.Id);
						}
						else 
						{
							Debug.Assert(element.ElementData != null);
							element.SetVersion(newVersion);
							element.SetState(ElementState.Unchanged);
						}
					}
					set.AcceptChanges();
				}
			}

			// Must run before the log is cleared below, because SyncItem reads it.
			foreach (ElementSet currentItem in transactionData.Values)
			{
				if (currentItem.SetKey.HasStyle(SetStyle.OwnerSet) ||
					currentItem.SetKey.HasStyle(SetStyle.LookupSet))
				{
					// is owner or lookup set
				}
				else
				{
					SyncItem(currentItem);
				}
			}

			modifiedVersions.Clear();
			modifiedElements.Clear();
		}

		/// <summary>
		/// Hands ownership of the data to this transaction. It returns at once if this transaction
		/// already owns it, and throws if another one does.
		/// </summary>
		internal void Attach(IElementData elementData, int notifyModificationsUponVersion)
		{
			lock (this)
			{
				if (elementData.Transaction == this)
				{
					return;
				}

				if (elementData.Transaction == null)
				{
					if (elementData is ElementSet)	// attach works for elements and element sets - element is not iterable
					{
						// Changes newer than the caller's threshold are replayed into this log so
						// they survive under this transaction.
						if (elementData.ContentVersion > notifyModificationsUponVersion)
						{
							// we have to notify modified
							int upperBound = modifiedElements.Count;
							try
							{
								foreach (IElement element in (ElementSet)elementData)
								{
									if (element.State != ElementState.Unchanged)
										NotifyModification(element, element.Content, element.RefId);
								}
							}
							catch (Exception)
							{
								// Rolls back only entries added in this call, trimming both lists
								// to the same length.
								if (upperBound < modifiedElements.Count)
								{
									modifiedElements.RemoveRange(upperBound, modifiedElements.Count - upperBound);
									modifiedVersions.RemoveRange(upperBound, modifiedVersions.Count - upperBound);										
								}
								throw;
							}
						}
					}

					lock (transactionData.SyncRoot)
					{
						IElementData currentItem = (IElementData)transactionData[elementData.SetKey];
						// Keeps the newer data per key. Data that is not newer than the stored
						// item stays unattached, with Transaction left null.
						if (currentItem == null || currentItem.ContentVersion < elementData.ContentVersion)
						{
							elementData.Transaction = this;
							transactionData[elementData.SetKey] = elementData;
						}
					}
					return;
				}

				throw new RepositoryException("element already attached to another transaction!");
			}
		}

		/// <summary>
		/// Nulls the data's log entries, drops and disposes it, then repeats at every master level.
		/// </summary>
		internal void Detach(ISetKey setKey)
		{
			IElementData data = transactionData[setKey] as IElementData;
			if (data != null)
			{
				for (int i = 0; i < modifiedElements.Count; ++i)
				{
					IElement modifiedElement = modifiedElements[i] as IElement;
					if (modifiedElement == null)
						continue;

					if (modifiedElement.ElementData == data)
						modifiedElements[i] = null;
				}

				lock (transactionData.SyncRoot)
				{
					transactionData.Remove(setKey);
				}
				
				data.Dispose();
			}

			if (masterTransaction != null)
				masterTransaction.Detach(setKey);
		}

		/// <summary>
		/// Looks in this overlay first, then the master chain, and yields null if no level has the
		/// key.
		/// </summary>
		internal IElementSet FindItem(ISetKey setKey)
		{
			IElementSet item = (IElementSet)transactionData[setKey];
			if (item != null)
				return item;
			else
			{
				if (masterTransaction != null)
					item = masterTransaction.FindItem(setKey);
			}

			return item;
		}
		/// <summary>
		/// Brings a set up to this level's contentVersion. Master levels are applied first and
		/// advance item.ContentVersion, so this level replays only later entries.
		/// </summary>
		internal void SyncItem(ElementSet item)
		{
			if (item.ContentVersion >= contentVersion)
				return;

			if (masterTransaction != null)
				masterTransaction.SyncItem(item);

			int modificationVersion = item.ContentVersion + 1;
			// Example: with the set at 4 and logged versions [4,6,7], searching 5 misses and ~
			// gives index 1, so replay starts at version 6.
			int startModification = modifiedVersions.BinarySearch(modificationVersion);
			if (startModification < 0)
				startModification = ~startModification;

			for (int i = startModification; i < modifiedElements.Count; ++i)
			{
				Element modifiedElement = modifiedElements[i] as Element;
				if (modifiedElement == null || modifiedElement.State == ElementState.Unchanged)
					continue;

				if (item.SetKey.Matches(modifiedElement))
				{
					item.SyncWith(modifiedElement);
				}
				else if ((item.SetKey.Style & SetStyle.RefSet) == SetStyle.RefSet)
				{
					IElement foundElement = item.Find(modifiedElement.OwnerId, modifiedElement.TypeCode, modifiedElement.Id);
					if (foundElement != null)
						item.Remove(modifiedElement.OwnerId, modifiedElement.TypeCode, modifiedElement.Id);
				}

			}

			// Stamping the set makes later calls skip entries already applied.
			item.ContentVersion = contentVersion;
		}

		/// <summary>
		/// Requires a master. The values are snapshotted because Attach may change the overlay.
		/// Transaction is cleared first, since Attach throws for data owned elsewhere.
		/// </summary>
		internal void MergeDown()
		{
			int mastersVersion = masterTransaction.contentVersion;
			lock (transactionData.SyncRoot)
			{
				foreach(IElementData data in new ArrayList(transactionData.Values))
				{
					if (data.IsModified)
					{
						data.Transaction = null;
						masterTransaction.Attach(data, mastersVersion);
					}
				}
			}
		}

		#endregion


		#region ITransaction Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// dispose managed ressources
			if (disposing)
			{
				lock (transactionData.SyncRoot)
				{
					// Only data owned by this transaction is disposed. Afterwards the fields are
					// null, so the instance is unusable.
					foreach (IElementData data in transactionData.Values)
						if (data.Transaction == this)
							data.Dispose();
				}

				transactionData = null;
				modifiedElements = null;
				modifiedVersions = null;
				transactionMgr = null;
				masterTransaction = null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			IEnumerator transactionEnumerator;
			lock (transactionData.SyncRoot)
			{
				// A snapshot taken under the lock, so later overlay changes do not affect the
				// enumeration.
				transactionEnumerator = new ArrayList(transactionData.Values).GetEnumerator();
			}
			return transactionEnumerator;
		}

		public bool IsWriteable
		{
			get
			{
				return (transactionMgr.WorkingVersion == ElementVersion.Latest);
			}
		}

		public void NotifyModification(IElement element, byte[] newContent, ObjectId newRefId)
		{
			// Validation runs only when new content or a reference is given. If it throws, nothing
			// is logged.
			if (newContent != null || newRefId != ObjectId.Null)
				transactionMgr.InstantValueValidation(element, newContent, newRefId);

			modifiedElements.Add(element);
			modifiedVersions.Add(++contentVersion);

			// Marks the containing data as changed at this version, which Attach later compares
			// with its threshold.
			element.ElementData.ContentVersion = contentVersion;

			transactionMgr.NotifyModification(element, newContent, newRefId);
		}

		public ObjectRepository.Types.TypeCode QueryForTypeCode(byte[] guid)
		{
			lock (transactionData.SyncRoot)
			{
				Guid objectGuid = new Guid(guid);
				foreach (DictionaryEntry entry in transactionData)
				{
					SetKey key = (SetKey)entry.Key;

					// Class-code sets are probed with an ObjectId of that type code. Otherwise
					// only sets owned by the requested guid are searched, with a Null type code.
					if (ObjectRepository.TypeSystem.TypeManager.IsClassCodeRegistered(key._TypeCode))
					{
						ElementSet typeSet = (ElementSet)entry.Value;
						ObjectId objectId = new ObjectId(guid, ((SetKey)entry.Key)._TypeCode);
						if (typeSet.FindOwner(objectId) != null)
							return objectId.TypeCode;
					}
					else if (key._Owner != ObjectId.Null) // is repository typecode
					{
						Guid ownerGuid = new Guid(key._Owner.Guid);
						if (objectGuid == ownerGuid)
						{
							ElementSet typeSet = (ElementSet)entry.Value;
							ObjectId objectId = new ObjectId(guid, ObjectRepository.Types.TypeCode.Null);

							IElement element = typeSet.FindOwner(objectId);
							if (element != null)
								return element.TypeCode;
						}
					}
				}
			}

			// Falls back to the master chain and yields TypeCode.Null if nothing matches.
			if (masterTransaction != null)
				return masterTransaction.QueryForTypeCode(guid);
			else
				return ObjectRepository.Types.TypeCode.Null;
		}

		#endregion

		#region IComparer Members

		/// <summary>
		/// Returns 0 only when every key field, version included, is equal, and 1 otherwise. It
		/// gives no ordering and is used only for equality.
		/// </summary>
		int IComparer.Compare(object x, object y)
		{
			SetKey setKey_x = (SetKey)x;
			SetKey setKey_y = (SetKey)y;

			if (setKey_x.Option != setKey_y.Option ||
				setKey_x._TypeCode != setKey_y._TypeCode ||
				setKey_x._Owner != setKey_y._Owner ||
				setKey_x._Element != setKey_y._Element ||
				setKey_x._Ref != setKey_y._Ref)
			{
				return 1;
			}
			else if (setKey_y._Version != setKey_x._Version)
			{
				return 1; // transaction hashtable share SetKeys!!!
			}

			return 0;
		}

		#endregion

		#region IEqualityComparer Members

		int IEqualityComparer.GetHashCode(object obj)
		{
			ISetKey hashKey = (ISetKey)obj;
			// _Version is left out, so keys that differ only by version share a hash but still
			// compare unequal.
			int lHash = hashKey.Option.GetHashCode() ^ hashKey._TypeCode.GetHashCode() ^ hashKey._Owner.GetHashCode() ^ hashKey._Element.GetHashCode() ^ hashKey._Ref.GetHashCode();
			return lHash;
		}

		bool IEqualityComparer.Equals(object x, object y)
		{
			return ((IComparer)this).Compare(x, y) == 0;
		}
		#endregion

	}
}
