/*
 * Provider API that moves element data in byte-array portions: a First call starts a read or store
 * and Next calls continue it while lastPortion stays false.
 */
using ObjectRepository.Elements;
using ObjectRepository.Types;
using System;

namespace ObjectRepository.Storage;

public interface IElementProviderService : IDisposable
{
	bool TryLock();
	void Unlock();
	ElementVersion LatestVersion { get; }
	string Ident { get; }
	byte[][] GetFirstPortion(ISetKey[] setKeys, out ElementVersion transactionVersion, out bool[] prefetched, out bool lastPortion);
	byte[][] GetNextPortion(out bool lastPortion);
	/// <summary>
	/// validateOnly selects validation instead of storing.
	/// </summary>
	ElementVersion StoreFirstPortion(byte[][] portion, bool lastPortion, bool validateOnly);
	ElementVersion StoreNextPortion(byte[][] portion, bool lastPortion);
	void Invalidate();
	void CleanupHistory(ElementVersion version);
	void RestoreVersion(ElementVersion version);
}
