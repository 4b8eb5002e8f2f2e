/*
 * Carries the outcome of a store to event subscribers: the new version, the stored data, and the
 * data for delete propagation and reference deletions. It also offers a helper that clones element
 * data onto a sync root chosen by the caller.
 */
using System;

using ObjectRepository.Elements;
using ObjectRepository.Types;
using ObjectRepository.Tools;

namespace ObjectRepository.Storage
{
	/// <summary>
	/// Event arguments used to notify components, that an element data has changed.
	/// </summary>
	public class ElementDataStoredEventArgs : EventArgs
	{
		public ElementVersion NewElementVersion { get; }

		public IElementData StoredElementData { get; }

		public IElementData DeletePropagatesData { get; }

		public IElementData RefDeletesData { get; }

		public ElementDataStoredEventArgs(ElementVersion newElementVersion, IElementData storedElementData, IElementData deletePropagatesData, IElementData refDeletesData)
		{
			this.NewElementVersion = newElementVersion;
			this.StoredElementData = storedElementData;
			this.DeletePropagatesData = deletePropagatesData;
			this.RefDeletesData = refDeletesData;
		}

		public IElementData CreateCloneOfElementData(IElementData origData, object syncRootObject)
		{
			// A null source yields an empty ElementSet bound to the given sync root instead of
			// null.
			if (origData == null)
			{
				return new ElementSet(null, false, syncRootObject);
			}

			IElementData origClone = (IElementData)origData.Clone();
			// ContentVersion is carried over explicitly. Only ElementData clones get the new
			// SyncRoot; other IElementData implementations keep the one they have.
			origClone.ContentVersion = origData.ContentVersion;
			ElementData origCloneAsElementData = origClone as ElementData;
			if (origCloneAsElementData != null)
			{
				origCloneAsElementData.SyncRoot = syncRootObject;
			}
			return origClone;
		}
	}
}
