using log4net;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core.DibosManager
{
    /// <summary>
    /// A variant of the DibosServerProxy wrapper that limits the functionality to 
    /// be used only for live and archive access of a dedicated DiBos system.
    /// </summary>
    public class DibosServerProxyLiveAndArchive : DibosServerProxyBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DibosServerProxyLiveAndArchive));

        public DibosServerProxyLiveAndArchive(DibosDescriptor desc)
            : base(desc)
        {
            
        }


        protected override void ConnectImpl()
        {
            // Touching the property forces the archive interface to be acquired during Connect, so
            // a station lacking it fails at stage 4.
            if (ArchiveViewer2 == null) throw new System.NullReferenceException("got null archiveViewer2");
        }

        protected override void CheckConnectionImpl()
        {
            // Adds the archive interface to the health check; an exception here marks the whole
            // proxy as lost.
            ArchiveViewer2.CheckConnection();
        }


        /// <summary>
        /// returns a LiveHandle for a given camera Id, or null, if the camera id 
        /// was not found on that server
        /// </summary>
        /// <param name="dibosCameraId">the camera index as used in IArchiveInfo.CameraID</param>
        public LiveItem GetLiveItemByDibosId(long dibosCameraId)
        {
            Logger.DebugFormat("GetLiveItemByDibosId({0})", dibosCameraId);

            lock (SyncObj)
            {
                // The COM call happens under the lock, so it cannot interleave with a Disconnect
                // releasing liveImage2.
                if (this.ConnectionStatus != ConnectionState.Connected) return null;

                interop.jobserver.IVideoInfo ivInfo;
                interop.jobserver.IVideoCtrl videoCtrl;
                try
                {
                    if (liveImage2 != null)
                    {
                        // A cast to int truncates IDs outside the int range.
                        liveImage2.GetVideoCtrl((int)dibosCameraId, out ivInfo, out videoCtrl);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.Debug("GetVideoCtrl in GetLiveItemByDibosId(" + dibosCameraId + ") failed", ex);
                    return null;
                }
                if (ivInfo != null && videoCtrl != null)
                {
                    // The LiveItem owns both COM objects; callers must Dispose it.
                    // GetPredefinedPositions and GetAuxCommands dispose it after use.
                    LiveItem itemToReturn = new LiveItem(ivInfo, videoCtrl, this);
                    return itemToReturn;
                }
                return null;
            }
        }
        
        /// <summary>
        /// If the camera is a dome camera, then this method returns a Dictionary of its predefined presets, where the key is
        /// that preset's index used in DiBos and the value refers to the preset name. If the camera is no dome, the Dictionary 
        /// is empty.
        /// </summary>
        public Dictionary<int, string> GetPredefinedPositions(long dibosCameraId)
        {
            LiveItem liveItem = GetLiveItemByDibosId(dibosCameraId);

            Dictionary<int, string> returnValue = new Dictionary<int, string>();
            using (liveItem)
            if (liveItem != null)
            {
                interop.jobserver.IVideoInfo vi = (interop.jobserver.IVideoInfo)liveItem.IVideoInfo;
                if (vi.Dome)
                {
                    // This can block while connecting the dome unit, and an exception here
                    // propagates to the caller because it is not caught.
                    interop.DomeCameraUnit.ICamera domeCam = DomeCameraManager.CreateDomeCamera((uint)vi.ID, /* fRelativeMove */0);
                    System.Array savedPositions = (domeCam.GetSavedPosArray() as System.Array);
                    if (savedPositions != null)
                    {
                        // The array is read as [index, 0] = preset index and [index, 1] = name; a
                        // duplicate index throws from Dictionary.Add.
                        int length = savedPositions.GetUpperBound(0) + 1;
                        for (int i = 0; i < length; i++)
                        {
                            int pos = (int)savedPositions.GetValue(i, 0);
                            string name = (string)savedPositions.GetValue(i, 1);
                            returnValue.Add(pos, name);
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// If the camera is a dome camera, then this method returns a Dictionary of its predefined commands, where the key is
        /// that commands index used in DiBos and the value refers to the command name. If the camera is no dome, the Dictionary 
        /// is empty.
        /// </summary>
        public Dictionary<int, string> GetAuxCommands(long dibosCameraId)
        {
            LiveItem liveItem = GetLiveItemByDibosId(dibosCameraId);

            Dictionary<int, string> returnValue = new Dictionary<int, string>();
            using (liveItem)
            if (liveItem != null)
            {
                interop.jobserver.IVideoInfo vi = (interop.jobserver.IVideoInfo)liveItem.IVideoInfo;
                if (vi.Dome)
                {
                    interop.DomeCameraUnit.ICamera domeCam = DomeCameraManager.CreateDomeCamera((uint)vi.ID, /* fRelativeMove */0);
                    System.Array commands = (domeCam.GetCommandArray() as System.Array);
                    if (commands != null)
                    {
                        // Same layout as the preset array; a duplicate command index throws
                        // ArgumentException.
                        int length = commands.GetUpperBound(0) + 1;
                        for (int i = 0; i < length; i++)
                        {
                            int pos = (int)commands.GetValue(i, 0);
                            string name = (string)commands.GetValue(i, 1);
                            returnValue.Add(pos, name);
                        }
                    }
                }
            }
            return returnValue;
        }
    }

    public class DibosServerProxyLiveAndArchiveFactory : IDibosServerProxyFactory
    {
        public DibosServerProxyBase Create(DibosDescriptor desc)
        {
            return new DibosServerProxyLiveAndArchive(desc);
        }

        /// <summary>
        /// True lets the manager reuse one proxy per descriptor across requesters.
        /// </summary>
        public bool AllowProxyCaching { get { return true; } }
    }
}
