/*
 * Storage back end for element data: reads by set key, stores and validates changes, reports the
 * latest version and manages history, with Lock and Unlock.
 */
using System;
using ObjectRepository.Elements;
using ObjectRepository.Types;

namespace ObjectRepository.Storage;

public interface IElementProvider : IDisposable
{
	void Lock();
	void Unlock();
	/// <summary>
	/// Single-key read that also returns the transaction version and whether the data came
	/// prefetched.
	/// </summary>
	IElementData GetElementData(ISetKey setKey, out ElementVersion transactionVersion, out bool prefetched);
	ElementResult GetElementData(params ISetKey[] setKeys);
	ElementVersion StoreElementData(IElementData downloadableData);
	void ValidateElementData(IElementData downloadableData);
	ElementVersion LatestVersion { get; }
	string Ident { get; }
	void Invalidate();
	void CleanupHistory(ElementVersion version);
	void RestoreVersion(ElementVersion version);
}
