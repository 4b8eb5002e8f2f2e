/*
 * Sits between element consumers and an IElementStorage, adding a shared stripe cache (the
 * broker's transaction), nested storage locking, read and write security, concurrency checks and
 * validation. Reads go from GetElementData to GetElementDataImp, which locks syncRoot and calls
 * FetchElementData. That method builds each requested set from per-type stripes obtained through
 * FetchTypeStripe, and the result is then filtered for read permission. Writes go through
 * StoreElementData: Lock, concurrency check, validation, the storage write, in-place cache
 * patching, follow-on delete writes, Unlock, advancing the broker's transaction version, then the
 * ElementDataStored event. Open must succeed before any other member except Close, Invalidate and
 * SecurityProvider. Every public entry point serializes on the one syncRoot, which is also handed
 * to every set it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using log4net;
using ObjectRepository.Common;
using ObjectRepository.Common.Misc;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Storage
{
	public class StorageManager : IElementProvider, IDisposable, IElementProviderEvents
	{
		private const int ElementCacheSize = 500000000;

		private readonly IElementStorage storage;

		/// <summary>
		/// One monitor for this manager and for every ElementSet and ElementResult it creates, so
		/// cached stripes and results are guarded by the same lock.
		/// </summary>
		private readonly object syncRoot = new object();

		/// <summary>
		/// Effective provider: the custom provider wrapped together with ownerTypes. It is built on
		/// Open or when SecurityProvider is set while open, and is null after Close.
		/// </summary>
		private ISecurityProvider securityProvider;

		/// <summary>
		/// Provider supplied by the caller; it survives Close and is wrapped again on the next
		/// Open.
		/// </summary>
		private ISecurityProvider customSecurityProvider;

		private readonly ObjectBroker broker;

		/// <summary>
		/// Maps an owner ObjectId to its owner TypeCode. Reloaded from storage on Open and
		/// Invalidate, extended by UpdateCacheTypeData, and null while closed.
		/// </summary>
		private Hashtable ownerTypes;

		private bool databaseOpen;

		/// <summary>
		/// Nesting depth of Lock calls; storage itself is locked only on the 0 to 1 step and
		/// unlocked only on the 1 to 0 step.
		/// </summary>
		private int lockLevel;

		/// <summary>
		/// Write grant captured when the outermost Lock (or an unlocked security check) queries the
		/// provider.
		/// </summary>
		private bool transactionGrantWrites;

		private bool transactionGrantReads;

		/// <summary>
		/// Set by a migration store; the outermost Unlock then calls Invalidate.
		/// </summary>
		private bool transactionRequestInvalidation;

		private bool propagateDeletes = true;

		private string connectionString;

		private readonly Stopwatch fetchStopwatch = new Stopwatch();

		private static readonly ILog Logger = LogManager.GetLogger(typeof(StorageManager));

		/// <summary>
		/// Incremented only when info logging is on, so the numbers count logged fetches, not all
		/// fetches.
		/// </summary>
		private int _fetchRequestCount;

		public event EventHandler<ElementDataStoredEventArgs> ElementDataStored;

		public StorageManager(IElementStorage storage)
		{
			if (storage == null)
			{
				throw new ArgumentNullException("storage", "IElementStorage storage must not be null");
			}
			this.storage = storage;
			securityProvider = null;
			customSecurityProvider = null;
			// The broker wraps the same storage and serves the cached type stripes that
			// FetchTypeStripe and GetVersionSet read.
			broker = new ObjectBroker(this.storage, 500000000);
			broker.Transaction.PerformanceLogging = false;
		}

		private TypeCode GetOwnerTypeCode(ObjectId ownerId)
		{
			// The Hashtable indexer yields null for an unknown key, which maps to TypeCode.Null so
			// callers can skip unknown owners.
			object ownerType = ownerTypes[ownerId];
			if (ownerType != null)
			{
				return (TypeCode)ownerType;
			}
			return TypeCode.Null;
		}

		public void Lock()
		{
			lock (syncRoot)
			{
				CheckDatabaseOpen();
				// Only the outermost Lock locks storage and fixes the read and write grants for
				// the whole locked span.
				if (lockLevel == 0)
				{
					storage.Lock();
					BeginSecurityCheck(out transactionGrantReads, out transactionGrantWrites);
				}
				// Example: Lock, Lock, Unlock, Unlock locks storage on the first call and unlocks
				// it on the last.
				lockLevel++;
			}
		}

		/// <summary>
		/// Outside any Lock it asks the provider again and refreshes the cached grants. Inside a
		/// Lock it hands back the grants taken by the outermost Lock.
		/// </summary>
		private void BeginSecurityCheck(out bool temporaryGrantReads, out bool temporaryGrantWrites)
		{
			if (lockLevel == 0)
			{
				securityProvider.BeginSecurityCheck(this, out transactionGrantReads, out transactionGrantWrites);
			}
			temporaryGrantReads = transactionGrantReads;
			temporaryGrantWrites = transactionGrantWrites;
		}

		public void Unlock()
		{
			lock (syncRoot)
			{
				CheckDatabaseOpen();
				// Only the outermost Unlock releases storage; a pending invalidation runs right
				// after the release.
				if (lockLevel == 1)
				{
					storage.Unlock();
					if (transactionRequestInvalidation)
					{
						Invalidate();
					}
				}
				// Keeps the depth from going negative when Unlock is called more often than Lock.
				if (lockLevel > 0)
				{
					lockLevel--;
				}
			}
		}

		/// <summary>
		/// With no options the stripe comes from the broker cache and is the shared cached
		/// instance, so cached is true and callers that hand it out must clone it. Any option reads
		/// directly from storage and gives a fresh set bound to syncRoot.
		/// </summary>
		private ElementSet FetchTypeStripe(ISetKey setKey, out bool cached)
		{
			if (setKey.Option == SetOption.None)
			{
				while (broker == null)
				{
					Thread.Sleep(1);
				}
				ElementResult elementData = broker.Transaction.GetElementData(setKey);
				cached = true;
				return elementData.ElementData[0] as ElementSet;
			}
			ElementVersion transactionVersion;
			bool prefetched;
			// The transaction version and prefetch flag from storage are not used here.
			ElementSet typeStripe = (ElementSet)storage.GetElementData(setKey, out transactionVersion, out prefetched);
			typeStripe.SyncRoot = syncRoot;
			cached = false;
			return typeStripe;
		}

		/// <summary>
		/// Produces one result slot per key at the same index. A null key, an unknown owner or
		/// class, or an empty owner set leaves its slot null.
		/// </summary>
		private ElementResult FetchElementData(ILog customLogger, params ISetKey[] setKey)
		{
			ILog log = customLogger ?? Logger;
			if (log.IsInfoEnabled)
			{
				fetchStopwatch.Reset();
				fetchStopwatch.Start();
			}
			ElementData[] results = new ElementData[setKey.Length];
			for (int keyIndex = 0; keyIndex < setKey.Length; keyIndex++)
			{
				if (setKey[keyIndex] == null)
				{
					continue;
				}
				ElementSet elementSet;
				// OwnerSet: collects every non-bit member element of one owner by searching each
				// member type's stripe for that owner's range.
				if (setKey[keyIndex].HasStyle(SetStyle.OwnerSet))
				{
					TypeCode ownerTypeCode = GetOwnerTypeCode(setKey[keyIndex]._Owner);
					if (ownerTypeCode == TypeCode.Null)
					{
						continue;
					}
					Type classType = TypeManager.GetClassType(ownerTypeCode);
					if (classType == null)
					{
						continue;
					}
					// This key is reused across member types; only _TypeCode changes per
					// iteration, while version, history and option come from the request.
					SetKey memberStripeKey = new SetKey();
					memberStripeKey._Version = setKey[keyIndex]._Version;
					memberStripeKey._History = setKey[keyIndex]._History;
					memberStripeKey.Option = setKey[keyIndex].Option;
					elementSet = new ElementSet(setKey[keyIndex], readModifyOnly: false, syncRoot);
					TypeCode[] memberCodes = TypeManager.GetMemberCodes(classType);
					foreach (TypeCode typeCode in memberCodes)
					{
						DataMemberAttribute memberAttribute = TypeManager.GetMemberAttribute(typeCode);
						if (memberAttribute.IsBitMember)
						{
							continue;
						}
						memberStripeKey._TypeCode = typeCode;
						bool cached = false;
						ElementSet memberStripe = FetchTypeStripe(memberStripeKey, out cached);
						IEnumerator enumerator = memberStripe.FindRange(setKey[keyIndex]._Owner, typeCode);
						while (enumerator.MoveNext())
						{
							Element current = enumerator.Current as Element;
							elementSet.Append(current);
						}
					}
					// An owner with no stored members gives a null slot, just like an unknown
					// owner.
					if (elementSet.Count == 0)
					{
						continue;
					}
				}
				else if (setKey[keyIndex].HasStyle(SetStyle.DeltaSet))
				{
					elementSet = GetDeltaSet(setKey[keyIndex]);
				}
				else if (setKey[keyIndex].HasStyle(SetStyle.TypeSet))
				{
					bool cached;
					elementSet = FetchTypeStripe(setKey[keyIndex], out cached);
					// A cached stripe is shared with the broker, so it is cloned before it is
					// handed out. Otherwise the MakeReadOnly call in GetElementDataImp, or caller
					// edits, would reach the cache.
					if (cached)
					{
						elementSet = (elementSet.Clone() as ElementSet);
					}
				}
				else if (setKey[keyIndex].HasStyle(SetStyle.RefSet))
				{
					// RefSet: gathers elements of any type whose value refers to _Ref. The slot is
					// filled early so the early exits below leave an empty set instead of null.
					elementSet = new ElementSet(setKey[keyIndex], readModifyOnly: true, syncRoot);
					results[keyIndex] = elementSet;
					TypeCode ownerTypeCode = GetOwnerTypeCode(setKey[keyIndex]._Ref);
					if (ownerTypeCode == TypeCode.Null)
					{
						continue;
					}
					Type classType = TypeManager.GetClassType(ownerTypeCode);
					if (classType == null)
					{
						continue;
					}
					SetKey referrerStripeKey = new SetKey();
					referrerStripeKey._Version = setKey[keyIndex]._Version;
					referrerStripeKey.Option = setKey[keyIndex].Option;
					ValueAccessor refAccessor = new RefAccessor(setKey[keyIndex]._Ref);
					// Only member types that can refer to the target's class are searched. Using
					// the same accessor as lower and upper bound matches exactly the referring
					// value.
					ICollection referredCodes = TypeManager.GetReferredCodes(classType);
					foreach (TypeCode referrerCode in referredCodes)
					{
						referrerStripeKey._TypeCode = referrerCode;
						bool cached = false;
						ElementSet referrerStripe = FetchTypeStripe(referrerStripeKey, out cached);
						IEnumerator referrerEnumerator = referrerStripe.FindValueRange(referrerCode, refAccessor, refAccessor);
						while (referrerEnumerator.MoveNext())
						{
							Element referrer = referrerEnumerator.Current as Element;
							elementSet.Import(referrer);
						}
					}
				}
				else
				{
					// ListOwnersSet: reads the list member stripe for the owner and, for each
					// non-deleted list element, appends the full member set of the owner named by
					// its RefId.
					if (!setKey[keyIndex].HasStyle(SetStyle.ListOwnersSet))
					{
						throw new DataErrorException("unsupported set style request!");
					}
					elementSet = new ElementSet(setKey[keyIndex], readModifyOnly: true, syncRoot);
					results[keyIndex] = elementSet;
					bool cached;
					// Only type code and version are copied for the list stripe; the request's
					// option and history are passed on to PopulateOwnerSet instead.
					ElementSet listStripe = FetchTypeStripe(new SetKey
					{
						_TypeCode = setKey[keyIndex]._TypeCode,
						_Version = setKey[keyIndex]._Version
					}, out cached);
					if (listStripe == null)
					{
						continue;
					}
					IEnumerator listEnumerator = listStripe.FindRange(setKey[keyIndex]._Owner, setKey[keyIndex]._TypeCode);
					while (listEnumerator.MoveNext())
					{
						Element element = (Element)listEnumerator.Current;
						if (!element.IsDeleted)
						{
							PopulateOwnerSet(element.RefId, setKey[keyIndex]._Version, setKey[keyIndex].Option, setKey[keyIndex]._History, elementSet);
						}
					}
				}
				// Version margins are raised to the current transaction version. Branches that
				// exit through continue skip this step.
				elementSet.UpgradeVersionMarginsAfterRead(broker.Transaction.TransactionVersion);
				results[keyIndex] = elementSet;
			}
			if (log.IsInfoEnabled)
			{
				fetchStopwatch.Stop();
				string message = "{0}; {1}; {2}; {3}";
				object[] args = new object[4]
				{
					LogPrefix(++_fetchRequestCount),
					ToDebugString(fetchStopwatch),
					ToDebugString(setKey),
					ToDebugString(results)
				};
				log.InfoFormat(message, args);
			}
			// The result carries the broker's transaction version alongside the sets.
			return new ElementResult(results, broker.Transaction.TransactionVersion, syncRoot);
		}

		/// <summary>
		/// Same per-member scan as the OwnerSet branch, but it appends into a set given by the
		/// caller. An unknown owner or class adds nothing.
		/// </summary>
		private void PopulateOwnerSet(ObjectId ownerId, ElementVersion version, SetOption option, bool history, ElementSet ownerSet)
		{
			TypeCode ownerTypeCode = GetOwnerTypeCode(ownerId);
			if (ownerTypeCode != TypeCode.Null)
			{
				Type classType = TypeManager.GetClassType(ownerTypeCode);
				if (!(classType == null))
				{
					SetKey setKey = new SetKey();
					setKey._Version = version;
					setKey._History = history;
					setKey.Option = option;
					TypeCode[] memberCodes = TypeManager.GetMemberCodes(classType);
					foreach (TypeCode typeCode in memberCodes)
					{
						DataMemberAttribute memberAttribute = TypeManager.GetMemberAttribute(typeCode);
						if (!memberAttribute.IsBitMember)
						{
							setKey._TypeCode = typeCode;
							bool cached;
							ElementSet elementSet = FetchTypeStripe(setKey, out cached);
							IEnumerator enumerator = elementSet.FindRange(ownerId, typeCode);
							while (enumerator.MoveNext())
							{
								Element ownerElement = (Element)enumerator.Current;
								ownerSet.Append(ownerElement);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns elements of one type changed after the start version and up to the end version,
		/// read including deleted ones. Each match is cloned and marked Modified. Example: start
		/// 10, end 20: versions 10 and 21 are left out, version 15 is kept. With end Latest, every
		/// version above 10 is kept.
		/// </summary>
		private ElementSet GetDeltaSet(ISetKey deltaSetKey)
		{
			TypeCode _TypeCode = deltaSetKey._TypeCode;
			ElementVersion _DeltaStartVersion = deltaSetKey._DeltaStartVersion;
			ElementVersion _DeltaEndVersion = deltaSetKey._DeltaEndVersion;
			ElementSet elementSet = new ElementSet(deltaSetKey, readModifyOnly: true, syncRoot);
			SetKey setKey = new SetKey();
			setKey._Version = _DeltaEndVersion;
			setKey._TypeCode = _TypeCode;
			setKey.Option = SetOption.IncludeDeleted;
			// Reads through the provider path, re-entering GetElementDataImp, so the read gets the
			// same open check and security filtering as an outside read. The lock statement is
			// reentrant, so the nested lock on syncRoot does not block.
			IElementData elementData = ((IElementProvider)this).GetElementData(setKey, out var transactionVersion, out var prefetched);
			foreach (Element item in elementData)
			{
				if (!(item.Version <= _DeltaStartVersion) && (_DeltaEndVersion == ElementVersion.Latest || !(item.Version > _DeltaEndVersion)))
				{
					// Cloning keeps the state change away from the fetched elements.
					Element element = (Element)item.Clone();
					element.SetState(ElementState.Modified);
					elementSet.Import(element);
				}
			}
			return elementSet;
		}

		/// <summary>
		/// Single-key form: returns the first slot, which is null when nothing was found or when
		/// the owner was denied.
		/// </summary>
		IElementData IElementProvider.GetElementData(ISetKey setKey, out ElementVersion transactionVersion, out bool prefetched)
		{
			ElementResult elementDataImp = GetElementDataImp(null, setKey);
			transactionVersion = elementDataImp.TransactionVersion;
			prefetched = elementDataImp.Prefetched[0];
			if (elementDataImp.ElementData[0] == null)
			{
				return null;
			}
			return elementDataImp.ElementData[0];
		}

		/// <summary>
		/// Fetches, then filters for read permission. The grants come from BeginSecurityCheck, so
		/// inside a Lock the outermost Lock's grants apply.
		/// </summary>
		private ElementResult GetElementDataImp(ILog logger, params ISetKey[] setKey)
		{
			lock (syncRoot)
			{
				CheckDatabaseOpen();
				ElementResult elementResult = FetchElementData(logger, setKey);
				BeginSecurityCheck(out var temporaryGrantReads, out var _);
				for (int i = 0; i < elementResult.ElementData.Length; i++)
				{
					if (elementResult.ElementData[i] == null)
					{
						continue;
					}
					// For owner-based sets each denied element is blanked with
					// MissingAuthorization. If the owner element itself is denied, the whole slot
					// becomes null and the loop stops early.
					if (setKey[i].HasStyle(SetStyle.OwnerSet) || setKey[i].HasStyle(SetStyle.ListOwnersSet))
					{
						ElementSet elementSet = elementResult.ElementData[i] as ElementSet;
						bool ownerDenied = false;
						foreach (Element item in elementSet)
						{
							if (!temporaryGrantReads && !securityProvider.HasReadPermit(item.OwnerId, item.TypeCode))
							{
								item.SetValues(null, ObjectId.MissingAuthorization);
								if (item.Id == item.OwnerId)
								{
									ownerDenied = true;
									break;
								}
							}
						}
						if (ownerDenied)
						{
							elementResult.ElementData[i] = null;
						}
					}
					else if (setKey[i].HasStyle(SetStyle.TypeSet) || setKey[i].HasStyle(SetStyle.RefSet))
					{
						ElementSet elementSet = elementResult.ElementData[i] as ElementSet;
						// TypeSet and RefSet results are frozen unless requested for migration;
						// denied elements are blanked but kept.
						if (!elementSet.SetKey.HasOption(SetOption.ForMigration))
						{
							elementSet.MakeReadOnly();
						}
						foreach (Element item in elementSet)
						{
							if (!temporaryGrantReads && !securityProvider.HasReadPermit(item.OwnerId, item.TypeCode))
							{
								item.SetValues(null, ObjectId.MissingAuthorization);
							}
						}
					}
					else if (!setKey[i].HasStyle(SetStyle.DeltaSet))
					{
						throw new RepositoryException("unsupported set style requested!");
					}
				}
				return elementResult;
			}
		}

		ElementResult IElementProvider.GetElementData(params ISetKey[] setKeys)
		{
			return GetElementDataImp(null, setKeys);
		}

		public ElementResult GetElementData(ILog logger, params ISetKey[] setKeys)
		{
			return GetElementDataImp(logger, setKeys);
		}

		/// <summary>
		/// Stores one batch and returns the version storage assigns to it. Listeners receive the
		/// batch, the propagated deletes and the reference deletes.
		/// </summary>
		ElementVersion IElementProvider.StoreElementData(IElementData elementData)
		{
			lock (syncRoot)
			{
				CheckDatabaseOpen();
				if (Logger.IsDebugEnabled)
				{
					Logger.DebugFormat("Beginning to store element data - Element count: {0}; data size: {1}.", elementData.Count, elementData.Size);
				}
				ElementVersion elementVersion;
				IElementData deletePropagates = null;
				ElementSet elementSet = null;
				// Lock re-enters syncRoot and raises lockLevel, so the security checks below reuse
				// one set of grants. The matching Unlock is in the finally block.
				Lock();
				try
				{
					// A batch without a SetKey, or one not flagged ForMigration, takes the full
					// checked path.
					if (elementData.SetKey == null || !elementData.SetKey.HasOption(SetOption.ForMigration))
					{
						// Concurrency conflicts are checked before validation, so stale data is
						// rejected before any handler runs.
						ElementSet conflicts = ValidateConcurrency(elementData);
						if (conflicts.Count > 0)
						{
							throw new ConcurrencyException(conflicts);
						}
						// The simulator shows the cached data merged with the incoming batch, and
						// the binding engine resolves visibility over that merged view.
						QuerySimulator q = new QuerySimulator(broker.Transaction, elementData, syncRoot);
						BindingEngine bindingEngine = new BindingEngine(q, syncRoot);
						ICollection collection;
						try
						{
							collection = ValidateElementData(elementData, q, bindingEngine);
						}
						catch (UniqueException ue)
						{
							conflicts.Import(ue.Element as Element);
							throw new ConcurrencyException(conflicts);
						}
						if (propagateDeletes && collection != null && collection.Count > 0)
						{
							deletePropagates = bindingEngine.GetDeletePropagates(collection);
						}
						elementSet = new ElementSet(null, readModifyOnly: false, syncRoot);
						// For each deleted owner, its referrers are read at Latest directly
						// through FetchElementData (without security filtering) and then simulated
						// against the batch. Each referrer that is left is queued as a deleted
						// element.
						foreach (ObjectId item in collection)
						{
							SetKey setKey = new SetKey();
							setKey._Ref = item;
							setKey._Version = ElementVersion.Latest;
							IElementData simulatedRefSet = q.CreateSimulatedRefSet(item, FetchElementData(null, setKey).ElementData[0] as ElementSet);
							if (simulatedRefSet == null)
							{
								continue;
							}
							foreach (IElement referrer in simulatedRefSet)
							{
								elementSet.Import(referrer.Id, referrer.OwnerId, referrer.TypeCode, referrer.Version, isDeleted: true, ObjectId.Null, null, ElementState.Deleted);
							}
						}
						LogElementData("ElementData", elementData);
						// The main batch is written first and its version is the result. The cache
						// updates for both follow-on writes also use this version.
						elementVersion = storage.StoreElementData(elementData);
						UpdateCacheTypeData(elementData, elementVersion);
						if (deletePropagates != null && deletePropagates.Count > 0)
						{
							ElementVersion transactionVersion = storage.StoreElementData(deletePropagates);
							UpdateCacheTypeData(deletePropagates, elementVersion);
							LogElementData("DeletePropagates", deletePropagates);
						}
						if (elementSet.Count > 0)
						{
							ElementVersion transactionVersion2 = storage.StoreElementData(elementSet);
							UpdateCacheTypeData(elementSet, elementVersion);
							LogElementData("RefDeletes", elementSet);
						}
					}
					else
					{
						// The migration path skips concurrency checks and validation, requires
						// both read and write grants, and drops the cache afterwards. Because Lock
						// was called above, the flag hands invalidation to the outermost Unlock,
						// including the one in the finally block when this call holds it.
						CheckSecurityClearance();
						elementVersion = storage.StoreElementData(elementData);
						transactionRequestInvalidation = true;
						if (lockLevel == 0)
						{
							Invalidate();
						}
					}
				}
				catch (Exception ex)
				{
					// Failures are logged and rethrown; the finally block still unlocks.
					Logger.Error("StoreElementData failed!", ex);
					throw;
				}
				finally
				{
					Unlock();
				}
				// Moves the broker's transaction to the new version after storage has been
				// released, so later reads are tagged with it.
				broker.Transaction.SetTransactionVersion(elementVersion);
				if (Logger.IsDebugEnabled)
				{
					Logger.DebugFormat("Successful storage of ElementData results in new version {0}.", elementVersion);
				}
				// A subscriber failure does not turn a completed store into an error unless
				// ExceptionUtil rates it critical.
				try
				{
					EventHandler<ElementDataStoredEventArgs> eventHandler = this.ElementDataStored;
					if (eventHandler != null)
					{
						ElementDataStoredEventArgs e = new ElementDataStoredEventArgs(elementVersion, elementData, deletePropagates, elementSet);
						eventHandler(this, e);
					}
				}
				catch (Exception ex2)
				{
					bool isCritical = ExceptionUtil.IsCritical(ex2);
					Logger.Error($"Firing event ElementDataStored failed! Exception is critical: {isCritical}", ex2);
					if (isCritical)
					{
						throw;
					}
				}
				return elementVersion;
			}
		}

		/// <summary>
		/// Debug-only dump of the modified elements. An element whose member metadata or value
		/// cannot be read is logged as a warning and skipped.
		/// </summary>
		private void LogElementData(string headline, IElementData elementData)
		{
			if (!Logger.IsDebugEnabled)
			{
				return;
			}
			if (elementData == null)
			{
				Logger.Debug("----------------(" + headline + ")---------- (elementData = null)");
				return;
			}
			Logger.Debug($"----------------({headline})---------- (Count: {elementData.Count}; Size: {elementData.Size}; SetStyle: {elementData.SetKey?.Style})");
			foreach (Element item in elementData)
			{
				if (!item.IsModified)
				{
					continue;
				}
				bool isOwnerElement = item.OwnerId == item.Id;
				bool isDeleted = item.IsDeleted;
				ValueDataType valueDataType;
				string debugInfo = "<undefined>";
				string memberName;
				string name;
				string valueText;
				try
				{
					debugInfo = item.TypeCode.DebugInfo;
					DataMemberAttribute memberAttribute = TypeManager.GetMemberAttribute(item.TypeCode);
					memberName = (memberAttribute.MemberName ?? string.Empty);
					valueDataType = memberAttribute.ValueDataType;
					name = memberAttribute.ValueType.Name;
					if (isDeleted)
					{
						valueText = "(Element deleted)";
					}
					else if (memberAttribute.ValueDataType == ValueDataType.Reference)
					{
						valueText = "refId: " + item.RefId.DebugInfo;
					}
					else
					{
						ValueAccessor value = item.GetValue(memberAttribute.ValueDataType);
						valueText = "value: '" + value.ToString(memberAttribute.ValueType, 32) + "'";
					}
				}
				catch (Exception arg)
				{
					Logger.Warn($"Access to value of Element failed; Id: {item.Id}; OwnerId: {item.OwnerId}; TypeCode: {debugInfo} - ", arg);
					continue;
				}
				string message = $"Element version: {item.Version}; ownerId: {item.OwnerId.DebugInfo}; isOwnerEl: {isOwnerElement}; " + $"typeCode: {debugInfo}; state: {item.State}; valueDataType: {valueDataType}; {valueText}; ";
				Logger.Debug(message);
			}
		}

		/// <summary>
		/// Per-call memo of latest cached stripes by type code. The Contains check lets a null
		/// stripe be remembered too, so it is not fetched again.
		/// </summary>
		private ElementSet GetVersionSet(TypeCode typeCode, Hashtable versionSets)
		{
			ElementSet elementSet = versionSets[typeCode] as ElementSet;
			if (elementSet == null && !versionSets.Contains(typeCode))
			{
				SetKey setKey = new SetKey();
				setKey._Version = ElementVersion.Latest;
				setKey._TypeCode = typeCode;
				elementSet = (broker.Transaction.GetElementData(setKey).ElementData[0] as ElementSet);
				versionSets[typeCode] = elementSet;
			}
			return elementSet;
		}

		/// <summary>
		/// Optimistic check. A Modified element conflicts unless the latest cached stripe holds it
		/// with the same version; for example, read at version 7 and since rewritten at 9 gives a
		/// conflict. An Added non-list member conflicts when its existing owner already has an
		/// element of that type.
		/// </summary>
		private ElementSet ValidateConcurrency(IElementData elementData)
		{
			Hashtable addedOwners = new Hashtable();
			foreach (Element item in elementData)
			{
				if (item.State == ElementState.Added && item.Id == item.OwnerId)
				{
					addedOwners[item.OwnerId] = null;
				}
			}
			Hashtable versionSets = new Hashtable();
			ElementSet conflicts = new ElementSet(null, readModifyOnly: true, syncRoot);
			foreach (Element item in elementData)
			{
				if (!item.IsModified)
				{
					continue;
				}
				if (item.State == ElementState.Modified)
				{
					ElementSet versionSet = GetVersionSet(item.TypeCode, versionSets);
					if (versionSet != null)
					{
						Element element = versionSet.Find(item.OwnerId, item.TypeCode, item.Id);
						if (element != null && element.Version == item.Version)
						{
							continue;
						}
					}
					conflicts.Import(item);
				}
				else
				{
					// Owners added in this batch and the Stub owner cannot clash with stored data,
					// so their added members are skipped.
					if (item.State != ElementState.Added || addedOwners.Contains(item.OwnerId) || item.OwnerId == ObjectId.Stub)
					{
						continue;
					}
					DataMemberAttribute memberAttribute = TypeManager.GetMemberAttribute(item.TypeCode);
					if (!memberAttribute.ListMember)
					{
						ElementSet memberVersionSet = GetVersionSet(item.TypeCode, versionSets);
						if (memberVersionSet != null && memberVersionSet.Find(item.OwnerId, item.TypeCode) != null)
						{
							conflicts.Import(item);
						}
					}
				}
			}
			ValidateConcurrentDeletes(elementData, ref conflicts);
			return conflicts;
		}

		/// <summary>
		/// Flags modified, non-deleted members of an existing owner that the binding engine no
		/// longer sees as visible. Owner elements themselves and owners added in this batch are
		/// skipped.
		/// </summary>
		private void ValidateConcurrentDeletes(IElementData elementData, ref ElementSet concurrentData)
		{
			BindingEngine bindingEngine = new BindingEngine(new BindingQuery(broker.Transaction, this), syncRoot);
			Hashtable addedOwners = new Hashtable();
			foreach (Element item in elementData)
			{
				if ((item.State & ElementState.Added) == ElementState.Added && item.Id == item.OwnerId)
				{
					addedOwners[item.OwnerId] = null;
				}
			}
			foreach (Element item in elementData)
			{
				if (addedOwners.Contains(item.OwnerId))
				{
					continue;
				}
				if (item.IsModified)
				{
					if (item.Id == item.OwnerId)
					{
						continue;
					}
					if (!bindingEngine.IsVisible(item.OwnerId) && !item.IsDeleted)
					{
						concurrentData.Import(item);
					}
				}
			}
		}

		/// <summary>
		/// Patches cached stripes in place instead of dropping the cache. FindItem only finds
		/// stripes already cached, so uncached types are read fresh later.
		/// </summary>
		private void UpdateCacheTypeData(IElementData elementData, ElementVersion transactionVersion)
		{
			SetKey setKey = new SetKey();
			setKey._Version = ElementVersion.Latest;
			foreach (Element item in elementData)
			{
				if (!item.IsModified)
				{
					continue;
				}
				// A newly stored owner is recorded so later owner lookups resolve its type.
				if (item.Id == item.OwnerId && !ownerTypes.Contains(item.OwnerId))
				{
					ownerTypes.Add(item.OwnerId, item.TypeCode);
				}
				setKey._TypeCode = item.TypeCode;
				if (broker.Transaction.currentTransaction.FindItem(setKey) is ElementSet elementSet)
				{
					elementSet.UpgradeVersionMarginsAfterWrite(transactionVersion);
					if ((item.State & ElementState.Added) == ElementState.Added)
					{
						elementSet.Import(item.Id, item.OwnerId, item.TypeCode, transactionVersion, item.IsDeleted, item.RefId, item.Content);
					}
					else
					{
						Element element = elementSet.Find(item.OwnerId, item.TypeCode, item.Id);
						if (element != null)
						{
							if (!item.IsDeleted)
							{
								Element.CopyValues(item, element, transactionVersion);
							}
							else
							{
								elementSet.Remove(item.OwnerId, item.TypeCode, item.Id);
							}
						}
					}
				}
				// A deleted owner has its range removed from every cached member stripe of its
				// class.
				if (item.IsDeleted && item.Id == item.OwnerId)
				{
					TypeCode[] memberCodes = TypeManager.GetMemberCodes(TypeManager.GetClassType(item.TypeCode));
					foreach (TypeCode typeCode in memberCodes)
					{
						setKey._TypeCode = typeCode;
						if (broker.Transaction.currentTransaction.FindItem(setKey) is ElementSet cachedStripe)
						{
							cachedStripe.RemoveRange(item.OwnerId, typeCode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Phase one checks write permission and collects added owners, deleted owners and deleted
		/// composite members. Phase two runs the validation handlers: begin, owner deletes, owner
		/// adds, per-element checks, finalize, with cleanup always run. Returns the ids of deleted
		/// owners.
		/// </summary>
		private ICollection ValidateElementData(IElementData elementData, IElementQuery query, BindingEngine bindingEngine)
		{
			bool grantReads;
			bool grantWrites;
			BeginSecurityCheck(out grantReads, out grantWrites);
			Hashtable addedOwners = new Hashtable();
			Hashtable deletedOwners = new Hashtable();
			Hashtable deletedCompositeMembers = new Hashtable();
			try
			{
				foreach (Element item in elementData)
				{
					if (!item.IsModified)
					{
						continue;
					}
					// An element carrying MissingAuthorization, as set by read filtering, can
					// never be written back, even with full grants.
					if (!(grantWrites || securityProvider.HasWritePermit(item.OwnerId, item.TypeCode)) || item.RefId == ObjectId.MissingAuthorization)
					{
						throw new DataErrorException("security violation writing data!");
					}
					if (item.OwnerId == item.Id)
					{
						if (item.IsDeleted)
						{
							// Hashtable.Add throws on a duplicate key, so a batch holding the same
							// owner element twice fails here.
							deletedOwners.Add(item.OwnerId, item);
							bindingEngine.MarkAsInvisible(item.OwnerId);
						}
						else if ((item.State & ElementState.Added) == ElementState.Added)
						{
							addedOwners.Add(item.OwnerId, item);
						}
					}
					else if (item.IsDeleted)
					{
						DataMemberAttribute memberAttribute = TypeManager.GetMemberAttribute(item.TypeCode);
						if ((memberAttribute.Binding & Binding.Composite) == Binding.Composite)
						{
							bindingEngine.MarkCompositeMemberDeleted(item.Id);
							deletedCompositeMembers.Add(item.Id, item);
						}
					}
				}
				// An owner that becomes invisible once its composite members are gone is treated
				// as deleted as well; only the key is used.
				foreach (IElement compositeMember in deletedCompositeMembers.Values)
				{
					if (!bindingEngine.IsVisible(compositeMember.RefId) && !deletedOwners.Contains(compositeMember.RefId))
					{
						deletedOwners.Add(compositeMember.RefId, null);
					}
				}
			}
			finally
			{
				// The engine is reset between phases so that phase two starts from the simulated
				// view again.
				bindingEngine.Reset();
			}
			try
			{
				foreach (ValidationHandler validationHandler in TypeManager.GetValidationHandlers())
				{
					validationHandler.BeginValidationCheck(query, bindingEngine);
				}
				foreach (ObjectId key in deletedOwners.Keys)
				{
					// The class is taken from the id's own type code; an unknown class is only
					// warned about.
					Type classType = TypeManager.GetClassType(key.TypeCode);
					if (classType == null)
					{
						Logger.WarnFormat("ClassType not found for ownerId: {0}", key.DebugInfo);
						continue;
					}
					TypeCode[] memberCodes = TypeManager.GetMemberCodes(classType);
					foreach (TypeCode typeCode in memberCodes)
					{
						DataValidationAttribute[] validationAttributes = TypeManager.GetValidationAttributes(typeCode);
						foreach (DataValidationAttribute dataValidationAttribute in validationAttributes)
						{
							dataValidationAttribute.Handler.CheckOwnerDelete(key, dataValidationAttribute, typeCode);
						}
					}
				}
				foreach (IElement addedOwner in addedOwners.Values)
				{
					TypeCode[] memberCodes = TypeManager.GetMemberCodes(TypeManager.GetClassType(addedOwner.TypeCode));
					foreach (TypeCode typeCode in memberCodes)
					{
						DataValidationAttribute[] validationAttributes = TypeManager.GetValidationAttributes(typeCode);
						foreach (DataValidationAttribute dataValidationAttribute in validationAttributes)
						{
							dataValidationAttribute.Handler.CheckOwnerAdd(addedOwner.OwnerId, dataValidationAttribute, typeCode);
						}
					}
				}
				foreach (Element item in elementData)
				{
					if (!item.IsModified)
					{
						continue;
					}
					DataValidationAttribute[] validationAttributes = TypeManager.GetValidationAttributes(item.TypeCode);
					foreach (DataValidationAttribute dataValidationAttribute in validationAttributes)
					{
						ValidationHandler handler = dataValidationAttribute.Handler;
						// A deleted element gets only the delete check; an added element gets both
						// the add check and the modify check.
						if (item.IsDeleted)
						{
							handler.CheckElementDelete(dataValidationAttribute, item);
							continue;
						}
						if ((item.State & ElementState.Added) == ElementState.Added)
						{
							handler.CheckElementAdd(dataValidationAttribute, item);
						}
						handler.CheckElementModify(dataValidationAttribute, item);
					}
				}
				foreach (ValidationHandler validationHandler in TypeManager.GetValidationHandlers())
				{
					validationHandler.FinalizeValidationCheck();
				}
			}
			finally
			{
				foreach (ValidationHandler validationHandler in TypeManager.GetValidationHandlers())
				{
					validationHandler.CleanupValidationCheck();
				}
				bindingEngine.Reset();
			}
			return deletedOwners.Keys;
		}

		/// <summary>
		/// Dry run of the store checks: concurrency, then full validation, then storage's own
		/// validation, with nothing written. No Lock is taken, so grants are looked up afresh
		/// unless a Lock is already held.
		/// </summary>
		void IElementProvider.ValidateElementData(IElementData elementData)
		{
			lock (syncRoot)
			{
				CheckDatabaseOpen();
				ElementSet elementSet = ValidateConcurrency(elementData);
				if (elementSet.Count > 0)
				{
					throw new ConcurrencyException(elementSet);
				}
				QuerySimulator query = new QuerySimulator(broker.Transaction, elementData, syncRoot);
				BindingEngine bindingEngine = new BindingEngine(query, syncRoot);
				ValidateElementData(elementData, query, bindingEngine);
				storage.ValidateElementData(elementData);
			}
		}

		public void Open(string connectionString)
		{
			Open(connectionString, default(Guid), null);
		}

		public void Open(byte[] initialData)
		{
			Open(string.Empty, default(Guid), initialData);
		}

		public void Open(string connectionString, Guid newStorageGuid)
		{
			Open(connectionString, newStorageGuid, null);
		}

		/// <summary>
		/// Non-empty initial data takes precedence over the connection string. Close runs first, so
		/// reopening starts from closed state.
		/// </summary>
		private void Open(string connectionString, Guid newStorageGuid, byte[] initialData)
		{
			lock (syncRoot)
			{
				Close();
				try
				{
					if (initialData != null && initialData.Length != 0)
					{
						storage.Open(initialData);
					}
					else
					{
						storage.Open(connectionString, newStorageGuid);
					}
					databaseOpen = true;
					// ownerTypes must be loaded before the setter builds the security wrapper from
					// it.
					ownerTypes = storage.GetOwnerTypes();
					SecurityProvider = customSecurityProvider;
				}
				catch (Exception ex)
				{
					throw new RepositoryException("error opening database: \n" + ex.Message, ex);
				}
				// Reloads ownerTypes and begins a fresh broker transaction on the newly opened
				// storage.
				Invalidate();
				this.connectionString = connectionString;
			}
		}

		public string ConnectionString => connectionString;

		/// <summary>
		/// Does nothing when already closed. It releases an outstanding storage lock whatever the
		/// nesting depth, and keeps the custom provider for the next Open.
		/// </summary>
		public void Close()
		{
			lock (syncRoot)
			{
				if (databaseOpen)
				{
					databaseOpen = false;
					try
					{
						if (lockLevel > 0)
						{
							storage.Unlock();
							lockLevel = 0;
						}
						storage.Close();
						ownerTypes = null;
						securityProvider = null;
					}
					catch (Exception ex)
					{
						throw new RepositoryException("error closing database: \n" + ex.Message, ex);
					}
					broker.Transaction.Reset();
				}
			}
		}

		/// <summary>
		/// Drops all cached stripes, lets storage drop its own state, reloads owner types and
		/// starts a new broker transaction. It does not check that the database is open.
		/// </summary>
		public void Invalidate()
		{
			lock (syncRoot)
			{
				broker.Transaction.Reset();
				storage.Invalidate();
				ownerTypes = storage.GetOwnerTypes();
				broker.Transaction.Begin();
				transactionRequestInvalidation = false;
			}
		}

		internal IElementProvider Storage => storage;

		private void CheckDatabaseOpen()
		{
			if (!databaseOpen)
			{
				throw new RepositoryException("database is closed!");
			}
		}

		/// <summary>
		/// Used by migration stores and whole-store operations, which need both the read and the
		/// write grant.
		/// </summary>
		private void CheckSecurityClearance()
		{
			BeginSecurityCheck(out var temporaryGrantReads, out var temporaryGrantWrites);
			if (!temporaryGrantReads || !temporaryGrantWrites)
			{
				throw new RepositoryException("insufficient security clearance!");
			}
		}

		public ElementVersion LatestVersion
		{
			get
			{
				lock (syncRoot)
				{
					CheckDatabaseOpen();
					return storage.LatestVersion;
				}
			}
		}

		public string Ident
		{
			get
			{
				lock (syncRoot)
				{
					CheckDatabaseOpen();
					return storage.Ident;
				}
			}
		}

		public void CleanupHistory(ElementVersion version)
		{
			lock (syncRoot)
			{
				CheckDatabaseOpen();
				CheckSecurityClearance();
				storage.CleanupHistory(version);
				Invalidate();
			}
		}

		public void RestoreVersion(ElementVersion version)
		{
			lock (syncRoot)
			{
				CheckDatabaseOpen();
				CheckSecurityClearance();
				// Versions below 1 drop the store instead of restoring it.
				if ((int)version >= 1)
				{
					storage.RestoreVersion(version);
					Invalidate();
				}
				else
				{
					Drop();
				}
			}
		}

		public void Drop()
		{
			lock (syncRoot)
			{
				CheckDatabaseOpen();
				CheckSecurityClearance();
				storage.Drop();
				Invalidate();
			}
		}

		/// <summary>
		/// The getter returns the custom provider, not the effective wrapper. Setting it while
		/// closed only stores it until the next Open.
		/// </summary>
		public ISecurityProvider SecurityProvider
		{
			get
			{
				return customSecurityProvider;
			}
			set
			{
				customSecurityProvider = value;
				if (databaseOpen)
				{
					securityProvider = new SecurityProvider(ownerTypes, customSecurityProvider);
				}
			}
		}

		internal bool DeletePropagation
		{
			get
			{
				return propagateDeletes;
			}
			set
			{
				propagateDeletes = value;
			}
		}

		protected bool Disposed
		{
			get;
			private set;
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs once. Disposed is set in finally, so a Close that throws still marks the object
		/// disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			try
			{
				if (!Disposed && disposing)
				{
					Close();
					securityProvider = null;
					if (broker != null)
					{
						broker.Dispose();
					}
				}
			}
			finally
			{
				Disposed = true;
			}
		}

		private static string LogPrefix(int requestCounter)
		{
			return $"[{requestCounter}]";
		}

		/// <summary>
		/// Lists at most six keys, then "(...)"; with ten keys the output ends "(6/10) ..., (...)".
		/// Null entries print NULL, and each non-null entry is cast to SetKey.
		/// </summary>
		private static string ToDebugString(ISetKey[] setKeys)
		{
			string debugString = string.Empty;
			if (setKeys != null)
			{
				for (int i = 0; i < setKeys.Length; i++)
				{
					SetKey setKey = (SetKey)setKeys[i];
					debugString = ((setKey != null) ? (debugString + $"({i + 1}/{setKeys.Length}) {setKey.DebugInfo}") : (debugString + "NULL"));
					if (i + 1 < setKeys.Length)
					{
						debugString += ", ";
					}
					if (i >= 5)
					{
						debugString += "(...)";
						break;
					}
				}
			}
			else
			{
				debugString = "NULL";
			}
			return debugString;
		}

		/// <summary>
		/// Sums count and size over the non-null results, formatted with group separators; a null
		/// sequence gives "NULL".
		/// </summary>
		private static string ToDebugString(IEnumerable<ElementData> elementDataArray)
		{
			int elementCount = 0;
			int totalSize = 0;
			if (elementDataArray != null)
			{
				foreach (ElementData item in elementDataArray)
				{
					if (item != null)
					{
						elementCount += item.Count;
						totalSize += item.Size;
					}
				}
				return $"OverallElements: {elementCount.ToString("N0")}; OverallSize: {totalSize.ToString("N0")}";
			}
			return "NULL";
		}

		private static string ToDebugString(Stopwatch stopwatch)
		{
			return $"[{stopwatch.ElapsedMilliseconds.ToString("N0")} ms]";
		}
	}
}
