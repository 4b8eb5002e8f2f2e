/*
 * Holds one camera's video-info COM object and a VideoCtrlProxy built around its video-control
 * object, exposing both along with the camera name and id. Dispose disposes the proxy first and
 * then releases the video info's runtime wrapper.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// manages available cameras for a given DiBos by a
/// DiBosServerProxyLive.  Manages COM objects to liveImage2 and videoInfo objects and releases them on destruction
/// </summary>
namespace Ixdalin.Vms.Core.DibosManager
{
    public sealed class LiveItem : IDisposable
    {
        private interop.commoninterfaceslib.IVideoInfo videoInfo;
        private VideoCtrlProxy videoCtrl;

        internal LiveItem(interop.commoninterfaceslib.IVideoInfo videoInfo, interop.jobserver.IVideoCtrl videoControl, DibosServerProxyBase serverProxy)
        {
            this.videoInfo = videoInfo;
            this.videoCtrl = new VideoCtrlProxy(videoControl, serverProxy);
        }

        public interop.jobserver.IVideoCtrl IVideoCtrl { get { return videoCtrl; } }
        public interop.commoninterfaceslib.IVideoInfo IVideoInfo { get { return videoInfo; } }

        public override string ToString()
        {
            // Reads the name from the COM object on each call; CameraName uses this as well.
            return videoInfo.Name;
        }

        public string CameraName { get { return ToString(); } }

        public int CameraId { get { return videoInfo.ID; } }

        public interop.jobserver.IAudioCtrl GetAudioCtrl()
        {
            if (videoCtrl.GetAudioCtrl() != null)
            {
                return videoCtrl.GetAudioCtrl();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Releases the videoInfo interface
        /// </summary>
        public void Dispose()
        {
            videoCtrl.Dispose();
            if (videoInfo != null)
            {
                if(Marshal.IsComObject(videoInfo))
                {
                    // ReleaseComObject returns the wrapper's remaining reference count, so looping
                    // until zero drops every reference held in this process; for example, a count
                    // of 2 takes two calls.
                    while (Marshal.ReleaseComObject(videoInfo) > 0)
                    {}
                    videoInfo = null;
                }
            }
        }
    }
}
