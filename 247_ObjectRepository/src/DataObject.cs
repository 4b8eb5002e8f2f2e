/*
 * Gives repository-backed objects their persistent members. Each member lives as an element in an
 * owner ElementSet keyed by the object's Id. When attached to a broker, that set is loaded lazily
 * from the broker's transaction; when detached, it is built locally. Bit-indexed and embedded
 * members are packed into one bit vector, which is saved as a single bit-data element. References
 * between objects are recorded as dependency entries in class headers. While an object is
 * detached, its references are kept in local tables and replayed when a broker is assigned. Most
 * access locks on syncRoot, which becomes the broker's SyncRoot once the object is attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObjectRepository.Types;
using ObjectRepository.Elements;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository
{
	/// <summary>
	/// Subclasses start detached with a fresh Id built from their class code; the broker later
	/// rebinds them through the explicit IBrokerObject members.
	/// </summary>
	[Serializable]
	public abstract class DataObject : IBrokerObject
	{
		/// <summary>
		/// Format arguments are the usage flags that were set, the runtime type and the object's
		/// ToString text.
		/// </summary>
		private const string InvalidBrokerAddMessage = "Invalid object usage ('{0}'), object type: '{1}', value: '{2}'";

		/// <summary>
		/// Null while the object is detached; most methods branch on this to choose broker-backed
		/// or local storage.
		/// </summary>
		internal ObjectBroker broker;
		/// <summary>
		/// Its TypeCode carries the class code of the runtime type, which is used to look up bit
		/// data and member layouts.
		/// </summary>
		internal ObjectId Id;
		/// <summary>
		/// Holds the owner element plus this object's member elements; null or stale values are
		/// reloaded by FetchOwnerSet or GetMemberElement.
		/// </summary>
		internal ElementSet ownerSet;
		/// <summary>
		/// Maps the ObjectId of each object referenced while detached to that object, so GetRef can
		/// still resolve it and attaching can add it to the broker.
		/// </summary>
		Hashtable localRefObjects;
		/// <summary>
		/// Maps an element to the already-attached object it refers to; such dependencies are
		/// installed only once this object gets a broker.
		/// </summary>
		Hashtable localRefElements;
		/// <summary>
		/// Private lock until the object is attached, then replaced by the broker's SyncRoot so
		/// object and broker share one lock.
		/// </summary>
		internal object syncRoot;
		/// <summary>
		/// Cached accessor over the bit vector; set to null whenever the broker or owner set
		/// changes so that it is rebuilt against the right layout.
		/// </summary>
		BitMemberAccessor bitMemberAccessor;

		private static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(DataObject));

		/// <summary>
		/// Any flag set here makes OnBrokerAdd refuse to attach the object.
		/// </summary>
		[Flags]
		protected enum ObjectUsageTrackingFlags
		{
			None,
			HashCodeRetrieved = 1,
			TransientDataAdded = 2
		}

		private ObjectUsageTrackingFlags objectUsageTracking = ObjectUsageTrackingFlags.None;

		/// <summary>
		/// A new object gets an Id from its class code and its own lock; it has no broker and no
		/// owner set yet.
		/// </summary>
		public DataObject()
		{
			Id = ObjectId.NewId(TypeManager.GetClassCode(GetType()));
			syncRoot = new object();
		}

		/// <summary>
		/// Rebinds to broker-supplied identity and data, and drops the cached accessor and local
		/// reference tables that belonged to the previous state; a null broker keeps the current
		/// lock.
		/// </summary>
		void IBrokerObject.Init(ObjectBroker broker, ObjectId id, ElementSet ownerSet)
		{
			this.broker = broker;
			if (broker != null)
				syncRoot = broker.SyncRoot;
			Id = id;
			this.ownerSet = ownerSet;
			bitMemberAccessor = null;
			localRefElements = null;
			localRefObjects = null;
		}

		/// <summary>
		/// Built on first use: attached objects share the broker's allocation manager and lookup,
		/// while detached ones get private ones. Both start from a vector over the current BitData,
		/// which is null when no bit-data element exists.
		/// </summary>
		BitMemberAccessor BitMemberAccessor
		{
			get
			{
				if (bitMemberAccessor == null)
				{
					if (broker != null)
						bitMemberAccessor = new BitMemberAccessor(broker.BitAllocationMgr, broker.BitLookupAccessor, new BitVector(BitData));
					else
						bitMemberAccessor = new BitMemberAccessor(new BitAllocationMgr(), new BitLookupAccessor(syncRoot), new BitVector(BitData));
				}
				return bitMemberAccessor;
			}
		}

		/// <summary>
		/// Reads the bit-data member element, or returns null if there is none; the setter ensures
		/// the owner set, then creates that element with a fresh ElementId and no reference, or
		/// overwrites the existing one.
		/// </summary>
		byte[] BitData
		{
			get
			{
				IElement bitDataElement = GetMemberElement(TypeManager.GetBitDataCode(Id.TypeCode));
				if (bitDataElement == null)
					return null;
				return bitDataElement.Content;
			}
			set
			{
				FetchOwnerSet();
				Element bitDataElement = GetMemberElement(TypeManager.GetBitDataCode(Id.TypeCode));
				if (bitDataElement == null)
				{
					bitDataElement = ownerSet.CreateNewElement(ElementId.NewId(), TypeManager.GetBitDataCode(Id.TypeCode), Id);
					bitDataElement.AssignValues(value, ObjectId.Null);
					ownerSet.Add(bitDataElement);
				}
				else
					bitDataElement.AssignValues(value, ObjectId.Null);
			}
		}

		/// <summary>
		/// GetHashCode includes ServerId, which is Guid.Empty while detached and the broker's id
		/// afterwards. A hash taken before attaching would therefore change, and transient data
		/// becomes unreadable once attached. Both cases are refused with a logged fatal error.
		/// </summary>
		void IBrokerObject.OnBrokerAdd(ObjectBroker broker)
		{
			if (objectUsageTracking != ObjectUsageTrackingFlags.None)
			{
				string errMsg = string.Format(InvalidBrokerAddMessage, objectUsageTracking, GetType(), this);
				Logger.Fatal(errMsg);
				throw new InvalidOperationException(errMsg);
			}
			syncRoot = broker.SyncRoot;
			// Runs after the lock has been switched, so subclass hooks already use the broker's
			// SyncRoot.
			OnBrokerAdd(broker);
		}

		protected virtual void OnBrokerAdd(ObjectBroker broker)
		{
		}

		/// <summary>
		/// Drops loaded data so the next access reloads it from the transaction.
		/// </summary>
		void IBrokerObject.MakeHollow()
		{
			ownerSet = null;
			bitMemberAccessor = null;
		}

		protected ObjectBroker Broker
		{
			get { return broker; }
		}

		/// <summary>
		/// Detaching builds the accessor while the broker's layout is still reachable, clones the
		/// owner set so it is no longer shared with the transaction, issues a new Id and moves the
		/// bit members to a private layout. Attaching replays the references recorded while the
		/// object was detached.
		/// </summary>
		ObjectBroker IBrokerObject.Broker
		{
			get
			{
				return broker;
			}
			set
			{
				lock (syncRoot)
				{
					if (value == null && broker != null)
					{
						FetchOwnerSet();
						// The bit members are read through the broker's layout, so their accessor
						// is built before the broker is dropped.
						bitMemberAccessor = BitMemberAccessor;
					}
					broker = value;
					if (broker == null)
					{
						// The owner set is either already present, which makes this a no-op, or
						// created locally because the broker is now null.
						FetchOwnerSet();
						ownerSet = ownerSet.Clone() as ElementSet;
						Id = ObjectId.NewId(TypeManager.GetClassCode(GetType()));
						ReassignBitMembers();
						return;
					}
					// Targets that are already attached get their dependencies installed now. The
					// others are first added to this broker by the loop below and only then
					// installed, because InstallDependency needs both sides to have owner elements
					// in the broker.
					if (localRefObjects != null)
					{
						ArrayList notInstalled = null;
						if (localRefElements != null)
						{
							foreach (DictionaryEntry de in localRefElements)
							{
								if (((DataObject)de.Value).broker != null)
									InstallDependency(de.Key as Element, de.Value as DataObject);
								else
								{
									if (notInstalled == null)
										notInstalled = new ArrayList();
									notInstalled.Add(de);
								}
							}
							localRefElements = null;
						}
						foreach (DataObject refObject in localRefObjects.Values)
							if (refObject.broker == null)
								broker.Add(refObject);

						if (notInstalled != null)
						{
							foreach (DictionaryEntry de in notInstalled)
							{
								if (((DataObject)de.Value).broker != null)
									InstallDependency(de.Key as Element, de.Value as DataObject);
							}
						}
						localRefObjects = null;
					}
					// Moves bit values into the newly assigned broker's layout.
					ReassignBitMembers();
				}
			}
		}

		/// <summary>
		/// Copies every embedded and bit-indexed member from the old accessor to one rebuilt for
		/// the current broker context, then saves the vector. If no accessor was ever built, no bit
		/// member has been touched, so nothing is moved.
		/// </summary>
		void ReassignBitMembers()
		{
			BitMemberAccessor old = bitMemberAccessor;
			if (old == null)
				return;
			bitMemberAccessor = null;
			BitMemberAccessor cur = BitMemberAccessor;
			TypeCode idTypeCode = Id.TypeCode;
			foreach (TypeCode typeCode in TypeManager.GetMemberCodes(GetType()))
			{
				DataMemberAttribute mAttr = TypeManager.GetMemberAttribute(typeCode);
				if (mAttr.StorageMode == StorageMode.Embed)
				{
					int index = old.GetIndex(idTypeCode, typeCode);
					cur.SetIndex(idTypeCode, typeCode, index);
				}
				if (mAttr.StorageMode == StorageMode.BitIndex)
				{
					if (mAttr.ValueDataType != ValueDataType.Reference)
					{
						byte[] val = old.GetValue(idTypeCode, typeCode);
						cur.SetValue(idTypeCode, typeCode, val);
					}
					else
					{
						ObjectId val = old.GetReference(idTypeCode, typeCode);
						cur.SetReference(idTypeCode, typeCode, val);
					}
				}
			}
			StoreBitData();
		}

		IElementData IBrokerObject.ElementData
		{
			get
			{
				FetchOwnerSet();
				return ownerSet;
			}
			set
			{
				// Anything that is not an ElementSet leaves the object with no owner set, which
				// forces a reload on the next access.
				ownerSet = value as ElementSet;
			}
		}

		/// <summary>
		/// Marks the owner element's id for deletion in the transaction before deleting the
		/// element; an object without data or one already deleted is left unchanged.
		/// </summary>
		void IBrokerObject.Delete()
		{
			lock (syncRoot)
			{
				FetchOwnerSet();
				if (ownerSet == null)
					return;
				if (((IBrokerObject)this).IsDeleted)
					return;
				IElement ownerElement = GetOwnerElement(true);
				broker.Transaction.MarkForDelete((ElementId)Id);
				ownerElement.Delete();
			}
		}

		bool IBrokerObject.IsDeleted
		{
			get
			{
				lock (syncRoot)
				{
					IElement ownerElement = GetOwnerElement(false);
					// A missing owner element counts as deleted.
					if (ownerElement == null)
						return true;
					return ownerElement.IsDeleted;
				}
			}
		}

		ObjectId IBrokerObject.Id
		{
			get { return Id; }
		}

		internal string DebugInfo
		{
			get { return GetType().Name + " (" + Id.DebugInfo + ")"; }
		}

		private DependencyInfo[] DebugDependencies
		{
			get { return GetDependencies(this); }
		}

		/// <summary>
		/// Decides whether the owner set must be reloaded. Objects marked for delete have no data
		/// and throw. A detached object keeps any set it has. An attached object reuses its set
		/// only while the set is not disposed and belongs to the current transaction.
		/// </summary>
		bool ShallFetchOwnerSet()
		{
			lock (syncRoot)
			{
				if (broker != null)
					if (broker.Transaction.IsMarkedForDelete((ElementId)Id))
						throw new RepositoryException("no data available for object!");
				if ((ownerSet != null) && (broker == null))
					return false;
				if ((ownerSet != null) && (broker != null) && !ownerSet.IsDisposed)
					if (ownerSet.Transaction == broker.Transaction.currentTransaction)
						return false;
				return true;
			}
		}

		/// <summary>
		/// Attached objects load the latest version of the set owned by Id and are bound to the
		/// broker; a missing set throws. Detached objects get a new local set holding an owner
		/// element with the class code and a fresh class header.
		/// </summary>
		internal void FetchOwnerSet()
		{
			lock (syncRoot)
			{
				if (!ShallFetchOwnerSet())
					return;
				if (broker != null)
				{
					SetKey setKey = new SetKey();
					setKey._Owner = Id;
					setKey._Version = ElementVersion.Latest;
					ownerSet = broker.Transaction.GetElementData(new ISetKey[] { setKey }).ElementData[0] as ElementSet;
					if (ownerSet == null)
						throw new RepositoryException("no data available for this object!");
					broker.Bind(this);
				}
				else
				{
					TypeCode classCode = TypeManager.GetClassCode(GetType());
					SetKey setKey = new SetKey();
					setKey._Owner = Id;
					setKey._Version = ElementVersion.Latest;
					ownerSet = new ElementSet(setKey, false, syncRoot);
					Element ownerElement = ownerSet.CreateNewElement((ElementId)Id, classCode, Id);
					ownerSet.Add(ownerElement);
					ClassHeader.CreateClassHeader(ownerElement);
				}
			}
		}

		/// <summary>
		/// Batch version of FetchOwnerSet: skips detached objects, requires all attached ones to
		/// share one transaction manager, and loads every set that needs fetching in a single
		/// GetElementData call. Results are matched to objects by position, so the call must return
		/// them in key order.
		/// </summary>
		public static void FetchAllOwnerSets<T>(IEnumerable<T> objects) where T : DataObject
		{
			if (objects == null)
				return;
			List<DataObject> list = new List<DataObject>();
			TransactionMgr transaction = null;
			foreach (DataObject o in objects)
			{
				if (o.broker == null)
					continue;
				if (list.Count == 0)
					transaction = o.broker.Transaction;
				else if (o.broker.Transaction != transaction)
					throw new ArgumentException("all objects must have the same transaction");
				list.Add(o);
			}
			if (list.Count == 0)
				return;
			if (transaction == null)
				throw new ArgumentException("transaction may not be null");
			List<ISetKey> setKeys = new List<ISetKey>();
			List<DataObject> fetchObjects = new List<DataObject>();
			foreach (DataObject o in list)
				if (o.broker != null && o.ShallFetchOwnerSet())
				{
					setKeys.Add(new SetKey() { _Owner = o.Id, _Version = ElementVersion.Latest });
					fetchObjects.Add(o);
				}
			ElementResult eResult = transaction.GetElementData(setKeys.ToArray());
			for (int i = 0; i < setKeys.Count; i++)
			{
				DataObject o = fetchObjects[i];
				o.ownerSet = eResult.ElementData[i] as ElementSet;
				o.broker.Bind(o);
			}
		}

		/// <summary>
		/// Resolves a reference id. A null id or a target marked for delete yields null. When
		/// working on an older version, deleted targets are hidden. If the broker cannot resolve
		/// the id, the local table from detached use is consulted.
		/// </summary>
		internal DataObject GetRef(ObjectId refId)
		{
			lock (syncRoot)
			{
				if (refId == ObjectId.Null)
					return null;
				DataObject referencedObj = null;
				if (broker != null)
				{
					if (broker.Transaction.IsMarkedForDelete((ElementId)refId))
						return null;
					referencedObj = broker.GetObject(refId, null);
					if (referencedObj != null)
						if (broker.Transaction.WorkingVersion != ElementVersion.Latest)
							if (((IBrokerObject)referencedObj).IsDeleted)
								return null;
				}
				if (referencedObj == null && localRefObjects != null)
					referencedObj = localRefObjects[refId] as DataObject;
				return referencedObj;
			}
		}

		/// <summary>
		/// Returns the id to store in the element and keeps dependency entries in step. A reference
		/// to a different target first removes the old dependency. A detached source pointing at an
		/// attached target defers installation. An attached source pulls a detached target into its
		/// broker, and a target owned by another broker throws.
		/// </summary>
		internal ObjectId PrepareRef(Element element, DataObject refObject)
		{
			lock (syncRoot)
			{
				if (refObject == null)
				{
					RemoveDependency(element);
					return ObjectId.Null;
				}
				if ((element.RefId != GetObjectId(refObject)) && (element.RefId != ObjectId.Null))
					RemoveDependency(element);
				if (broker == null && refObject.broker != null)
				{
					AddLocalRefObject(refObject, element);
					return ((IBrokerObject)refObject).Id;
				}
				if (broker != null && refObject.broker == null)
					broker.Add(refObject);
				if (broker != null && broker != refObject.broker)
					throw new RepositoryException("object belongs to different broker!");
				ObjectId retVal = InstallDependency(element, refObject);
				// When both objects are detached, each records the other, so attaching either one
				// brings the other into the broker.
				if (broker == null)
				{
					AddLocalRefObject(this, refObject);
					AddLocalRefObject(refObject, this);
				}
				return retVal;
			}
		}

		private static void AddLocalRefObject(DataObject instance, DataObject refObject)
		{
			if (instance.localRefObjects == null)
				instance.localRefObjects = new Hashtable();
			// Keyed by the referenced object's Id, so a repeat reference overwrites the earlier
			// entry.
			instance.localRefObjects[((IBrokerObject)refObject).Id] = refObject;
		}

		private void AddLocalRefObject(DataObject refObject, Element element)
		{
			AddLocalRefObject(this, refObject);
			if (localRefElements == null)
				localRefElements = new Hashtable();
			localRefElements[element] = refObject;
		}

		/// <summary>
		/// Binding comes from the member's attribute. With the Dependency bit set, this object's
		/// header gets an entry pointing at the target, with the previous target's entry removed.
		/// Unless the binding is exactly Dependency or includes Aggregate, the target's header also
		/// gets a back entry carrying the Composite bits. Returns the target's Id, or Null.
		/// </summary>
		private ObjectId InstallDependency(Element element, DataObject refObject)
		{
			Binding binding = TypeManager.GetMemberAttribute(element.TypeCode).Binding;
			if ((binding & Binding.Dependency) == Binding.Dependency)
			{
				ClassHeader classHeader = new ClassHeader(GetOwnerElement(true));
				if (element.RefId != ObjectId.Null)
				{
					DependencyInfo oldDependency = new DependencyInfo(element.RefId, element.Id, element.TypeCode, binding & Binding.Dependency);
					classHeader.RemoveDependency(oldDependency);
				}
				if (refObject != null)
					classHeader.AddDependency(new DependencyInfo(new ObjectId(refObject.Id.Guid, TypeManager.GetClassCode(refObject.GetType())), element.Id, element.TypeCode, binding & Binding.Dependency));
			}
			if (refObject != null)
			{
				if ((binding != Binding.Dependency) && ((binding & Binding.Aggregate) != Binding.Aggregate))
				{
					ClassHeader classHeader = new ClassHeader(refObject.GetOwnerElement(true));
					if (element.RefId != ObjectId.Null)
					{
						DependencyInfo oldDependency = new DependencyInfo(new ObjectId(Id.Guid, TypeManager.GetClassCode(GetType())), element.Id, element.TypeCode, (binding & Binding.Composite));
						classHeader.RemoveDependency(oldDependency);
					}
					classHeader.AddDependency(new DependencyInfo(new ObjectId(Id.Guid, TypeManager.GetClassCode(GetType())), element.Id, element.TypeCode, (binding & Binding.Composite)));
				}
				return refObject.Id;
			}
			else
				return ObjectId.Null;
		}

		/// <summary>
		/// Undoes InstallDependency for the element's current target. Afterwards, if no composite
		/// entry other than ones with ObjectId.MaxValue remains on the old target, the
		/// NullComposite marker is added and, when attached, the target is marked for deletion. For
		/// example, clearing a child's only composite owner deletes the child.
		/// </summary>
		private void RemoveDependency(IElement element)
		{
			if (element.RefId == ObjectId.Null)
				return;
			Binding binding = TypeManager.GetMemberAttribute(element.TypeCode).Binding;
			if ((binding & Binding.Dependency) == Binding.Dependency)
			{
				ClassHeader thisHeader = new ClassHeader(GetOwnerElement(true));
				if (element.RefId != ObjectId.Null)
				{
					DependencyInfo oldDependency = new DependencyInfo(element.RefId, element.Id, element.TypeCode, binding & Binding.Dependency);
					thisHeader.RemoveDependency(oldDependency);
				}
			}
			if (binding != Binding.Dependency && (binding & Binding.Aggregate) != Binding.Aggregate)
			{
				DataObject oldRefObject = GetRef(element.RefId);
				if (oldRefObject != null)
				{
					ClassHeader oldRefHeader = new ClassHeader(oldRefObject.GetOwnerElement(true));
					if (element.RefId != ObjectId.Null)
					{
						DependencyInfo oldDependency = new DependencyInfo(Id, element.Id, element.TypeCode, binding);
						oldRefHeader.RemoveDependency(oldDependency);
						bool foundOtherComposite = false;
						foreach (DependencyInfo dep in oldRefHeader)
							if (((dep.Binding & Binding.Composite) == Binding.Composite) && (dep.ObjectId != ObjectId.MaxValue))
							{
								foundOtherComposite = true;
								break;
							}
						if (!foundOtherComposite)
						{
							oldRefHeader.AddDependency(DependencyInfo.NullComposite);
							if (element.RefId != ObjectId.Null)
							{
								if (broker != null)
									broker.Transaction.MarkForDelete((ElementId)element.RefId);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Relies on the explicit conversion from ObjectId to Guid.
		/// </summary>
		public Guid DataObjectId
		{
			get { return (Guid)GetObjectId(this); }
		}

		public Guid ServerId
		{
			get
			{
				if (broker == null)
					return Guid.Empty;
				else
					return broker.ServerId;
			}
		}


		public override string ToString()
		{
			return base.ToString() + " {" + new Guid(Id.Guid) + "}";
		}

		/// <summary>
		/// Sets a usage flag because the result depends on ServerId, which changes once a broker is
		/// assigned; OnBrokerAdd rejects objects with this flag.
		/// </summary>
		public override int GetHashCode()
		{
			objectUsageTracking |= ObjectUsageTrackingFlags.HashCodeRetrieved;
			return Id.GetHashCode() ^ ServerId.GetHashCode();
		}

		/// <summary>
		/// Two objects are equal when they share an Id and a ServerId; detached objects all report
		/// Guid.Empty as their server.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is DataObject)
				return ((DataObject)obj).Id.Equals(Id) && ((DataObject)obj).ServerId.Equals(ServerId);
			else
				return false;
		}

		/// <summary>
		/// The owner element is the member element whose code is the class code. A write forces a
		/// full fetch when no set is loaded, while a read may be served from a per-type set.
		/// </summary>
		internal Element GetOwnerElement(bool forWrite)
		{
			lock (syncRoot)
			{
				if (forWrite && ownerSet == null)
					FetchOwnerSet();
				return GetMemberElement(TypeManager.GetClassCode(GetType()));
			}
		}
		/// <summary>
		/// For an attached object, a missing or stale set is first looked up in the transaction
		/// cache by owner key. If that fails and the member is not marked for object fetching, the
		/// set for that member type is used, from cache or loaded, without loading the owner set.
		/// Every other case ends in FetchOwnerSet.
		/// </summary>
		internal Element GetMemberElement(TypeCode memberCode)
		{
			lock (syncRoot)
			{
				if (broker != null)
				{
					if (ownerSet == null || ownerSet.Transaction != broker.Transaction.currentTransaction)
					{
						SetKey tKey = new SetKey();
						tKey._Owner = Id;
						tKey._Version = ElementVersion.Latest;
						ownerSet = broker.Transaction.GetTransactionItem(tKey) as ElementSet;
					}
				}

				if (ownerSet == null)
				{
					if (broker != null)
					{
						DataMemberAttribute mAttrib = TypeManager.GetMemberAttribute(memberCode);
						if (!mAttrib.HasFetchMode(FetchMode.ObjectFetching))
						{
							SetKey tKey = new SetKey();
							tKey._TypeCode = memberCode;
							tKey._Version = ElementVersion.Latest;
							ElementSet tSet = broker.Transaction.GetTransactionItem(tKey) as ElementSet;
							if (tSet == null)
							{
								ElementResult eResult = broker.Transaction.GetElementData(new ISetKey[] { tKey });
								tSet = eResult.ElementData[0] as ElementSet;
							}

							broker.Bind(this);
							return tSet.Find(Id, memberCode);
						}
					}
					FetchOwnerSet();
				}

				return ownerSet.Find(Id, memberCode);
			}
		}

		IValueList IBrokerObject.GetListMember(TypeCode memberCode)
		{
			return GetListMember(memberCode);
		}

		internal ValueList GetListMember(TypeCode memberCode)
		{
			lock (syncRoot)
			{
				ElementSet tSet = GetListSet(memberCode);
				return new ValueList(this, tSet, memberCode);
			}
		}

		/// <summary>
		/// Takes no lock itself; GetListMember calls it under syncRoot. When the type-keyed set
		/// cannot be found, it falls back to the owner set. Members marked for list-object fetching
		/// also have their list owners loaded.
		/// </summary>
		internal ElementSet GetListSet(TypeCode memberCode)
		{
			ElementSet tSet;
			DataMemberAttribute mAttrib = TypeManager.GetMemberAttribute(memberCode);
			if (ownerSet == null && broker != null && !mAttrib.HasFetchMode(FetchMode.ObjectFetching))
			{
				broker.Bind(this);
				SetKey tKey = new SetKey();
				tKey._TypeCode = memberCode;
				tKey._Version = ElementVersion.Latest;
				tSet = broker.Transaction.GetTransactionItem(tKey) as ElementSet;
				if (tSet == null)
				{
					ElementResult eResult = broker.Transaction.GetElementData(new ISetKey[] { tKey });
					tSet = eResult.ElementData[0] as ElementSet;
					if (tSet == null)
					{
						FetchOwnerSet();
						tSet = ownerSet;
					}
				}
			}
			else
			{
				if (ownerSet == null)
					FetchOwnerSet();
				tSet = ownerSet;
				if (mAttrib.HasFetchMode(FetchMode.ListObjectsFetching) && broker != null)
					broker.Transaction.FetchListOwners(Id, memberCode);
			}
			return tSet;
		}

		/// <summary>
		/// Throws when attached and the transaction Level is below zero, meaning no transaction is
		/// open. List members return a ListAccessor. Bit-indexed members read the vector and return
		/// ValueAccessor.Null when the value is unset. Embedded members return the stored index,
		/// and element members return the element's content and reference. A missing element gives
		/// a null-content accessor of the member's type.
		/// </summary>
		ValueAccessor IBrokerObject.GetValue(TypeCode memberCode)
		{
			if (broker != null && broker.Transaction.Level < 0)
				throw new RepositoryException("no transaction open!");
			byte[] valContent = null;
			ObjectId refId = ObjectId.Null;
			DataMemberAttribute mAttrib = TypeManager.GetMemberAttribute(memberCode);
			if (!mAttrib.ListMember)
			{
				if (mAttrib.StorageMode == StorageMode.BitIndex)
				{
					if (mAttrib.ValueDataType != ValueDataType.Reference)
					{
						byte[] val = BitMemberAccessor.GetValue(Id.TypeCode, memberCode);
						if (val == null)
							return ValueAccessor.Null;
						return new ValueAccessor(val, ObjectId.Null, mAttrib.ValueDataType);
					}
					refId = BitMemberAccessor.GetReference(Id.TypeCode, memberCode);
					if (refId == ObjectId.Null)
						return ValueAccessor.Null;
					return new RefAccessor(null, refId, GetRef(refId));
				}
				if (mAttrib.StorageMode == StorageMode.Embed)
					return (ValueAccessor)BitMemberAccessor.GetIndex(Id.TypeCode, memberCode);
				IElement tElem = GetMemberElement(memberCode);
				if (!(tElem == null))
				{
					valContent = tElem.Content;
					refId = tElem.RefId;
					if (mAttrib.ValueDataType == ValueDataType.Reference)
						return new RefAccessor(valContent, refId, GetRef(refId));
				}
			}
			else
				return new ListAccessor(this, memberCode);
			return new ValueAccessor(valContent, refId, mAttrib.ValueDataType);
		}

		/// <summary>
		/// Dispatches on storage mode. Bit members write the vector and then save it as bit data.
		/// Element members create or update their element.
		/// </summary>
		void IBrokerObject.SetValue(TypeCode memberCode, ValueAccessor value)
		{
			lock (syncRoot)
			{
				if (broker != null)
				{
					if (broker.IsRemoved(this))
						throw new RepositoryException("no data available for this object!");
				}

				DataMemberAttribute mAttrib = TypeManager.GetMemberAttribute(memberCode);
				if (mAttrib.StorageMode == StorageMode.BitIndex)
				{
					if (value.valueDataType != ValueDataType.Reference)
						BitMemberAccessor.SetValue(Id.TypeCode, memberCode, value.content);
					else
					{
						BitMemberAccessor.SetReference(Id.TypeCode, memberCode, value.refId);
						// This temporary element is not added to any set; it only carries the
						// member code and reference so that PrepareRef can maintain dependency
						// entries.
						Element element = new Element(null, (ElementId)Id, Id, memberCode, ElementVersion.Invalid, null, value.refId, false, default(ElementState));
						PrepareRef(element, (DataObject)value);
					}
					StoreBitData();
				}
				else if (mAttrib.StorageMode == StorageMode.Embed)
				{
					// Embedded members hold an int index in the bit vector, so only SerializedSize
					// values are accepted.
					if (mAttrib.ValueDataType != ValueDataType.SerializedSize)
						throw new RepositoryException("only boolean and integer values can be used as embedded members!");
					BitMemberAccessor.SetIndex(Id.TypeCode, memberCode, (int)value);
					StoreBitData();
				}
				else
				{
					FetchOwnerSet();
					Element element = GetMemberElement(memberCode);
					if (element == null)
					{
						element = ownerSet.CreateNewElement(ElementId.NewId(), memberCode, Id);
						// PrepareRef runs before AssignValues, so it still sees the element's old
						// RefId and can remove the old dependency.
						element.AssignValues(value.content, PrepareRef(element, (DataObject)value));
						ownerSet.Add(element);
					}
					else
					{
						element.AssignValues(value.content, PrepareRef(element, (DataObject)value));
					}
				}
			}
		}

		/// <summary>
		/// Writes the vector back only when it changed, then clears the dirty flag; the BitData
		/// setter creates the element if needed.
		/// </summary>
		void StoreBitData()
		{
			BitVector vector = BitMemberAccessor.BitVector;
			if (vector.Dirty)
			{
				BitData = vector.Data;
				vector.ResetDirty();
			}
		}

		/// <summary>
		/// Maps a reflected field or property to its registered member code; TypeCode.Null means
		/// the member is not registered.
		/// </summary>
		protected internal ValueAccessor this[System.Reflection.MemberInfo memberInfo]
		{
			get
			{
				TypeCode memberCode = TypeManager.GetMemberCode(memberInfo);
				if (memberCode == TypeCode.Null)
					throw new RepositoryException("no type information registered for member: " + memberInfo.Name + " of class" + memberInfo.DeclaringType);
				return ((IBrokerObject)this).GetValue(memberCode);
			}
			set
			{
				TypeCode memberCode = TypeManager.GetMemberCode(memberInfo);
				if (memberCode == TypeCode.Null)
					throw new RepositoryException("no type information registered for member: " + memberInfo.Name + " of class" + memberInfo.DeclaringType);
				((IBrokerObject)this).SetValue(memberCode, value);
			}
		}

		/// <summary>
		/// Copies only plain values, skipping references and lists, and has no broker requirement.
		/// </summary>
		public static void ValueCopy(DataObject source, DataObject dest)
		{
			MemberCopy(source, dest, true);
		}

		/// <summary>
		/// Full copy, including references and lists; both objects must share the same non-null
		/// broker.
		/// </summary>
		public static void MemberCopy(DataObject source, DataObject dest)
		{
			if (((IBrokerObject)source).Broker == null || (((IBrokerObject)source).Broker != ((IBrokerObject)dest).Broker))
				throw new RepositoryException("source and destination objects must belong to the same broker!");
			MemberCopy(source, dest, false);
		}

		/// <summary>
		/// The destination must be the source type or a subclass of it. The class code and bit-data
		/// code are skipped. Reference members are copied only within one broker, and lists through
		/// CopyFrom. Every other member, including ones without an attribute, is copied as raw
		/// bytes through the accessor conversions.
		/// </summary>
		private static void MemberCopy(DataObject source, DataObject dest, bool valuesOnly)
		{
			if (dest.GetType() != source.GetType() && !dest.GetType().IsSubclassOf(source.GetType()))
				throw new RepositoryException("destination object must be the same type or sub class of the source object!");
			TypeCode bitDataCode = TypeManager.GetBitDataCode(source.Id.TypeCode);
			TypeCode[] memberCodes = TypeManager.GetMemberCodes(source.GetType());
			foreach (TypeCode memberCode in memberCodes)
			{
				if (memberCode == TypeManager.GetClassCode(source.GetType()))
					continue;
				if (memberCode == bitDataCode)
					continue;
				DataMemberAttribute mAttrib = TypeManager.GetMemberAttribute(memberCode);
				if (mAttrib != null)
				{
					if (valuesOnly && (mAttrib.ValueDataType == ValueDataType.Reference || mAttrib.ListMember))
						continue;
					if (mAttrib.ValueDataType == ValueDataType.Reference)
						if (((IBrokerObject)source).Broker == null || ((IBrokerObject)source).Broker != ((IBrokerObject)dest).Broker)
							continue;
					if(mAttrib.ListMember)
					{
						IValueList sList = (ValueList)((IBrokerObject)source).GetValue(memberCode);
						IValueList dList = (ValueList)((IBrokerObject)dest).GetValue(memberCode);
						dList.CopyFrom(sList);
						continue;
					}
				}
				byte[] tmp = (byte[])((IBrokerObject)source).GetValue(memberCode);
				((IBrokerObject)dest).SetValue(memberCode, (ValueAccessor)tmp);
			}
		}

		/// <summary>
		/// Creates a new detached instance, using a non-public constructor if needed. Because the
		/// clone has no broker, the shared-broker rule skips all reference members, while values
		/// and lists are copied.
		/// </summary>
		public static DataObject Clone(DataObject o)
		{
			DataObject clone = Activator.CreateInstance(o.GetType(), true) as DataObject;
			MemberCopy(o, clone, false);
			return clone;
		}

		public static DependencyInfo[] GetDependencies(DataObject o)
		{
			ArrayList result = new ArrayList();
			// Reads the owner element without forcing a full fetch.
			foreach (DependencyInfo dep in new ClassHeader(o.GetOwnerElement(false)))
				result.Add(dep);
			return result.ToArray(typeof(DependencyInfo)) as DependencyInfo[];
		}

		public static void RemoveDependency(DataObject o, DependencyInfo dependency)
		{
			ClassHeader classHeader = new ClassHeader(o.GetOwnerElement(true));
			classHeader.RemoveDependency(dependency);
		}

		public DependencyInfo[] GetDependencies() { return GetDependencies(this); }

		public void RemoveDependency(DependencyInfo dependency) { RemoveDependency(this, dependency); }

		/// <summary>
		/// Follows a chain of reference members: every code except the last must name a reference.
		/// For codes [a, b], the result is b read from the object stored in a. A null link returns
		/// a null-content accessor.
		/// </summary>
		internal static ValueAccessor GetNestedValue(DataObject o, TypeCode[] memberCodes)
		{
			for (int i = 0; i < memberCodes.Length - 1; i++)
			{
				o = (DataObject)((IBrokerObject)o).GetValue(memberCodes[i]);
				if (o == null)
					return new ValueAccessor(null);
			}
			return ((IBrokerObject)o).GetValue(memberCodes[memberCodes.Length - 1]);
		}

		public static ObjectId GetObjectId(DataObject o)
		{
			if (o != null)
				return o.Id;
			else
				return ObjectId.Null;
		}

		public ObjectId GetObjectId() { return GetObjectId(this); }

		public static ValueAccessor GetValue(DataObject o, string memberName)
		{
			return GetValue(o, TypeManager.GetMemberCode(o.GetType(), memberName));
		}

		public static ValueAccessor GetValue(DataObject o, TypeCode memberCode)
		{
			return ((IBrokerObject)o).GetValue(memberCode);
		}

		public static void SetValue(DataObject o, string memberName, ValueAccessor value)
		{
			// Unknown names resolve to TypeCode.Null and are rejected with the class name.
			TypeCode memberCode = TypeManager.GetMemberCode(o.GetType(), memberName);
			if (memberCode == TypeCode.Null)
				throw new RepositoryException("data member: '" + memberName + "' not definded for class: '" + o.GetType().Name + "'!");
			SetValue(o, memberCode, value);
		}

		public static void SetValue(DataObject o, TypeCode memberCode, ValueAccessor value)
		{
			((IBrokerObject)o).SetValue(memberCode, value);
		}

		public static IValueList GetListMember(DataObject o, string memberName)
		{
			TypeCode memberCode = TypeManager.GetMemberCode(o.GetType(), memberName);
			if (memberCode == TypeCode.Null)
				throw new RepositoryException("data member: '" + memberName + "' not definded for class: '" + o.GetType().Name + "'!");
			return GetListMember(o, memberCode);
		}

		public static IValueList GetListMember(DataObject o, TypeCode memberCode)
		{
			return ((IBrokerObject)o).GetListMember(memberCode);
		}

		/// <summary>
		/// Holds in-memory data for detached objects only. Setting it flags the owner so that
		/// OnBrokerAdd refuses to attach it, and both setting and getting throw once a broker is
		/// present.
		/// </summary>
		protected class TransientData<T>
		{
			private T content;
			private readonly DataObject ownerDataObject;

			public TransientData(T transientValue, DataObject ownerDataObject)
			{
				this.ownerDataObject = ownerDataObject;
				SetValue(transientValue);
			}

			private void SetValue(T transientValue)
			{
				if (ownerDataObject.Broker != null)
				{
					Logger.Fatal("It is not allowed to set transient data to this object, because it is associated to an object broker.");
					throw new InvalidOperationException("It is not allowed to set transient data to this object, because it is associated to an object broker.");
				}

				content = transientValue;
				ownerDataObject.objectUsageTracking |= ObjectUsageTrackingFlags.TransientDataAdded;
			}

			public T GetValue()
			{
				if (ownerDataObject.Broker != null)
				{
					Logger.Fatal("It is not allowed to get transient data from this object, because it is associated to an object broker.");
					throw new InvalidOperationException("It is not allowed to get transient data from this object, because it is associated to an object broker.");
				}

				return content;
			}

			public override string ToString()
			{
				return content != null ? content.ToString() : "null";
			}
		}
	}
}
