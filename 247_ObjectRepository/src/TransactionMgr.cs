using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using log4net;
using ObjectRepository.Elements;
using ObjectRepository.Storage;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository
{
	/// <summary>
	/// Keeps the stack of nested transactions of a broker on top of an element provider. Level -1
	/// means no transaction is open; Begin opens the root (level 0) or a nested level and returns a
	/// handle whose Dispose rolls back whatever is still open from that level up. Commit of a nested
	/// level merges its changes into the level below; Commit of the root stores them (Persist) and
	/// ends the root. Data read from the provider is cached in the root transaction, and a nested
	/// level works on its own copy of a set, so a rollback leaves the level below untouched. Reads
	/// are made at WorkingVersion; any version other than Latest is read-only.
	/// </summary>
	public class TransactionMgr : IElementQuery, IBindingQuery
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(TransactionMgr));

		#region delegates and events

		public delegate void ResetDelegate();
		public delegate void ValidateObjectStore(ObjectId id, ref bool skip);
		public delegate void ModifyElementDelegate(IElement element, byte[] newContent, ObjectId newRefId);
		public delegate void TransactionCleanup();
		public delegate void BeforeFinalCommitDelegate(IEnumerable ownerIds);
		public delegate void ValidateObjectVisibilityDelegate(ObjectId ownerId, out bool visible);
		public delegate void AfterCommitDelegate(int level);
		public delegate void ValidateTransactionDelegate(int transactionLevel, ObjectId[] objectIds, ref bool cancel);

		/// <summary>All transactions and cached data were dropped.</summary>
		public event ResetDelegate OnReset;
		/// <summary>Asked for each existing object whose changes are about to be stored; skip leaves them out.</summary>
		public event ValidateObjectStore OnValidateObjectStore;
		/// <summary>An element is about to change (null content and null ref: it is deleted).</summary>
		public event ModifyElementDelegate OnModifyElement;
		/// <summary>A level ended or was stored; sets held by callers may belong to a closed level.</summary>
		public event TransactionCleanup OnTransactionCleanup;
		/// <summary>Raised with the owners of the elements just before they are stored.</summary>
		public event BeforeFinalCommitDelegate BeforeFinalCommit;
		/// <summary>Asked for each new object about to be stored; an invisible one is left out.</summary>
		public event ValidateObjectVisibilityDelegate ValidateObjectVisibility;
		/// <summary>Raised after a level was committed, with the level that was committed.</summary>
		public event AfterCommitDelegate AfterCommit;
		/// <summary>Raised at the start of a commit with the owners of the changed elements; cancel stops the commit.</summary>
		public event ValidateTransactionDelegate OnValidateTransaction;

		#endregion

		internal IElementProvider elementProvider;
		internal Transaction currentTransaction;
		// On unless a tool switches it off for a bulk change (MergeTool switches it back on).
		internal bool instantValidation = true;

		private readonly object syncRoot;
		private readonly int elementCacheSize;
		private readonly List<Transaction> transactions = new List<Transaction>();
		/// <summary>Per level: the ids marked for delete in that level.</summary>
		private readonly List<Hashtable> deleteMarks = new List<Hashtable>();
		private ElementVersion workingVersion = ElementVersion.Latest;
		private ElementVersion transactionVersion = ElementVersion.Invalid;
		/// <summary>Size of the data read into the root transaction since the last cleanup.</summary>
		private long cachedSize;
		/// <summary>Counts changes, rollbacks and resets, so extents can tell whether to rebuild.</summary>
		private int contentVersion;
		private bool performanceLogging = true;

		public TransactionMgr(IElementProvider elementProvider, object syncRoot, int elementCacheSize)
		{
			this.elementProvider = elementProvider;
			this.syncRoot = syncRoot ?? new object();
			this.elementCacheSize = elementCacheSize;
		}

		#region properties

		public IElementProvider ElementProvider
		{
			get { return elementProvider; }
		}

		/// <summary>-1 with no open transaction, 0 for the root, 1.. for nested levels.</summary>
		public int Level
		{
			get
			{
				lock (syncRoot)
				{
					return transactions.Count - 1;
				}
			}
		}

		/// <summary>
		/// The version reads are made at. Changing it drops the data read at the former one.
		/// </summary>
		public ElementVersion WorkingVersion
		{
			get { return workingVersion; }
			set
			{
				if (workingVersion != value)
					Invalidate(value);
			}
		}

		/// <summary>Whether any open level holds changes that are not stored yet.</summary>
		public bool IsDirty
		{
			get
			{
				lock (syncRoot)
				{
					foreach (Transaction transaction in transactions)
						if (transaction.IsDirty)
							return true;
					return false;
				}
			}
		}

		public int ContentVersion
		{
			get { return contentVersion; }
		}

		/// <summary>
		/// The provider version the open transaction reads at: the provider's latest version when
		/// first asked (the working version if that is historical), later the newest version a read
		/// or a store reported.
		/// </summary>
		public ElementVersion TransactionVersion
		{
			get
			{
				lock (syncRoot)
				{
					if (transactionVersion == ElementVersion.Invalid && transactions.Count > 0)
						transactionVersion = workingVersion != ElementVersion.Latest ? workingVersion : elementProvider.LatestVersion;
					return transactionVersion;
				}
			}
		}

		internal void SetTransactionVersion(ElementVersion version)
		{
			lock (syncRoot)
			{
				transactionVersion = version;
			}
		}

		/// <summary>Logs the duration of every read from the provider (at info level).</summary>
		public bool PerformanceLogging
		{
			get { return performanceLogging; }
			set { performanceLogging = value; }
		}

		#endregion

		#region levels

		public IDisposable Begin()
		{
			lock (syncRoot)
			{
				currentTransaction = new Transaction(this, currentTransaction);
				transactions.Add(currentTransaction);
				deleteMarks.Add(new Hashtable());
				return new TransactionHandle(this, transactions.Count - 1);
			}
		}

		/// <summary>
		/// Commits the current level: a nested one into the level below, the root into the
		/// provider (see Persist), after which the root is closed.
		/// </summary>
		public void Commit()
		{
			lock (syncRoot)
			{
				CheckOpen();
				int level = transactions.Count - 1;
				if (level == 0)
				{
					if (!PersistRoot())
						return;
				}
				else
				{
					if (!ValidateTransaction(level, CollectChanges(level, level)))
						return;
					currentTransaction.MergeDown();
					Hashtable marks = deleteMarks[level];
					foreach (DictionaryEntry entry in marks)
						deleteMarks[level - 1][entry.Key] = entry.Value;
				}
				EndLevel();
				if (AfterCommit != null)
					AfterCommit(level);
				RaiseCleanup();
			}
		}

		/// <summary>Discards the changes of the current level and closes it.</summary>
		public void Rollback()
		{
			lock (syncRoot)
			{
				CheckOpen();
				EndLevel();
				contentVersion++;
				RaiseCleanup();
			}
		}

		/// <summary>
		/// Stores the changes of the root transaction in the provider and keeps the root open with
		/// them accepted at the new version. Changes of open nested levels are not included.
		/// </summary>
		public void Persist()
		{
			lock (syncRoot)
			{
				CheckOpen();
				if (!PersistRoot())
					return;
				if (AfterCommit != null)
					AfterCommit(0);
				RaiseCleanup();
			}
		}

		/// <summary>
		/// Checks the changes of all open levels against the provider's rules without storing
		/// them; throws as the store would.
		/// </summary>
		public void Validate()
		{
			lock (syncRoot)
			{
				CheckOpen();
				ElementSet changes = CollectChanges(0, transactions.Count - 1);
				if (changes.Count > 0)
					elementProvider.ValidateElementData(changes);
			}
		}

		/// <summary>
		/// Drops all data read and all changes not stored, and opens again as many levels as were
		/// open, so a broker that keeps a transaction open keeps it.
		/// </summary>
		public void Invalidate()
		{
			lock (syncRoot)
			{
				int level = transactions.Count - 1;
				Reset();
				for (int i = 0; i <= level; i++)
					Begin();
			}
		}

		/// <summary>Invalidate, reading at version from now on.</summary>
		public void Invalidate(ElementVersion version)
		{
			lock (syncRoot)
			{
				workingVersion = version;
				Invalidate();
			}
		}

		/// <summary>Closes every level without storing anything and drops all cached data.</summary>
		public void Reset()
		{
			lock (syncRoot)
			{
				while (transactions.Count > 0)
					EndLevel();
				transactionVersion = ElementVersion.Invalid;
				cachedSize = 0;
				contentVersion++;
				if (OnReset != null)
					OnReset();
			}
		}

		/// <summary>Called by a handle: closes (rolls back) what is still open from level up.</summary>
		internal void DisposeTransaction(int level)
		{
			lock (syncRoot)
			{
				if (transactions.Count - 1 < level)
					return;
				while (transactions.Count - 1 >= level)
					EndLevel();
				contentVersion++;
				RaiseCleanup();
			}
		}

		public void Lock()
		{
			elementProvider.Lock();
		}

		public void Unlock()
		{
			elementProvider.Unlock();
		}

		private void EndLevel()
		{
			int level = transactions.Count - 1;
			Transaction ended = transactions[level];
			transactions.RemoveAt(level);
			deleteMarks.RemoveAt(level);
			currentTransaction = level > 0 ? transactions[level - 1] : null;
			ended.Dispose();
			if (level == 0)
			{
				transactionVersion = ElementVersion.Invalid;
				cachedSize = 0;
			}
		}

		private void CheckOpen()
		{
			if (currentTransaction == null)
				throw new RepositoryException("no transaction open!");
		}

		private void RaiseCleanup()
		{
			if (OnTransactionCleanup != null)
				OnTransactionCleanup();
		}

		#endregion

		#region storing

		/// <summary>
		/// The changed elements of levels from..to in one set: sets are brought up to date first,
		/// elements of owner sets win over copies in other sets, and later levels over earlier
		/// ones. Elements added and deleted again in the transaction are left out.
		/// </summary>
		private ElementSet CollectChanges(int fromLevel, int toLevel)
		{
			ElementSet changes = new ElementSet(null, true, syncRoot);
			for (int level = fromLevel; level <= toLevel; level++)
			{
				Transaction transaction = transactions[level];
				ArrayList ownerSets = new ArrayList();
				foreach (IElementData data in transaction)
				{
					if (data is ElementSet && data.Transaction == transaction)
						transaction.SyncItem((ElementSet)data);
					if (!data.IsModified)
						continue;
					if (data.SetKey != null && data.SetKey.HasStyle(SetStyle.OwnerSet))
						ownerSets.Add(data);
					else
						ImportChanges(changes, data);
				}
				foreach (IElementData data in ownerSets)
					ImportChanges(changes, data);
			}
			return changes;
		}

		private static void ImportChanges(ElementSet changes, IElementData data)
		{
			foreach (IElement element in data)
			{
				if (element.State == ElementState.Unchanged)
					continue;
				if (element.IsDeleted && (element.State & ElementState.Added) == ElementState.Added && element.Version == ElementVersion.Invalid)
				{
					changes.Remove(element.OwnerId, element.TypeCode, element.Id);
					continue;
				}
				changes.Import((Element)element);
			}
		}

		private static ObjectId[] GetOwnerIds(IElementData changes)
		{
			ArrayList ownerIds = new ArrayList();
			Hashtable seen = new Hashtable();
			foreach (IElement element in changes)
			{
				if (seen.Contains(element.OwnerId))
					continue;
				seen.Add(element.OwnerId, null);
				ownerIds.Add(element.OwnerId);
			}
			return (ObjectId[])ownerIds.ToArray(typeof(ObjectId));
		}

		private bool ValidateTransaction(int level, ElementSet changes)
		{
			if (OnValidateTransaction == null)
				return true;
			bool cancel = false;
			OnValidateTransaction(level, GetOwnerIds(changes), ref cancel);
			if (cancel)
				Logger.InfoFormat("commit of transaction level {0} cancelled", level);
			return !cancel;
		}

		/// <summary>
		/// Stores the root's changes. A new object the binding does not show, and an existing
		/// object the broker cannot resolve, is left out; deletions are always stored. Returns
		/// false if a handler cancelled the commit.
		/// </summary>
		private bool PersistRoot()
		{
			ElementSet changes = CollectChanges(0, 0);
			if (!ValidateTransaction(0, changes))
				return false;

			Hashtable skipped = new Hashtable();
			foreach (ObjectId ownerId in GetOwnerIds(changes))
			{
				IElement owner = changes.FindOwner(ownerId);
				if (owner != null && owner.IsDeleted)
					continue;
				if (IsMarkedForDelete(ownerId))
					continue;
				bool skip = false;
				if (owner != null && owner.State == ElementState.Added)
				{
					if (ValidateObjectVisibility != null)
					{
						bool visible;
						ValidateObjectVisibility(ownerId, out visible);
						skip = !visible;
					}
				}
				else if (OnValidateObjectStore != null)
					OnValidateObjectStore(ownerId, ref skip);
				if (skip)
					skipped[ownerId] = null;
			}
			if (skipped.Count > 0)
			{
				foreach (IElement element in changes)
					if (skipped.Contains(element.OwnerId))
						changes.Remove(element.OwnerId, element.TypeCode, element.Id);
				Logger.DebugFormat("{0} objects left out of the store", skipped.Count);
			}

			if (BeforeFinalCommit != null)
				BeforeFinalCommit(GetOwnerIds(changes));

			ElementVersion newVersion = TransactionVersion;
			if (changes.Count > 0)
			{
				Stopwatch watch = Stopwatch.StartNew();
				newVersion = elementProvider.StoreElementData(changes);
				if (performanceLogging && Logger.IsInfoEnabled)
					Logger.InfoFormat("stored {0} elements as version {1} in {2} ms", changes.Count, newVersion, watch.ElapsedMilliseconds);
			}
			transactions[0].AcceptModifications(newVersion);
			transactionVersion = newVersion;
			contentVersion++;
			return true;
		}

		#endregion

		#region attaching and reading

		/// <summary>Attaches data made outside the broker (a new object's set) to the current level.</summary>
		public void Attach(IElementData elementData)
		{
			lock (syncRoot)
			{
				CheckOpen();
				// -1: every change the data already holds is recorded in the transaction.
				currentTransaction.Attach(elementData, -1);
			}
		}

		/// <summary>Drops the data of setKey from every level, so it is read again.</summary>
		public void Detach(ISetKey setKey)
		{
			lock (syncRoot)
			{
				if (currentTransaction != null)
					currentTransaction.Detach(MapKey(setKey));
			}
		}

		public void MarkForDelete(ElementId id)
		{
			lock (syncRoot)
			{
				CheckOpen();
				deleteMarks[deleteMarks.Count - 1][id] = null;
				contentVersion++;
			}
		}

		public bool IsMarkedForDelete(ElementId id)
		{
			lock (syncRoot)
			{
				foreach (Hashtable marks in deleteMarks)
					if (marks.Contains(id))
						return true;
				return false;
			}
		}

		/// <summary>The type code an object of that guid has in the data read so far, or Null.</summary>
		public TypeCode QueryForTypeCode(byte[] guid)
		{
			lock (syncRoot)
			{
				if (currentTransaction == null)
					return TypeCode.Null;
				return currentTransaction.QueryForTypeCode(guid);
			}
		}

		/// <summary>
		/// The data of setKey that the open levels hold, as the current level's own copy (made
		/// from a lower level's set when needed) brought up to date with all changes; null if no
		/// level holds it.
		/// </summary>
		public IElementData GetTransactionItem(ISetKey setKey)
		{
			lock (syncRoot)
			{
				if (currentTransaction == null)
					return null;
				IElementSet item = currentTransaction.FindItem(MapKey(setKey));
				if (item == null)
					return null;
				return Adopt(item);
			}
		}

		private IElementData Adopt(IElementData item)
		{
			ElementSet set = item as ElementSet;
			if (set == null)
				return item;
			if (item.Transaction == currentTransaction)
			{
				currentTransaction.SyncItem(set);
				return set;
			}
			Transaction holder = item.Transaction as Transaction;
			if (holder != null)
				holder.SyncItem(set);
			ElementSet copy = (ElementSet)set.Clone();
			copy.ContentVersion = set.ContentVersion;
			currentTransaction.SyncItem(copy);
			currentTransaction.Attach(copy, int.MaxValue);
			return copy;
		}

		/// <summary>
		/// Answers each key from the open levels, reading the others from the provider in one
		/// call. Data read is cached in the root transaction with the root's changes applied.
		/// </summary>
		public ElementResult GetElementData(params ISetKey[] setKeys)
		{
			lock (syncRoot)
			{
				CheckOpen();
				IElementData[] result = new IElementData[setKeys.Length];
				bool[] prefetched = new bool[setKeys.Length];
				List<int> missing = new List<int>();
				List<ISetKey> fetchKeys = new List<ISetKey>();
				for (int i = 0; i < setKeys.Length; i++)
				{
					if (setKeys[i] == null)
						continue;
					ISetKey key = MapKey(setKeys[i]);
					IElementData item = GetTransactionItem(key);
					if (item != null)
					{
						result[i] = item;
						prefetched[i] = true;
					}
					else
					{
						missing.Add(i);
						fetchKeys.Add(key);
					}
				}

				if (missing.Count > 0)
				{
					CheckCacheSize();
					Stopwatch watch = Stopwatch.StartNew();
					ElementResult fetched = elementProvider.GetElementData(fetchKeys.ToArray());
					if (performanceLogging && Logger.IsInfoEnabled)
						Logger.InfoFormat("read {0} sets in {1} ms", fetchKeys.Count, watch.ElapsedMilliseconds);
					if (fetched.TransactionVersion != ElementVersion.Invalid && (transactionVersion == ElementVersion.Invalid || fetched.TransactionVersion > transactionVersion))
						transactionVersion = fetched.TransactionVersion;

					for (int j = 0; j < missing.Count; j++)
					{
						IElementData data = fetched.ElementData == null || j >= fetched.ElementData.Length ? null : fetched.ElementData[j];
						if (fetched.Prefetched != null && j < fetched.Prefetched.Length)
							prefetched[missing[j]] = fetched.Prefetched[j];
						if (data == null)
							continue;
						result[missing[j]] = Cache(fetchKeys[j], data);
					}
				}

				return new ElementResult(result, TransactionVersion, prefetched, syncRoot);
			}
		}

		/// <summary>Takes data read from the provider into the root and returns the current level's view of it.</summary>
		private IElementData Cache(ISetKey key, IElementData data)
		{
			// A key asked twice in one call was cached by its first answer.
			IElementData held = GetTransactionItem(key);
			if (held != null)
				return held;
			// Data of another transaction (a caching provider hands out its own) is copied.
			if (data.Transaction != null)
				data = (IElementData)data.Clone();
			if (data.SetKey == null)
				data.SetKey = key;
			Transaction root = transactions[0];
			if (data is ElementSet)
				root.SyncItem((ElementSet)data);
			root.Attach(data, int.MaxValue);
			cachedSize += data.Size;
			return Adopt(data);
		}

		/// <summary>
		/// Once the data read exceeds the cache size, unchanged data of the root is dropped before
		/// the next read; callers holding such data read it again.
		/// </summary>
		private void CheckCacheSize()
		{
			if (elementCacheSize <= 0 || cachedSize <= elementCacheSize)
				return;
			Transaction root = transactions[0];
			int dropped = 0;
			foreach (IElementData data in root)
			{
				if (data.IsModified || data.Transaction != root)
					continue;
				root.Detach(data.SetKey);
				dropped++;
			}
			cachedSize = 0;
			Logger.InfoFormat("element cache cleanup: {0} sets dropped", dropped);
			RaiseCleanup();
		}

		/// <summary>A key for Latest is read at the working version when that is historical.</summary>
		private ISetKey MapKey(ISetKey setKey)
		{
			if (workingVersion == ElementVersion.Latest || setKey._Version != ElementVersion.Latest || !(setKey is SetKey))
				return setKey;
			SetKey mapped = (SetKey)((SetKey)setKey).Clone();
			mapped._Version = workingVersion;
			return mapped;
		}

		/// <summary>
		/// Reads the owners the list member of ownerId refers to, as owner sets, so that walking
		/// the list does not read each of them on its own.
		/// </summary>
		public void FetchListOwners(ObjectId ownerId, TypeCode memberCode)
		{
			lock (syncRoot)
			{
				CheckOpen();
				SetKey listOwnersKey = new SetKey { _Version = ElementVersion.Latest, _Owner = ownerId, _TypeCode = memberCode, Style = SetStyle.ListOwnersSet };
				IElementData listOwners = GetElementData(listOwnersKey).ElementData[0];
				if (listOwners == null)
					return;
				Hashtable ownerSets = new Hashtable();
				foreach (IElement element in listOwners)
				{
					ElementSet ownerSet = ownerSets[element.OwnerId] as ElementSet;
					if (ownerSet == null)
					{
						if (ownerSets.Contains(element.OwnerId))
							continue;
						SetKey ownerKey = (SetKey)MapKey(new SetKey { _Owner = element.OwnerId, _Version = ElementVersion.Latest });
						if (currentTransaction.FindItem(ownerKey) != null)
						{
							ownerSets[element.OwnerId] = null;
							continue;
						}
						ownerSet = new ElementSet(ownerKey, false, syncRoot);
						ownerSets[element.OwnerId] = ownerSet;
					}
					ownerSet.Append(element);
				}
				foreach (ElementSet ownerSet in ownerSets.Values)
				{
					if (ownerSet == null)
						continue;
					ownerSet.AcceptChanges();
					Cache(ownerSet.SetKey, ownerSet);
				}
			}
		}

		#endregion

		#region change notification (called by Transaction)

		internal void NotifyModification(IElement element, byte[] newContent, ObjectId newRefId)
		{
			contentVersion++;
			if (OnModifyElement != null)
				OnModifyElement(element, newContent, newRefId);
		}

		/// <summary>
		/// With instant validation on, checks a new value of a member marked [Unique(Instant = true)]
		/// at once (as it would be checked when stored), on the data the transaction sees; the other
		/// rules are checked when the data is stored.
		/// </summary>
		internal void InstantValueValidation(IElement element, byte[] newContent, ObjectId newRefId)
		{
			if (!instantValidation)
				return;
			DataValidationAttribute[] attributes = TypeManager.GetValidationAttributes(element.TypeCode);
			if (attributes == null || attributes.Length == 0)
				return;
			ElementSet probeSet = new ElementSet(null, true, syncRoot);
			IElement probe = probeSet.Import(element.Id, element.OwnerId, element.TypeCode, element.Version, false, newRefId, newContent, ElementState.Modified);
			DataMemberAttribute memberAttribute = TypeManager.GetMemberAttribute(element.TypeCode);
			if (memberAttribute == null || !memberAttribute.InstantUniqueDectection)
				return;
			foreach (DataValidationAttribute attribute in attributes)
			{
				if (!(attribute is UniqueAttribute))
					continue;
				ValidationHandler handler = attribute.Handler;
				try
				{
					handler.BeginValidationCheck(this, null);
					handler.CheckElementModify(attribute, probe);
				}
				finally
				{
					handler.CleanupValidationCheck();
				}
			}
		}

		#endregion

		#region IElementQuery / IBindingQuery

		private static SetKey LatestKey()
		{
			return new SetKey { _Version = ElementVersion.Latest };
		}

		public IElementSet GetTypeSet(TypeCode typeCode)
		{
			SetKey key = LatestKey();
			key._TypeCode = typeCode;
			return GetElementData(key).ElementData[0] as IElementSet;
		}

		public IElementSet GetOwnerSet(ObjectId ownerId)
		{
			SetKey key = LatestKey();
			key._Owner = ownerId;
			return GetElementData(key).ElementData[0] as IElementSet;
		}

		public IElementSet GetRefSet(ObjectId refId)
		{
			SetKey key = LatestKey();
			key._Ref = refId;
			return GetElementData(key).ElementData[0] as IElementSet;
		}

		/// <summary>The lookup set of a bit-index member; an empty one when none is stored yet.</summary>
		public IElementSet GetLookupSet(TypeCode memberCode)
		{
			lock (syncRoot)
			{
				SetKey key = LatestKey();
				key._TypeCode = TypeManager.GetLookupCode(memberCode);
				key._Lookup = true;
				IElementSet set = GetElementData(key).ElementData[0] as IElementSet;
				if (set != null)
					return set;
				ElementSet empty = new ElementSet(MapKey(key), false, syncRoot);
				currentTransaction.Attach(empty, int.MaxValue);
				return empty;
			}
		}

		public IElement GetMemberElement(ObjectId ownerId, ElementId id, TypeCode typeCode)
		{
			IElementSet set = GetMemberSet(ownerId, typeCode);
			if (set == null)
				return null;
			return set.Find(ownerId, typeCode, id);
		}

		public IElement GetOwnerElement(ObjectId ownerId)
		{
			IElementSet set = GetMemberSet(ownerId, ownerId.TypeCode);
			if (set == null)
				return null;
			return set.Find(ownerId, ownerId.TypeCode);
		}

		/// <summary>
		/// The set holding the member: the owner's set or the member's type set if a level holds
		/// one, otherwise read as the member's fetch mode says.
		/// </summary>
		public IElementSet GetMemberSet(ObjectId ownerId, TypeCode typeCode)
		{
			lock (syncRoot)
			{
				SetKey ownerKey = LatestKey();
				ownerKey._Owner = ownerId;
				IElementSet set = GetTransactionItem(ownerKey) as IElementSet;
				if (set != null)
					return set;

				SetKey typeKey = LatestKey();
				typeKey._TypeCode = typeCode;
				set = GetTransactionItem(typeKey) as IElementSet;
				if (set != null)
					return set;

				DataMemberAttribute attribute = TypeManager.GetMemberAttribute(typeCode);
				if (attribute == null)
					return null;

				if (attribute.HasFetchMode(FetchMode.StripeFetching))
					return GetElementData(typeKey).ElementData[0] as IElementSet;
				if (attribute.HasFetchMode(FetchMode.ObjectFetching))
				{
					set = GetElementData(ownerKey).ElementData[0] as IElementSet;
					if (attribute.HasFetchMode(FetchMode.ListObjectsFetching))
						FetchListOwners(ownerId, typeCode);
					return set;
				}
				throw new RepositoryException("Unsupported fetch mode: " + attribute.FetchMode.ToString());
			}
		}

		#endregion
	}
}
