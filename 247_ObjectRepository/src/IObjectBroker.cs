/*
 * Central object access: adds, refreshes and removes data objects singly or through an enumerator,
 * resolves objects by Guid or ObjectId, hands out extents per type, and reports object state,
 * references and version history. SyncRoot and the transaction manager are exposed for callers
 * that coordinate access.
 */
using System;
using System.Collections;
using ObjectRepository.Common.Wrapper;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository;

public interface IObjectBroker : IDisposable
{
	event ObjectBroker.AfterObjectAddedDelegate AfterObjectAdded;
	object SyncRoot { get; }
	TransactionMgr Transaction { get; }
	object Add(object dataObject);
	void Add(IEnumerator enumerator);
	void Refresh(object dataObject);
	void Refresh(IEnumerator enumerator);
	void Refresh(Type classType);
	/// <summary>
	/// Guid lookups; the overloads below add a Type, a TypeCode or a server Guid to narrow the
	/// search.
	/// </summary>
	DataObject GetObjectById(Guid guid);
	DataObject GetObjectById(Guid guid, Type type);
	DataObject GetObjectById(Guid guid, Guid serverId);
	DataObject GetObjectById(Guid guid, TypeCode typeCode, Guid serverId);
	DataObject GetObjectById(Guid guid, Type type, Guid serverId);
	T GetObjectById<T>(Guid guid) where T : DataObject;
	T GetObjectByIdTemp<T>(Guid guid) where T : DataObject;
	T GetObjectById<T>(ObjectId objectId) where T : DataObject;
	DataObject GetObjectById(ObjectId id, Guid serverId);
	T GetObjectById<T>(Guid guid, Guid serverId) where T : DataObject;
	T GetObjectById<T>(ObjectId objectId, Guid serverId) where T : DataObject;
	DataObject GetObjectById(ObjectId id);
	/// <summary>
	/// Indexer by class type, returning the same IExtent shape as GetExtent.
	/// </summary>
	IExtent this[Type type] { get; }
	IExtent GetExtent(Guid serverId, Type type);
	IExtent GetMainServerExtent(Type type);
	void Remove(object o);
	void Remove(IEnumerator enumerator);
	bool IsRemoved(object o);
	bool IsDirty(object dataObject);
	bool IsNew(object dataObject);
	bool IsReadOnly(object dataObject);
	ICollection GetReferences(object dataObject);
	ICollection GetReferences(object dataObject, Guid serverId);
	ElementVersion[] GetObjectHistory(DataObject o);
	ElementVersion[] GetObjectHistory(ObjectId guid);
	int RemoveOrphanedObjects(Type type);
}
