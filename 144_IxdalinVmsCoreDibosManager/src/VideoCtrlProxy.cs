/*
 * Wraps one COM IVideoCtrl so that every call and every event relay runs under a single Mutex. At
 * construction it registers its own status and picture sink objects with the real control. Callers
 * register their sinks through RegisterEventInterfaces, and events arriving at the local sinks are
 * forwarded to them. Dispose only flags the instance and passes it to the server proxy's
 * DisposeVideoCtrlProxy. The actual teardown happens in DisposeAsynchronously, which unregisters
 * the local sinks and releases the COM object.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

using interop.jobserver;
using log4net;

namespace Ixdalin.Vms.Core.DibosManager
{

	/// <summary>
	/// Dispatches an IVideoCtrl-Call to DiBos and back in the context of the thread calling this class's methods.
	/// </summary>
	public sealed class VideoCtrlProxy : IVideoCtrl, IDisposable
	{
		#region Fields

		private readonly static ILog logger = LogManager.GetLogger(typeof(VideoCtrlProxy));

		private IVideoCtrl realVideoCtrl;

		private readonly DibosServerProxyBase serverProxy;


		/// <summary>
		/// Incremented by the constructor and decremented by DisposeAsynchronously, shared by all
		/// instances.
		/// </summary>
		private static int existenceCount = 0;

		/// <summary>
		/// Each instance takes the next value, so the first proxy gets 1, the second 2, and so on.
		/// </summary>
		private static int objIDgen = 0;
		private int objID = 0;

		/// <summary>
		/// Read without the mutex in the event handlers so they can bail out early, then read again
		/// after locking.
		/// </summary>
		volatile bool toBeDisposed = false;

		private _IVideoCtrlStatusEvents dibosStatusEvents;
		private _IVideoCtrlPictureEvents dibosPictureEvents;

		/// <summary>
		/// Mutex ownership is per thread and re-entrant, so it must be released on the thread that
		/// acquired it.
		/// </summary>
		private Mutex mutex = new Mutex();

		#endregion Fields

		#region Construction

		/// <summary/>
		public VideoCtrlProxy(IVideoCtrl realVideoCtrl ,DibosServerProxyBase serverProxy)
		{
			this.serverProxy = serverProxy;

			existenceCount++;
			objID = ++objIDgen;
			// Field initializers run before this body, so both local sink objects already exist
			// when they are registered.
			this.realVideoCtrl = realVideoCtrl;
			// The recorder gets the local status and picture sinks here. Both local sinks
			// are unregistered again in DisposeAsynchronously.
			realVideoCtrl.RegisterEventInterfaces(videoStatusEvents, videoPictureEvents);
		}
		#endregion Construction

		#region Public Methods
		/// <summary/>
		public object RequestPicture()
		{
			// Unlocked fast path; the check is repeated under the mutex because
			// DisposeAsynchronously may clear the field meanwhile.
			if (realVideoCtrl == null)
			{
				return null;
			}
			using (new MutexScopeGuard(mutex))
			{
				if (realVideoCtrl == null)
				{
					return null;
				}
				// A null result or one that is not an array yields null.
				Array picts = realVideoCtrl.RequestPicture() as Array;

				if (picts == null) return null;


				// Each element is wrapped so it marshals as IUnknown; for example, three pictures
				// give an array of three wrappers.
				UnknownWrapper[] rValue= new UnknownWrapper[picts.GetLength(0)];
				for (int i = 0; i < picts.GetLength(0); i++)
				{
					UnknownWrapper wrap = new UnknownWrapper(picts.GetValue(i));
					rValue.SetValue(wrap, i);
				}
				return rValue;
			}
		}

		/// <summary/>
		public void Refresh()
		{
			using (new MutexScopeGuard(mutex))
			{
				realVideoCtrl.Refresh();
			}
		}

		/// <summary/>
		public IAudioCtrl GetAudioCtrl()
		{
			using (new MutexScopeGuard(mutex))
			{
				return realVideoCtrl.GetAudioCtrl();
			}
		}

		/// <summary/>
		public ISpotMonitorCtrl GetSpotMonitorCtrl()
		{
			using (new MutexScopeGuard(mutex))
			{
				return realVideoCtrl.GetSpotMonitorCtrl();
			}
		}

		/// <summary/>
		public void RegisterEventInterfaces(_IVideoCtrlStatusEvents pStatusEvents, _IVideoCtrlPictureEvents pPictureEvents)
		{
			using (new MutexScopeGuard(mutex))
			{
				dibosStatusEvents = pStatusEvents;
				dibosPictureEvents = pPictureEvents;
				// Every call adds one more subscription to the local sinks.
				videoStatusEvents.VideoStatusEvent += new VideoStatusEventHandler(VideoStatusEvents_VideoStatusEvent);
				videoPictureEvents.VideoPictureEvent += new VideoPictureEventHandler(VideoPictureEvents_VideoPictureEvent);
			}
		}

		/// <summary/>
		public void UnregisterEventInterfaces(_IVideoCtrlStatusEvents pStatusEvents, _IVideoCtrlPictureEvents pPictureEvents)
		{
			using (new MutexScopeGuard(mutex))
			{
				// A new delegate for the same target and method compares equal, so this removes
				// one matching subscription.
				videoStatusEvents.VideoStatusEvent -= new VideoStatusEventHandler(VideoStatusEvents_VideoStatusEvent);
				videoPictureEvents.VideoPictureEvent -= new VideoPictureEventHandler(VideoPictureEvents_VideoPictureEvent);
				dibosStatusEvents = null;
				dibosPictureEvents = null;
			}
		}

		/// <summary/>
		public void Dispose()
		{
			using (new MutexScopeGuard(mutex))
			{
				// Only the first call on a live control hands it off; later calls do nothing.
				if ((realVideoCtrl != null) && (!toBeDisposed))
				{
					toBeDisposed = true;
					serverProxy.DisposeVideoCtrlProxy(this);
				}
			}
		}

		#endregion Public Methods

		internal void DisposeAsynchronously(bool dibosServerAvailable)
		{
			using (new MutexScopeGuard(mutex))
			{
				// Without an available server and without the proxy's release flag, the reference
				// is simply dropped.
				if (dibosServerAvailable || serverProxy.ReleaseRessourcesOnConnectionLoss)
				{
					try
					{
						realVideoCtrl.UnregisterEventInterfaces(videoStatusEvents, videoPictureEvents);
					}
					catch (Exception e)
					{
						// Failures are logged and swallowed so the COM release below still runs.
						logger.WarnFormat("Unhandled Exception(UnregisterEventInterfaces): {0}", e.Message);
					}

					try
					{
						// release dibos com object
						if (realVideoCtrl != null && Marshal.IsComObject(realVideoCtrl))
						{
							// Multiple calls to ReleaseComObject are necessary to actually unreference the com object
							// The wrapper will be released when the reference count becomes 0.
							// see here:
							// http://msdn.microsoft.com/en-US/library/aa645016%28v=VS.100%29.aspx
							do
							{
							}
							while (Marshal.ReleaseComObject(realVideoCtrl) > 0);

							realVideoCtrl = null;
						}
					}
					catch (Exception e)
					{
						logger.WarnFormat("Unhandled Exception(Marshal.ReleaseComObject). Memory leaks might occur if this message repeats.: {0}", e.Message);
					}
				}
				// Cleared on every path so later calls see a released control.
				realVideoCtrl = null;
				existenceCount--;
			}
		}

		#region private members
		private VideoPictureEvents videoPictureEvents = new VideoPictureEvents();

		private VideoStatusEvents videoStatusEvents = new VideoStatusEvents();

		private void VideoStatusEvents_VideoStatusEvent(Object videoStatus)
		{
			// Both handlers use this double check so no event reaches the caller's sinks once
			// disposal has started.
			if (toBeDisposed)
			{
				return;
			}
			using (new MutexScopeGuard(mutex))
			{
				if (toBeDisposed)
				{
					return;
				}
				if (dibosStatusEvents != null)
				{
					dibosStatusEvents.OnStatus(videoStatus);
				}
			}
		}

		private void VideoPictureEvents_VideoPictureEvent(IPictureRecord pictureRecord)
		{
			if (toBeDisposed)
			{
				return;
			}
			using (new MutexScopeGuard(mutex))
			{
				if (toBeDisposed)
				{
					return;
				}
				if (dibosPictureEvents != null)
				{
					dibosPictureEvents.OnPicture(pictureRecord);
				}
			}
		}

		/// <summary>
		/// Scope guard that uses a Mutex to secure a block of code against concurrent exection.
		/// 
		/// Provides some target functionality similar to the C++ type with the same name.
		/// </summary>
		private sealed class MutexScopeGuard : IDisposable
		{
			#region fields
			private readonly Mutex m;
			#endregion

			/// <summary>
			/// Blocks until the mutex is owned; Dispose inside a using block releases it on the
			/// same thread, even when an exception is thrown.
			/// </summary>
			internal MutexScopeGuard(Mutex m)
			{
				this.m = m;
				m.WaitOne();
			}

			public void Dispose()
			{
				m.ReleaseMutex();
			}
		}
		#endregion
	}

}
