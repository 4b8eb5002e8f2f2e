using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using log4net;
using ObjectRepository.Common.Misc;
using ObjectRepository.Elements;
using ObjectRepository.Transfer;
using ObjectRepository.Types;


namespace ObjectRepository.Storage
{
	public class ElementProviderProxy : IElementProvider
	{
		#region Private definitions...

		/// <summary>
		/// Download job that runs in a seperate thread to download data from object repository server.
		/// </summary>
		private sealed class ElementDownloadJob : ElementDownloadThread.Job
		{
			/// <summary>
			/// This lock is static, so downloads from all proxies in the process run one at a time.
			/// It also guards the one shared Stream below.
			/// </summary>
			private static readonly object SyncRoot = new object();
			/// <summary>
			/// This single static buffer is reused for every download and is never shrunk or
			/// cleared. Older bytes past the current download's end may still be in it.
			/// </summary>
			private static readonly MemoryStream Stream = new MonitoredMemoryStream(initialDownloadStreamSize) { Name = "downloadStream" };

			private readonly IElementProviderService elementProviderService;
			private readonly ISetKey[] setKeys;

			public ElementResult Result { get; private set; }

			public ElementDownloadJob(IElementProviderService elementProviderService, ISetKey[] setKeys)
			{
				this.elementProviderService = elementProviderService;
				this.setKeys = setKeys;
			}

			public override void Perform()
			{
				lock (SyncRoot)
				{
					// Rewinding overwrites the buffer from the start. Only the first `length`
					// bytes belong to this download.
					Stream.Position = 0;
					int length = 0;

					// download portions of the requested elements
					bool lastPortion;
					ElementVersion transactionVersion;
					bool[] prefetched;
					byte[][] currentPortion = 
						elementProviderService.GetFirstPortion(setKeys, out transactionVersion, out prefetched, out lastPortion);

					// write portions of the requested elements to download stream
					while (true)
					{
						// A null portion adds no data but does not end the loop. Only lastPortion
						// does.
						if (currentPortion != null)
						{
							foreach (byte[] data in currentPortion)
							{
								Stream.Write(data, 0, data.Length);
								length += data.Length;
							}
						}
						// The flag is tested after writing, so the data that came with the final
						// portion is still kept.
						if (lastPortion)
						{
							break;
						}
						currentPortion = elementProviderService.GetNextPortion(out lastPortion);
					}

					// deserialize requested elements from download stream
					List<ElementSet> requestedElements = new List<ElementSet>();
					Stream.Position = 0;
					// Bounded by the counted length, not Stream.Length, because the reused buffer
					// can hold leftovers of an earlier, larger download.
					while (Stream.Position < length)
						requestedElements.Add(new ElementSet(new BinaryReader(Stream), SyncRoot));

					IElementData[] elementData = requestedElements.ToArray();
					// The same static lock is handed to the element sets and the result.
					Result = new ElementResult(elementData, transactionVersion, prefetched, SyncRoot);
				}
			}
		}
		#endregion Private definitions...

		#region Private variables and constants...

		/// <summary>
		/// Lock retries every 500 ms with no timeout.
		/// </summary>
		private const int LockRetryTime = 500;		// time in millseconds to wait until next lock attempt
		private const int initialDownloadStreamSize = 20 * 1024 * 1024;

		private IElementProviderService elementProviderService;

		private readonly object syncRoot = new object();
		private string ident;
		private volatile bool disposed;

		private readonly ElementDataTransferer dataTransferer = new ElementDataTransferer();
		private readonly ILog logger = LogManager.GetLogger(typeof(ElementProviderProxy));

		#endregion

		public ElementProviderProxy(IElementService elementService)
		{
			this.elementProviderService = elementService.CreateElementProviderService();
		}

		public ElementProviderProxy(IElementProviderService elementProviderService)
		{
			this.elementProviderService = elementProviderService;
		}
	
		/// <summary>
		/// Implements IElementProvider.Lock by repeatedly calling IElementProviderService.TryLock of the server. So if we 
		/// are on the same machine as the server, this method will not return as long as the server still holds the lock and does 
		/// not give it free.
		/// </summary>
		public void Lock()
		{
			// Blocks until the service grants the lock. There is no limit on the number of
			// attempts.
			while (!elementProviderService.TryLock()) 
			{
				Thread.Sleep(LockRetryTime);
			}
		}

		public void Unlock()
		{
			elementProviderService.Unlock();
		}

		#region ----- IElementProvider implementation -----

		/// <summary>
		/// Delegation to IElementProviderService.LatestVersion.
		/// </summary>
		public ElementVersion LatestVersion
		{
			get { return elementProviderService.LatestVersion; }
		}

		public string Ident
		{
			// The value is fetched once and then cached. A null reply is fetched again on the next
			// read.
			get { return ident ?? (ident = elementProviderService.Ident); }
		}



		public ElementResult GetElementData(params ISetKey[] setKeys)
		{
			lock (syncRoot)
			{
				// Do the download in a separate thread. The thread is highly likely to either return within
				// a few ms or never to return due to a dead remoting connection.
				ElementDownloadJob job = new ElementDownloadJob(elementProviderService, setKeys);
				// syncRoot stays held during the whole wait, so every other call on this proxy
				// queues behind the download.
				ElementDownloadThread.Instance.Enqueue(job);
				job.WaitUntilFinished();
				return job.Result;
			}
		}

		/// <summary>
		/// Implements <see cref="IElementProvider.GetElementData"/>. Just forwards to <see cref="GetElementData(ISetKey[])"/>.
		/// </summary>
		public IElementData GetElementData(ISetKey setKey, out ElementVersion transactionVersion, out bool prefetched)
		{
			// A single key gives arrays of length one. Only their first entries are used.
			ElementResult elementResult = GetElementData(setKey);
			transactionVersion = elementResult.TransactionVersion;
			prefetched = elementResult.Prefetched[0];
			return elementResult.ElementData[0];
		}

		public ElementVersion StoreElementData(IElementData elementData)
		{
			lock (syncRoot)
			{
				return StoreElementData(elementData, false);
			}
		}

		public void ValidateElementData(IElementData elementData)
		{
			lock (syncRoot)
			{
				StoreElementData(elementData, true);
			}
		}

		private ElementVersion StoreElementData(IElementData elementData, bool validateOnly)
		{
			try
			{
				// The data must be an ElementSet, or this cast throws InvalidCastException.
				ElementSet elementSet = (ElementSet)elementData;
				if (logger.IsInfoEnabled)
					logger.InfoFormat("store {0}, Elements {1}, Size {2}", elementSet.SetKey != null ? ((SetKey)elementSet.SetKey).DebugInfo : "<no key>", elementSet.Count, elementSet.Size);

				// One transferer per proxy, so a store may only start once the previous transfer
				// is fully drained.
				if (!dataTransferer.IsEmpty)
					throw new InvalidOperationException(
						"attempt to start new data transfer although a previous transfer has not been finished yet.");

				dataTransferer.Add(elementSet);

				// store first portion of data ...
				bool lastPortion;
				byte[][] currentPortion = dataTransferer.GetNextPortion(out lastPortion);

				// Only the first portion carries validateOnly. The service keeps the flag for the
				// portions that follow.
				ElementVersion newVersion = elementProviderService.StoreFirstPortion(currentPortion, lastPortion, validateOnly);

				// store next portions...
				while (!lastPortion)
				{
					currentPortion = dataTransferer.GetNextPortion(out lastPortion);
					// The version returned with the last portion is the one that counts. Earlier
					// replies may be ElementVersion.Invalid.
					newVersion = elementProviderService.StoreNextPortion(currentPortion, lastPortion);
				}
				if (logger.IsDebugEnabled)
					logger.DebugFormat("after store: version={0} {1}", newVersion, Environment.StackTrace);
				return newVersion;
			}
			catch (ConcurrencyException ex)
			{
				if (logger.IsDebugEnabled)
				{
					logger.DebugFormat("throw ConcurrencyException LatestVersion={0} stackTrace={1}", LatestVersion, Environment.StackTrace);
					foreach (Element element in ex.ElementData) 
						logger.DebugFormat("concurrent ElementData[x]={0}", element.DebugInfo);
				}
				// A bare throw keeps the original stack trace.
				throw;
			}
			finally
			{
				// Drop any portions left over from a transfer that did not complete.
				bool drained;
				while (!dataTransferer.IsEmpty)
				{
					dataTransferer.GetNextPortion(out drained);
					if (drained)
						break;
				}
			}
		}

		public void Invalidate()
		{
			lock (syncRoot)
			{
				elementProviderService.Invalidate();
			}
		}

		public void CleanupHistory(ElementVersion version)
		{
			lock (syncRoot)
			{
				elementProviderService.CleanupHistory(version);
			}
		}

		public void RestoreVersion(ElementVersion version)
		{
			lock (syncRoot)
			{
				elementProviderService.RestoreVersion(version);
			}
		}
 
	
		#endregion

		#region ----- IDisposable implementation ----- 

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases all acquired resources (like the connection to the ObjectRepository server).
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (syncRoot)
				{
					// The disposed flag makes repeated Dispose calls no-ops.
					if (!disposed)
					{
						disposed = true;
						try
						{
							// Errors from releasing the connection are logged, not thrown, so
							// disposal itself does not fail when the service call fails.
							elementProviderService.Dispose();
						}
						catch (Exception ex)
						{
							logger.Warn(ex);
						}
						elementProviderService = null;
					}
				}
			}
		}
		#endregion

	
	}
}
