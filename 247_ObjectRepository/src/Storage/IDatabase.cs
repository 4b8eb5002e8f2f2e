/*
 * Element provider opened by connection string, with close, drop and a settable security provider.
 */
using System;

namespace ObjectRepository.Storage;

public interface IDatabase : IElementProvider, IDisposable
{
	ISecurityProvider SecurityProvider { get; set; }

	void Open(string connectionString);

	void Close();

	void Drop();
}
