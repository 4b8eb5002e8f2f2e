/*
 * Element provider opened from a connection string, optionally with a new storage Guid, or from
 * initial bytes.
 */
using System;
using System.Collections;

namespace ObjectRepository.Storage;

public interface IElementStorage : IElementProvider, IDisposable
{
	void Open(string connectionString);
	void Open(string connectionString, Guid newStorageGuid);
	void Open(byte[] initialData);
	void Close();
	void Drop();
	Hashtable GetOwnerTypes();
}
