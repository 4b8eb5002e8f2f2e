/*
 * Serves the server side of a portioned transfer protocol. For downloads it asks the wrapped
 * element provider for element sets, queues them in a transferer and hands out byte-array portions
 * one call at a time. For uploads it appends incoming portions to a memory stream, runs them
 * through a successive deserializer and, on the last portion, stores or validates the resulting
 * set through the provider. A store sequence must open with StoreFirstPortion, which resets the
 * stream and deserializer, before any StoreNextPortion. Dispose releases the provider and nulls
 * it, and the nested lease sponsor reads that to stop renewing.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using ObjectRepository;
using ObjectRepository.Common.Misc;
using log4net;
using ObjectRepository.Elements;
using ObjectRepository.Transfer;
using ObjectRepository.Types;


namespace ObjectRepository.Storage
{
	/// <summary>
	/// Server side implementation of the IElementProviderService interface. Element data is transferred in portions: 
	/// GetFirstPortion/GetNextPortion deliver requested elements, StoreFirstPortion/StoreNextPortion receive elements 
	/// to be stored or validated. All other calls are delegated to the underlying IElementProvider.
	/// </summary>
	class ElementProviderService : IElementProviderService
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(ElementProviderService));
		/// <summary>
		/// Shared by all instances; its value right after construction becomes instanceId, and both
		/// appear together in debug logs.
		/// </summary>
		private static int overallInstanceCounter;
		private readonly int instanceId;

		private ElementService elementService;
		private IElementProvider elementProvider;

		/// <summary>
		/// Reads from the same inData stream the portions are written into, so bytes written and
		/// then rewound are visible to it.
		/// </summary>
		private readonly BinaryReader inDataReader;
		private MemoryStream inData = new MonitoredMemoryStream() { Name = "inData" };
		/// <summary>
		/// Null whenever no store sequence is open; StoreNextPortion throws in that state.
		/// </summary>
		private ElementSet.SuccessiveDeserializer inDataDeserialiser;
		
		private bool validateOnly = false;
		private readonly ElementDataTransferer dataTransferer = new ElementDataTransferer();

		private volatile bool disposed;
		/// <summary>
		/// True between a TryLock that took the provider lock and the matching Unlock, so the
		/// provider is locked and unlocked only once per pair.
		/// </summary>
		private bool locked = false;

		private readonly object syncRoot = new object();

		public ElementProviderService(ElementService elementService, IElementProvider elementProvider, object context)
		{
			if (elementService == null)
				throw new ArgumentNullException("elementService", "ElementService elementService must not be null");
			if (elementProvider == null)
				throw new ArgumentNullException("elementProvider", "IElementProvider elementProvider must not be null");

			this.elementService = elementService;
			this.elementProvider = elementProvider;
			this.inDataReader = new BinaryReader(inData);
			this.instanceId = ++overallInstanceCounter;
			// Registers this instance with the element service; Dispose undoes it with Detach.
			elementService.Attach(this, context);
		}

		#region ----- IElementProviderService implementation ----- 

		/// <summary>
		/// Implements IElementProviderService.TryLock by acquiring a lock on the underlying element provider. Any other call on this 
		/// object will implicitly acquire the same lock. 
		/// </summary>
		public bool TryLock()
		{
			lock (syncRoot)
			{
                if (!locked)
                {
                    elementProvider.Lock();
                    locked = true;
                }
            }
            // Returns true on every path that does not throw, so a caller looping until true stops
            // after its first call.
            return true;
		}

		public void Unlock()
		{
			lock (syncRoot)
            {
                if (locked)
                { 
				    elementProvider.Unlock();
				    locked = false;
                }
			}
		}

		/// <summary>
		/// Implements IElementProviderService.LatestVersion by delegation to the IElementProvider.
		/// </summary>
		public ElementVersion LatestVersion
		{
			get { return elementProvider.LatestVersion; }
		}

		public string Ident
		{
			get { return elementProvider.Ident; }
		}

		public byte[][] GetFirstPortion(ISetKey[] setKeys, out ElementVersion transactionVersion, out bool[] prefetched, out bool lastPortion)
		{
			if (setKeys == null)
				throw new ArgumentNullException("setKeys");
			foreach (ISetKey setKey in setKeys)
				if (setKey == null)
					throw new ArgumentNullException("setKeys", "setKeys may not contain null entries");

			// Only one download transfer is in progress per service instance; portions left over
			// from a download the client abandoned (a failed GetNextPortion call) are dropped.
			bool drained;
			// Empties the transferer by checking IsEmpty, not the drained flag, so nothing from an
			// earlier download can be sent with the new one.
			while (!dataTransferer.IsEmpty)
				dataTransferer.GetNextPortion(out drained);

			ElementResult elementResult = elementProvider.GetElementData(setKeys);
			transactionVersion = elementResult.TransactionVersion;
			prefetched = elementResult.Prefetched;

			foreach (ElementSet elementSet in elementResult.ElementData)
				dataTransferer.Add(elementSet);

			// If all sets fit into one portion, lastPortion comes back true and the client needs
			// no GetNextPortion call.
			return dataTransferer.GetNextPortion(out lastPortion);
		}

		public byte[][] GetNextPortion(out bool lastPortion)
		{
			return dataTransferer.GetNextPortion(out lastPortion);
		}

		public ElementVersion StoreFirstPortion(byte[][] portion, bool lastPortion, bool validateOnly)
		{
			// Truncating the stream and replacing the deserializer discards anything left from an
			// earlier upload that never sent its last portion.
			this.inData.SetLength(0);
			this.inDataDeserialiser = new ElementSet.SuccessiveDeserializer(syncRoot);
			this.validateOnly = validateOnly;
			return StoreNextPortion(portion, lastPortion);
		}

		public ElementVersion StoreNextPortion(byte[][] portion, bool lastPortion)
		{
			if (inDataDeserialiser == null)
				throw new InvalidOperationException("called StoreNextPortion without preceeding call to StoreFirstPortion");

			// New bytes are appended after whatever the previous portions left unconsumed in the
			// stream.
			inData.Seek(0, SeekOrigin.End);
			if (portion != null)
			{
				foreach (byte[] data in portion)
					inData.Write(data, 0, data.Length);
			}
			// Rewinds so the deserializer starts at the first byte it has not yet consumed.
			inData.Seek(0, SeekOrigin.Begin);

			// The return value is ignored here; only the call in StoreInData yields the finished
			// element set.
			inDataDeserialiser.Read(inDataReader);
			StreamUtil.TrimLeft(inData);

			// Non-final portions return ElementVersion.Invalid; only the last portion yields the
			// stored version.
			if (lastPortion)
				return StoreInData();
			else
				return ElementVersion.Invalid;
		}

		/// <summary>
		/// Stores the elements (or validates them if we are just pretending) which are placed in the inDataStream.
		/// </summary>
		/// <returns></returns>
		private ElementVersion StoreInData() 
		{
			inData.Seek(0, SeekOrigin.Begin);
			IElementData elementData = inDataDeserialiser.Read(inDataReader);

			// A null result means the accumulated bytes did not complete an element set.
			if (elementData == null)
				throw new RepositoryException("Not enough data provided for deserialisation of ElementSet");
			inData.SetLength(0);
			// Clearing the deserializer ends the sequence, so a later StoreNextPortion throws
			// until StoreFirstPortion is called again.
			inDataDeserialiser = null;

			if (logger.IsInfoEnabled)
					logger.InfoFormat("received {0}, Elements {1}, Size {2}", 
						elementData.SetKey != null ? ((SetKey)elementData.SetKey).DebugInfo : "<no key>", elementData.Count, elementData.Size);

			// validateOnly comes from StoreFirstPortion; validation stores nothing and reports
			// ElementVersion.Invalid.
			if (!validateOnly)
				return elementProvider.StoreElementData(elementData);
			else 
			{
				elementProvider.ValidateElementData(elementData);
				return ElementVersion.Invalid;
			}
		}

		/// <summary>
		/// Implements IElementProviderService.Invalidate by delegation to the IElementProvider.
		/// </summary>
		public void Invalidate()
		{
			elementProvider.Invalidate();
		}

		/// <summary>
		/// Implements IElementProviderService.CleanupHistory() by delegation to the IElementProvider
		/// </summary>
		public void CleanupHistory(ElementVersion version)
		{
			elementProvider.CleanupHistory(version);
		}

		/// <summary>
		/// Implements IElementProviderService.RestoreVersion() by delegation to the IElementProvider
		/// </summary>
		public void RestoreVersion(ElementVersion version)
		{
			elementProvider.RestoreVersion(version);
		}
		#endregion

		#region ----- IDisposable implementation ----- 

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases all acquired resources. 
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (syncRoot)
				{
					if (!disposed)
					{
						disposed = true;
						elementProvider.Dispose();
						elementService.Detach(this);
						elementService = null;
						// Nulling elementProvider is the signal MyLifetimeSponsor.Renewal reads to
						// stop renewing the remoting lease.
						elementProvider = null;
						inDataReader.Close();
						inData.Dispose(); inData = null;
						if (logger.IsDebugEnabled)
						{
						    logger.DebugFormat("Instance: {0}/{1}", instanceId, overallInstanceCounter);
						}
					}
				}
			}
		}
		#endregion

		#region MyLifetimeSponsor

		/// <summary>
		/// Remoting lease sponsor that keeps the owner's lease alive only while the owner still
		/// holds an element provider.
		/// </summary>
		private class MyLifetimeSponsor : ISponsor
		{
			private readonly ElementProviderService _owner;

			internal MyLifetimeSponsor(ElementProviderService aowner)
			{
				_owner = aowner;
			}

			#region ISponsor Members

			public TimeSpan Renewal(ILease lease)
			{
				// Once the owner is disposed, the sponsor unregisters itself and returns zero, so
				// the lease is not extended; otherwise it renews for the lease's RenewOnCallTime.
				if (_owner.elementProvider == null)
				{
					lease.Unregister(this);
					if (logger.IsDebugEnabled) 
					{
					    logger.DebugFormat("Instance: {0}/{1} - Lease is not renewed", _owner.instanceId, overallInstanceCounter);
					}
					return TimeSpan.Zero;
				}
				TimeSpan result = lease.RenewOnCallTime;
				if (logger.IsDebugEnabled) 
				{
				    logger.DebugFormat("Instance: {0}/{1} - Lease is renewed for TimeSpan: {2}", _owner.instanceId, overallInstanceCounter, result);
				}
				return result;
			}

			#endregion
		}
		#endregion MyLifetimeSponsor
	}
}
