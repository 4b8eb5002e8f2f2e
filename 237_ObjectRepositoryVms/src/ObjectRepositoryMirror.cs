/*
 * Keeps a local element provider in step with a remote one, using the mode chosen at construction.
 * IncrementalSync applies updates, and FullSync rebuilds the local snapshot. Each sync first reads
 * the CurrentConfigVersion stored in the remote provider and passes it to MergeTool; a store
 * without that object yields int.MaxValue. Passing a provider to Sync or SyncRequired also
 * replaces the stored remote provider, so the parameterless overloads use whichever provider was
 * passed last.
 */
using ObjectRepository.Storage;
using ObjectRepository.Tools;
using System;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Types;
using Debug=System.Diagnostics.Debug;

namespace ObjectRepository.Vms
{
	/// <summary>
	/// Mirrors a remote element provider into a local element provider.
	/// </summary>
	public class ObjectRepositoryMirror
	{		
		private IElementProvider remoteProvider;
        private IElementProvider localProvider;
		private SyncMode syncMode;

        public enum SyncMode {IncrementalSync = 0, FullSync = 1};

		public ObjectRepositoryMirror(IElementProvider remoteProvider, IElementProvider localProvider, SyncMode syncMode)
		{
			this.remoteProvider = remoteProvider;
			this.localProvider = localProvider;
			this.syncMode = syncMode;
		}

		/// <summary>
		/// Holds the provider's monitor for the whole read, and uses int.MaxValue when no
		/// CurrentConfigVersion object exists.
		/// </summary>
		private static ElementVersion ReadCurrentWorkingVersion(IElementProvider elementProvider)
		{
			lock(elementProvider)
			{
				ObjectBroker broker = new ObjectBroker(elementProvider);
				using(broker.Transaction.Begin())
				{
					CurrentConfigVersion currentConfigVersion = broker[typeof(CurrentConfigVersion)].GetFirst() as CurrentConfigVersion;
					if (currentConfigVersion != null)
						return currentConfigVersion.Version;
					else
						return (ElementVersion)int.MaxValue;
				}
			}
		}
        
		public bool SyncRequired(IElementProvider remoteProvider)
		{
			this.remoteProvider = remoteProvider;
			// The local provider is locked first, and ReadCurrentWorkingVersion then locks the
			// remote one, so both are held while MergeTool compares them. Other code that locks
			// both providers should take them in this same order.
			lock(localProvider)
			{
				ElementVersion localVersion = ReadCurrentWorkingVersion(remoteProvider);
				return MergeTool.UpdateSnapshotRequired(remoteProvider, localProvider, localVersion);
			}
		}

		private void IncrementalSync(IElementProvider remoteProvider)
		{
			this.remoteProvider = remoteProvider;
            lock(localProvider)
			{
				ElementVersion localVersion = ReadCurrentWorkingVersion(remoteProvider);
				MergeTool.UpdateSnapshot(remoteProvider, localProvider, localVersion);
			}
		}

		private void FullSync(IElementProvider remoteProvider)
		{
			this.remoteProvider = remoteProvider;
            lock(localProvider)
            {
                ElementVersion localVersion = ReadCurrentWorkingVersion(remoteProvider);
                MergeTool.CreateSnapshot(remoteProvider, localProvider, localVersion);
            }
		}

		public void Sync(IElementProvider elementProvider)
		{
			if (syncMode == SyncMode.FullSync)
				FullSync(elementProvider);
			else
				IncrementalSync(elementProvider);
		}

		public void Sync()
		{
			Sync(remoteProvider);
		}

		public bool SyncRequired()
		{
			return SyncRequired(remoteProvider);
		}
	}
}
